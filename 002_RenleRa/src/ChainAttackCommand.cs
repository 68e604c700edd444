/*
 * Runs a chain attack against the object tagged Ship. Begin starts particles, animation, audio and
 * heavy drag, then a coroutine waits, shakes the camera, builds one attack direction per chain and
 * spawns the chains at intervals before calling End. The attack settings come from the entry whose
 * health range holds the current health percentage. End undoes the animation, particles and drag;
 * Cancel stops the coroutine first, and Begin calls End at once when no active ship was found.
 */
using System.Collections;
using UnityEngine;

public class ChainAttackCommand : BehaviourCommand {
	[System.Serializable]
	public class HealthBasedAttackProperties {
		public Rangef healthRange;
		public int numberOfChains;
		public Rangef attackAngleRange;
	}

	private static readonly string ChainAttackAnimationParameter = "Telekinesis";
	
	/// <summary>
	/// Drag is raised for the length of the attack. The previous value is cached in Begin and
	/// restored in End.
	/// </summary>
	private static readonly float DragWhileAttacking = 10.0f;

	public float delayBeforeEarthquake;

	public float delayAfterEarthquake;

	public float delayBetweenChains;

	public float delayAfterChains;
	
	public float initialChainDistance;
	
	private float cachedDrag;

	public HealthBasedAttackProperties[] healthAttackProperties;
	
	public ParticleSystem[] particles;
	
	public AudioSource audioTelekinesisVocal;
	
	public float audioTelekinesisVocalDelay;
	
	public AudioSource audioTelekinesisCharge;
	
	public float audioTelekinesisChargeDelay;
	
	private CoroutineWrapper chainsCoroutine;
	
	public GameObject chainPrefab;
	
	private GameObject ship;
	
	private Transform shipTransform;
	
	private Transform selfTransform;
	
	private Rigidbody selfRigidbody;
	
	private Animator selfAnimator;
	
	private HealthAndDamageNew healthAndDamage;
	
	
	private void Awake() {
		selfTransform = GetComponent<Transform>();
		selfRigidbody = GetComponent<Rigidbody>();
		selfAnimator = GetComponent<Animator>();
		healthAndDamage = GetComponent<HealthAndDamageNew>();
	}
	
	private void Start() {
		// The ship is looked up once. shipTransform is set only when the ship was found active,
		// and Begin checks it again before attacking.
		ship = GameObject.FindWithTag("Ship");
		if (ship.NotNullAndActive()) {
			shipTransform = ship.GetComponent<Transform>();
		}
	}
	
	/// <summary>
	/// Begin the chain attack command.  If there is no players ship, do not activate anything.
	/// </summary>
	/// <param name="targetObject">The GameObject that the command is targeting.</param>
	/// <param name="finishedDelegate">The delegate called upon completion.</param>
	public override void Begin (GameObject targetObject, BehaviourCommandFinishedDelegate finishedDelegate)
	{
		base.Begin (targetObject, finishedDelegate);
		
		if (ship.NotNullAndActive()) {
			foreach (var particle in particles) {
				particle.Play();
			}
			
			selfAnimator.SetBool(ChainAttackAnimationParameter, true);
			
			cachedDrag = selfRigidbody.drag;
			selfRigidbody.drag = DragWhileAttacking;
			
			audioTelekinesisVocal.PlayDelayed(audioTelekinesisVocalDelay);
			audioTelekinesisCharge.PlayDelayed(audioTelekinesisChargeDelay);
			
			chainsCoroutine = this.StartCoroutineWrapper(chainAttack());
		}
		else {
			End();
		}
	}

	/// <summary>
	/// Stops the chain attack command. Turn off the coroutine and end the command.
	/// </summary>
	public override void Cancel ()
	{
		if (chainsCoroutine != null) {
			chainsCoroutine.Cancel();
			chainsCoroutine = null;
		}
		
		End();
	}
	
	public override void End ()
	{
		// The wrapper is cleared so a later Cancel does not act on a coroutine that has already
		// finished.
		chainsCoroutine = null;
		
		foreach (var particle in particles)
		{
			particle.Stop();
		}
		
		selfAnimator.SetBool(ChainAttackAnimationParameter, false);
		
		selfRigidbody.drag = cachedDrag;
		
		base.End ();
	}
	
	private IEnumerator chainAttack() {
		yield return new WaitForSeconds(delayBeforeEarthquake);
		
		var cameraShaker = GameObject.FindWithTag("CameraShaker");
		
		cameraShaker.GetComponent<CameraShakerController>().ShakeCameraAnimation(CameraShakeAnimationType.Earthquake);
		
		yield return new WaitForSeconds(delayAfterEarthquake);
		
		var initialAngle = Random.Range(0.0f, 360.0f);
		var currentShipPosition = shipTransform.position;
		
		var attackProperties = chooseAttackProperties();
		
		var initialAttackVectors = new Vector3[attackProperties.numberOfChains];

		var helperGameObject = new GameObject(name: "CalculateRotation"); // Instantiating GameObjects is needed because it's hard to get rotations to work out correctly otherwise.
		helperGameObject.transform.Rotate(Vector3.forward * initialAngle);
		
		// The first direction is perpendicular to the line from this enemy to the ship, flattened
		// to the XY plane and normalized.
		initialAttackVectors[0] = MathUtilities.PerpendicularVectorXY(currentShipPosition - selfTransform.position).XY().normalized;
		
		helperGameObject.transform.AlignUpAxisToVector(initialAttackVectors[0]);
		// Each rotation is relative to the previous one, so the angles accumulate. With
		// attackAngleRange values of 30 and then 40, the second chain is 30 degrees from the first
		// and the third is 70 degrees from the first.
		for (int i = 1; i < attackProperties.numberOfChains; i++) {
			helperGameObject.transform.Rotate(Vector3.forward * attackProperties.attackAngleRange.RandomValue());
			initialAttackVectors[i] = helperGameObject.transform.up.XY().normalized;
		}
		
		Destroy(helperGameObject);
		
		for (int i = 0; i < initialAttackVectors.Length; i++) {
			// Update target position only if it exists.
			if (ship.NotNullAndActive()) {
				// If the ship is gone, the last known position is reused.
				currentShipPosition = shipTransform.position;
			}
			
			// The first chain starts at the midpoint between the ship and the enemy, and later
			// chains start at the ship. Each is pushed back initialChainDistance against its
			// attack direction: a distance of 10 with direction (1,0) puts it 10 units left of
			// that point.
			var initialChainPosition = i == 0 ? ((currentShipPosition + selfTransform.position) * 0.5f) + (initialAttackVectors[i] * -initialChainDistance) : currentShipPosition + (initialAttackVectors[i] * -initialChainDistance);

			var chain = Instantiate(chainPrefab, initialChainPosition, Quaternion.identity) as GameObject;
			var chainBulletController = chain.GetComponent<ChainBulletController>();
			chainBulletController.Extend(initialAttackVectors[i], currentShipPosition);
			
			// There is no wait after the last chain; delayAfterChains covers that gap.
			if (i < initialAttackVectors.Length - 1) {
				yield return new WaitForSeconds(delayBetweenChains);
			}
		}
		
		yield return new WaitForSeconds(delayAfterChains);
		
		End();
	}
	
	private HealthBasedAttackProperties chooseAttackProperties() {
		// The first entry is the fallback, and its own healthRange is never checked. The first
		// later entry whose range contains healthPercentage wins.
		HealthBasedAttackProperties chosenProperties = healthAttackProperties.First();
		
		for (int i = 1; i < healthAttackProperties.Length; i++) {
			var props = healthAttackProperties[i];
			if (props.healthRange.ContainsInclusive(healthAndDamage.healthPercentage)) {
				chosenProperties = props;
				break;
			}
		}
		
		return chosenProperties;
	}
}
