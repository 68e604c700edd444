using UnityEngine;
using System.Collections.Generic;

/// @NOTE: AI "targeter"s are somewhat sharable between object types, in that they manage the logic of picking a target, but not updating the data of the attached object observers (like the enemy_ai_is_facing class), due to slightly differing behaviors between types
public class SunEnemyTargeter : MonoBehaviour {
	public float searchRadius = 40.0f;
	[Range(0.0f, 1.0f)]
	public float sunTargetInsetValue = 1.0f; // Controls how far "inside" the target gameobject is placed, so 1.0f would be exactly on the edge, 0.0f would be dead center
	
	public bool disableByRelativeDistance = true; // Used by charge enemy to disable targetting in the event that the target is closer to the ship than the targted object is

	public LayerMask searchLayerMask;

	public Rangef startSunCheckDelayRange;

	public CoroutineTimer sunCheckTimer;

	/// <summary>
	/// When set, targets follow this transform instead of the object carrying this component.
	/// </summary>
	public Transform selfTransformOverride; // @NOTE: This is be used in the case where, at construction time, an ai-controlled enemy is attached under another GO as a component

	private static readonly string TargetContainerName = "SunTargetContainer";
	private static readonly string TargetName = "SunTarget";

	/// <summary>
	/// Extra margin added to the ship radius and to the distance comparison so enemies do not aim
	/// through or past the ship.
	/// </summary>
	private static readonly float SuicideAvoidanceWiggleRoom = 2.0f;

	/// <summary>
	/// Targeting colliders start enabled.
	/// </summary>
	private SunEnemyTargeter() {
		collidersEnabled = true;
	}

	private HashSet<GameObject> collidingSuns;

	private Transform selfTransform;

	private Transform targetContainerTransform;

	private Dictionary<GameObject, TargetObjectInfo> createdTargets = new Dictionary<GameObject, TargetObjectInfo>();

	private List<TargetObjectInfo> objectsToDestroy = new List<TargetObjectInfo>();

	private GameObject ship;
	private Transform shipTransform;
	private IRadiusProvider shipRadiusProvider;

	void OnEnable() {
		EventManager.SharedInstance.AddListener<OnDestroyEvent>(onDestroyEventHandler);
	}

	void OnDisable() {
		EventManager.SharedInstance.RemoveListener<OnDestroyEvent>(onDestroyEventHandler);
	}

	public bool collidersEnabled { get; set; } // This is a pseudo-boosting mechanism, by turning off sun targeting some enemies will more aggressively go after the player

	public delegate void SunEnemyTargeterUpdated(int totalNumberOfTargets);
	public event SunEnemyTargeterUpdated SunEnemyTargeterUpdatedEvent;
	
	void Awake() {
		if (selfTransformOverride != null) {
			selfTransform = selfTransformOverride;
		}
		else {
			selfTransform = GetComponent<Transform>();
		}
		
		// Target objects live under this container so they move and are destroyed with the enemy.
		GameObject targetContainerGO = new GameObject(TargetContainerName);
		targetContainerTransform = targetContainerGO.GetComponent<Transform>();
		targetContainerTransform.SetParent(selfTransform, false);
	}

	void Start() {
		// A random first delay spreads the sun checks of many enemies across frames.
		sunCheckTimer.TimerStartDelay = startSunCheckDelayRange.RandomValue();
		sunCheckTimer.Start(gameObject, checkForSuns);

		ship = GameObject.FindWithTag("Ship");
		
		if (ship.NotNullAndActive()) {
			shipTransform = ship.GetComponent<Transform>();
			shipRadiusProvider = ship.GetInterface<IRadiusProvider>();
		}
	}

	void Update() {
		// Dead suns are only gathered here; removing them inside the loop would break the
		// dictionary enumeration.
		foreach (TargetObjectInfo eachTargetObject in createdTargets.Values) {
			if (eachTargetObject.sunInfo.gameObject == null) { /// @NOTE: This check has to be done manually because Dictionary does not have an RemoveWhere function; it also seems to be neccessary even though when creating a GO and setting the parent that the parent is null
				objectsToDestroy.Add(eachTargetObject);
			}
			else {
				eachTargetObject.transform.position = eachTargetObject.sunInfo.transform.position + (selfTransform.position - eachTargetObject.sunInfo.transform.position).normalized * eachTargetObject.sunInfo.radiusProvider.radius * sunTargetInsetValue;
				
				// A target is disabled when targeting is off, the line from target to enemy passes
				// within the padded ship sphere, or the sun is nearer the ship than the target
				// point.
				if (!collidersEnabled ||
				    (ship.NotNullAndActive()
				 	&& (MathUtilities.RaySphereCollision(eachTargetObject.transform.position, selfTransform.position - eachTargetObject.transform.position, shipTransform.position, shipRadiusProvider.radius + SuicideAvoidanceWiggleRoom, true)
				    ||
				    (
				     disableByRelativeDistance
				     && (eachTargetObject.sunInfo.transform.position - shipTransform.position).sqrMagnitude + SuicideAvoidanceWiggleRoom < (eachTargetObject.transform.position - shipTransform.position).sqrMagnitude
				    ))
				   ))
				{
					eachTargetObject.collider.enabled = false;
				}
				else if (Physics.Raycast(eachTargetObject.transform.position, selfTransform.position - eachTargetObject.transform.position, (selfTransform.position - eachTargetObject.transform.position).magnitude, searchLayerMask)) {
					eachTargetObject.collider.enabled = false;
				}
				else {
					eachTargetObject.collider.enabled = true;
				}
			}
		}
		
		foreach (TargetObjectInfo eachTargetObjectInfo in objectsToDestroy) {
			createdTargets.Remove(eachTargetObjectInfo.sunInfo.gameObject);
			
			Destroy(eachTargetObjectInfo.gameObject);
		}
		
		objectsToDestroy.Clear();
	}

	void OnDrawGizmos() {
		if (Camera.current == Camera.main) {
			Gizmos.DrawWireSphere(GetComponent<Transform>().position, searchRadius);

			Gizmos.color = Color.red;

			foreach (TargetObjectInfo eachTargetObject in createdTargets.Values) {
				if (eachTargetObject.collider.enabled) {
					Gizmos.DrawWireSphere(eachTargetObject.transform.position, 5);
				}
				else {
					Gizmos.DrawLine(eachTargetObject.transform.position, selfTransform.position);
				}
			}
		}
	}

	/// <summary>
	/// Adds targets for suns newly in range; whatever stays in existingTargetables has left the
	/// range and is removed.
	/// </summary>
	void checkForSuns() {
		HashSet<GameObject> existingTargetables = new HashSet<GameObject>(createdTargets.Keys);

		Collider[] overlappedColliders = Physics.OverlapSphere(selfTransform.position, searchRadius, searchLayerMask);

		foreach (Collider eachCollider in overlappedColliders) {
			if (eachCollider.GetComponent<SunController>() != null) {

				if (!existingTargetables.Contains(eachCollider.gameObject)) {
					createdTargets.Add(eachCollider.gameObject, new TargetObjectInfo(createTargetObject(targetContainerTransform), eachCollider.gameObject));
				}
				else {
					existingTargetables.Remove(eachCollider.gameObject);
				}
			}
		}
		
		/// @NOTE: Any collisions invisible to the current block of code get a chance to die in this block of code
		bool deleteLeftovers = false;

		foreach (GameObject eachLeftoverTarget in existingTargetables) {
			TargetObjectInfo targetInfo;

			if (createdTargets.TryGetValue(eachLeftoverTarget, out targetInfo)) {
				Destroy(targetInfo.gameObject);
				createdTargets.Remove(eachLeftoverTarget);
			}
			else {
				deleteLeftovers = true;
			}
		}

		// Entries whose sun was destroyed are swept here.
		if (deleteLeftovers) {
			foreach (KeyValuePair<GameObject, TargetObjectInfo> each in createdTargets) {
				if (each.Key == null || each.Value.sunInfo.gameObject == null) {
					Destroy(each.Value.gameObject);
					createdTargets.Remove(each.Key);
				}
			}
		}

		if (SunEnemyTargeterUpdatedEvent != null) {
			// Reports zero while targeting is disabled, so listeners restore their normal state.
			SunEnemyTargeterUpdatedEvent(collidersEnabled ? createdTargets.Keys.Count : 0);
		}
	}
	
	/// <summary>
	/// A kinematic trigger sphere on the EnemyShip layer, so it gets trigger events without being
	/// moved by physics.
	/// </summary>
	static GameObject createTargetObject(Transform parentTransform) {
		GameObject weakPointGO = new GameObject(TargetName);
		weakPointGO.layer = LayerMask.NameToLayer("EnemyShip");
		
		Collider collider = weakPointGO.AddComponent<SphereCollider>();
		collider.isTrigger = true;
		
		Rigidbody rigidbody = weakPointGO.AddComponent<Rigidbody>();
		rigidbody.isKinematic = true;
		
		weakPointGO.GetComponent<Transform>().parent = parentTransform;
		
		return weakPointGO;
	}

	class TargetObjectInfo {
		public GameObject gameObject;
		public Transform transform;
		public Collider collider;

		public SunInfo sunInfo;

		public class SunInfo {
			public GameObject gameObject;
			public Transform transform;
			public IRadiusProvider radiusProvider;

			public SunInfo(GameObject sun) {
				gameObject = sun;

				transform = sun.GetComponent<Transform>();

				radiusProvider = sun.GetInterface<IRadiusProvider>();
			}
		}

		public TargetObjectInfo(GameObject targetObject, GameObject sun) {
			gameObject = targetObject;
			transform = targetObject.GetComponent<Transform>();
			collider = targetObject.GetComponent<Collider>();

			sunInfo = new SunInfo(sun);
		}
	}

	/// <summary>
	/// Drops the target as soon as its sun is destroyed instead of waiting for the next check.
	/// </summary>
	void onDestroyEventHandler(OnDestroyEvent e) {
		TargetObjectInfo targetInfo;

		if (createdTargets.TryGetValue(e.destroyedGameObject, out targetInfo)) {
			Destroy(targetInfo.gameObject);
			createdTargets.Remove(e.destroyedGameObject);
		}
	}
}
