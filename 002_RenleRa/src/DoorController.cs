/*
 * Drives a two-half door that meets at mainBoneTransform. setup places the bases height/2 above
 * and below the main bone. The door's state shows in where the two end objects sit: at the main
 * bone when closed, and BaseHeight from their bases when open. Open and Close either snap through
 * forceState or animate through animateDoors, and any running animation is cancelled first.
 * updateColliderSizes stretches each base's box collider to reach its end after every move. The
 * state setter zeroes the ship impact damage while the door is closing.
 */
using System.Collections;
using UnityEngine;

public class DoorController : MonoBehaviour
{
	/// <summary>
	/// The world distance each end sits from its base when the door is open.
	/// </summary>
	private static readonly float BaseHeight = 8.525f;
	/// <summary>
	/// Ends move at 40 units per second, so covering the open distance of 8.525 takes about 0.21 s.
	/// </summary>
	private static readonly float DoorSpeed = 40.0f;

	public float height;
	public bool startOpen;
	public GameObject door1Base;
	public GameObject door2Base;
	public GameObject door1End;
	public GameObject door2End;
	public Transform rootBoneTransform;
	public Transform mainBoneTransform;
	public CapsuleCollider enemyPusherCollider;
	public GameObject doorCloseParticlesPrefab;
	public GameObject doorSpawnerPrefab;

	private DoorState _state;
	private CoroutineWrapper currentCoroutine;

	private float defaultImpactDamageDealtToShip;

	private TerrainCollisionHandler terrainCollisionHandler;
	private AudioSource audioSource;
	
	public enum DoorState
	{
		Open,
		Opening,
		Closing,
		Closed
	}

	private void Awake()
	{
		terrainCollisionHandler = GetComponent<TerrainCollisionHandler>();
		// The damage value is captured once here so the state setter can restore it after a close.
		defaultImpactDamageDealtToShip = terrainCollisionHandler.customImpactDamageDealtToShip;

		audioSource = GetComponent<AudioSource>();
	}

	private void Start()
	{
		setup();
	}

	/// <summary>
	/// OnValidate runs in the editor when inspector values change, so the door is laid out in edit
	/// mode too. Awake has not run there, which is why the state setter checks
	/// terrainCollisionHandler for null.
	/// </summary>
	private void OnValidate()
	{
		setup();
	}

	private void setup()
	{
		door1Base.transform.position = mainBoneTransform.position + mainBoneTransform.up * height / 2f;

		door2Base.transform.position = mainBoneTransform.position - mainBoneTransform.up * height / 2f;

		enemyPusherCollider.height = height;

		forceState(startOpen ? DoorState.Open : DoorState.Closed);
	}

	private void forceState(DoorState newState)
	{
		if (newState == DoorState.Open)
		{
			// door1End moves against its base's up axis and door2End along it.
			door1End.transform.position = door1Base.transform.position - door1Base.transform.up * BaseHeight;
			door2End.transform.position = door2Base.transform.position + door2Base.transform.up * BaseHeight;

			updateColliderSizes();

			// When open, the pusher and both base colliders are turned off so nothing blocks the
			// passage.
			enemyPusherCollider.enabled = false;
			door1Base.GetComponent<Collider>().enabled = false;
			door2Base.GetComponent<Collider>().enabled = false;

			state = DoorState.Open;
		}
		else if (newState == DoorState.Closed)
		{
			door1End.transform.position = mainBoneTransform.position;
			door2End.transform.position = mainBoneTransform.position;

			updateColliderSizes();

			enemyPusherCollider.enabled = true;
			door1Base.GetComponent<Collider>().enabled = true;
			door2Base.GetComponent<Collider>().enabled = true;

			state = DoorState.Closed;
		}
		else
		{
			throw new System.Exception ("Can only force door to be Open or Closed");
		}
	}

	public void Open(bool animated)
	{
		// A repeat call in the same direction is ignored. A call in the opposite direction cancels
		// the running animation and starts from the ends' current positions.
		if (state == DoorState.Open || state == DoorState.Opening)
		{
			return;
		}

		cancelCurrentCoroutine ();

		if (animated)
		{
			state = DoorState.Opening;
			// Targets are taken from the base positions now. Colliders are disabled only in the
			// completion callback, so the door still blocks while it is opening.
			currentCoroutine = this.StartCoroutineWrapper (animateDoors (door1Base.transform.position - door1Base.transform.up * BaseHeight,
					door2Base.transform.position + door2Base.transform.up * BaseHeight,
					() => {state = DoorState.Open; enemyPusherCollider.enabled = false; door1Base.GetComponent<Collider>().enabled = false; door2Base.GetComponent<Collider>().enabled = false;}),
				(CoroutineWrapper coroutineWrapper) => {currentCoroutine = null;});

			audioSource.Play();
		}
		else
		{
			forceState(DoorState.Open);
		}
	}

	public void Close(bool animated)
	{
		if (state == DoorState.Closed || state == DoorState.Closing)
		{
			return;
		}

		cancelCurrentCoroutine ();

		if (animated)
		{
			state = DoorState.Closing;

			// Colliders are enabled at the start of a close so the door blocks as soon as it
			// starts closing.
			enemyPusherCollider.enabled = true;
			door1Base.GetComponent<Collider>().enabled = true;
			door2Base.GetComponent<Collider>().enabled = true;

			currentCoroutine = this.StartCoroutineWrapper (animateDoors (mainBoneTransform.position,
				mainBoneTransform.position,
				() => {state = DoorState.Closed;}),
				(CoroutineWrapper coroutineWrapper) => {currentCoroutine = null;});

			audioSource.Play();
		}
		else
		{
			forceState(DoorState.Closed);
		}
	}

	/// <summary>
	/// Each end moves at DoorSpeed and so finishes at its own time, and the loop lasts as long as
	/// the slower one. Lerp clamps t at 1, so the faster end rests at its target. For example,
	/// 8.525 units takes 0.213 s and 4 units takes 0.1 s. The loop exits once elapsedTime exceeds
	/// the longer time, by which point both ends are exactly at their targets.
	/// </summary>
	private IEnumerator animateDoors(Vector3 door1FinalPosition, Vector3 door2FinalPosition, System.Action completionHandler)
	{
		Transform door1EndTransform = door1End.transform;
		Transform door2EndTransform = door2End.transform;

		Vector3 door1EndInitialPosition = door1EndTransform.position;
		Vector3 door2EndInitialPosition = door2EndTransform.position;

		float timeToAnimate1 = (door1FinalPosition - door1EndTransform.position).magnitude / DoorSpeed;
		float timeToAnimate2 = (door2FinalPosition - door2EndTransform.position).magnitude / DoorSpeed;

		float maxTimeToAnimate = Mathf.Max (timeToAnimate1, timeToAnimate2);

		for (float elapsedTime = 0; elapsedTime <= maxTimeToAnimate;)
		{
			yield return null;

			// Time.deltaTime is scaled, so the animation pauses when the time scale is 0.
			elapsedTime += Time.deltaTime;

			door1EndTransform.position = Vector3.Lerp (door1EndInitialPosition, door1FinalPosition, elapsedTime / timeToAnimate1);
			door2EndTransform.position = Vector3.Lerp (door2EndInitialPosition, door2FinalPosition, elapsedTime / timeToAnimate2);
			
			updateColliderSizes();
		}

		if (completionHandler != null)
		{
			completionHandler();
		}
	}

	private void cancelCurrentCoroutine()
	{
		if (currentCoroutine != null) 
		{
			currentCoroutine.Cancel ();
			currentCoroutine = null;
		}
	}
	
	private void updateColliderSizes()
	{
		BoxCollider door1Collider = door1Base.GetComponent<BoxCollider>();
		Vector3 colliderSize1 = door1Collider.size;
		// The world gap from base to end is divided by the root bone's y scale to give a length in
		// collider units.
		colliderSize1.y = (door1End.transform.position - door1Base.transform.position).magnitude / rootBoneTransform.localScale.y;
		door1Collider.size = colliderSize1;
		// The centre is shifted half the length, so door1's box extends down from its base and
		// door2's box extends up.
		door1Collider.center = (-door1Collider.size.y / 2f) * Vector3.up;
				
		BoxCollider door2Collider = door2Base.GetComponent<BoxCollider>();
		Vector3 colliderSize2 = door2Collider.size;
		colliderSize2.y = (door2End.transform.position - door2Base.transform.position).magnitude / rootBoneTransform.localScale.y;
		door2Collider.size = colliderSize2;
		door2Collider.center = door2Collider.size.y / 2f * Vector3.up;
	}

	//setters/getters

	public DoorState state
	{
		get
		{
			return _state;
		}
		// Only this class can change the state, and every change goes through the damage update
		// below.
		private set
		{
			_state = value;

			if(terrainCollisionHandler != null)
			{
				// Impact damage is 0 only while the door is closing. Every other state restores
				// the value captured in Awake.
				if(_state == DoorState.Closing)
				{
					terrainCollisionHandler.customImpactDamageDealtToShip = 0;
				}
				else
				{
					terrainCollisionHandler.customImpactDamageDealtToShip = defaultImpactDamageDealtToShip;
				}
			}
		}
	}
}
