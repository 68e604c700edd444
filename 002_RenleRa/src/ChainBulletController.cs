/*
 * A chain projectile which, once Extend is called, raycasts from the ship along the attack vector
 * for the nearest terrain collider under a boulder. It then slides toward that point with an
 * accelerating speed, stops, waits delayBeforeRetracting seconds, slides back two tiles and
 * destroys itself. Hit events from the ChainBulletTipController on the tip object can stop an
 * extending chain early and knock it back. currentState only moves from Extending to Stopped to
 * Retracting. stop() acts only while extending, and retract() ignores later calls, so each phase
 * change happens once.
 */
using UnityEngine;
using System.Collections;

public class ChainBulletController : MonoBehaviour
{
	public ChainSpeed extendChainSpeed;
	public ChainSpeed retractChainSpeed;
	public float delayBeforeRetracting;
	public float shieldHitRetractDistance;
	public float shipHitRetractDistance;
	public GameObject tip;
	public AudioSource audioLoop;
	public AudioSource audioStop;
	public AudioSource audioRetract;
	public AudioSource audioHitShip;

	public float audioLoopRetractionPitchFactor		= 0.75f;
	public float audioLoopRetractionVolumeFactor	= 0.75f;
	
	/// <summary>
	/// Both distances are two tiles. The first caps the boulder search raycast, and the second is
	/// how far the chain slides back, however far it extended.
	/// </summary>
	private static readonly float TerrainSearchDistance	= 2f * LevelTileProperties.TileUnitSize;
	private static readonly float RetractionDistance	= 2f * LevelTileProperties.TileUnitSize;
	
	#region State
	
	public enum State
	{
		Extending,
		Stopped,
		Retracting
	}
	
	/// <summary>
	/// This holds the enum default, Extending, until Extend runs. Only stop() sets Stopped, and
	/// retractCoroutine sets Retracting.
	/// </summary>
	public State currentState { get; private set; }
	private CoroutineWrapper extendCoroutineWrapper;
	private CoroutineTimer retractTimer;
	private Transform selfTransform;
	private Animator selfAnimator;
	
	#endregion
	#region Event Handlers

		#region Tip Event Handlers

	/// <summary>
	/// While extending, stop() switches the state to Stopped, so the second check still passes in
	/// the same call. The chain is then pushed back along its up axis by shipHitRetractDistance. A
	/// hit during retraction does nothing.
	/// </summary>
	private void chainBulletTipHitShipEventHandler()
	{
		if (currentState == State.Extending)
		{
			stop();
		}
		
		if (currentState == State.Extending || currentState == State.Stopped)
		{
			selfAnimator.SetTrigger("Tremble");
			selfTransform.position -= selfTransform.up * shipHitRetractDistance;
			audioHitShip.Play();
		}
	}

	/// <summary>
	/// This mirrors the ship-hit handler but pushes back by shieldHitRetractDistance, and it plays
	/// the same audioHitShip source.
	/// </summary>
	private void chainBulletTipHitShieldEventHandler()
	{
		if (currentState == State.Extending)
		{
			stop();
		}
		
		if (currentState == State.Extending || currentState == State.Stopped)
		{
			selfAnimator.SetTrigger("Tremble");
			selfTransform.position -= selfTransform.up * shieldHitRetractDistance;
			audioHitShip.Play();
		}
	}

		#endregion

	#endregion
	#region Operations
	
	private void OnEnable()
	{
		// The handlers are added on every enable and removed on every disable, so subscriptions
		// stay paired with the tip's events.
		var tipController = tip.GetComponent<ChainBulletTipController>();
		tipController.ChainBulletTipHitShipEvent += chainBulletTipHitShipEventHandler;
		tipController.ChainBulletTipHitShieldEvent += chainBulletTipHitShieldEventHandler;
	}
	
	private void OnDisable()
	{
		var tipController = tip.GetComponent<ChainBulletTipController>();
		tipController.ChainBulletTipHitShipEvent -= chainBulletTipHitShipEventHandler;
		tipController.ChainBulletTipHitShieldEvent -= chainBulletTipHitShieldEventHandler;
	}

	private void Awake()
	{
		selfAnimator = GetComponent<Animator>();
		selfTransform = GetComponent<Transform>();
	}

	public void Extend(Vector3 attackVector, Vector3 currentShipPosition)
	{		
		// The wrapper is kept so that stop() and retract() can cancel the extension part-way.
		extendCoroutineWrapper = this.StartCoroutineWrapper(extendCoroutine(attackVector, currentShipPosition));
	}
	
	private IEnumerator extendCoroutine(Vector3 attackVector, Vector3 currentShipPosition)
	{
		currentState = State.Extending;
		
		// Orientation and selfUp are fixed once here, and all extension movement follows that
		// captured direction.
		selfTransform.AlignUpAxisToVector(attackVector);
		
		var initialChainPosition	= selfTransform.position;
		var selfUp					= selfTransform.up;

		audioLoop.Play();

		// Terrain search
		var hits					= Physics.RaycastAll(currentShipPosition, attackVector, TerrainSearchDistance, TerrainFinder.LayerUtility.DefaultTerrainLayerMask);
		var currentMinimumSqrDistance = Mathf.Infinity;
		RaycastHit? currentClosestHit = null;
		
		foreach (var hitInfo in hits)
		{
			// A hit counts only if its collider is tagged Terrain and its parent has a
			// BoulderController. The nearest one is chosen by squared distance, which gives the
			// same order as true distance without a square root.
			if (hitInfo.collider.CompareTag("Terrain")
				&& hitInfo.collider.transform.parent != null
				&& hitInfo.collider.transform.parent.GetComponent<BoulderController>())
			{
				var sqrDistance = (hitInfo.point - currentShipPosition).sqrMagnitude;
				if (sqrDistance < currentMinimumSqrDistance)
				{
					currentMinimumSqrDistance = sqrDistance;
					currentClosestHit = hitInfo;
				}
			}
		}
		
		// If no relevant hit was found, destroy and exit
		if (currentClosestHit.HasValue == false)
		{
			// With no boulder in range the chain removes itself at once, and the loop sound
			// started above ends with it.
			Destroy(gameObject);
		}
		// Relevant hit was found, proceed with the extending chain movement patterns
		else
		{
			extendChainSpeed.Reset();
			
			var travelDistance	= Vector3.Distance(currentClosestHit.Value.point, selfTransform.position);
			
			var distanceTravelled = 0f;
			while (distanceTravelled < travelDistance)
			{
				// Each frame yields first, so movement begins on the next frame. The loop ends
				// when the straight-line distance from the start reaches travelDistance, which may
				// overshoot by up to one frame's step.
				yield return null;
				
				extendChainSpeed.Update(Time.deltaTime);
				selfTransform.position += extendChainSpeed.currentSpeed * Time.deltaTime * selfUp;
				
				distanceTravelled = Vector3.Distance(initialChainPosition, selfTransform.position);
			}

			// Reaching the target goes through the same stop() as a tip hit, so both paths shake
			// the camera and schedule retraction.
			stop();

			audioStop.Play();
		}
	}

	/// <summary>
	/// The guard lets this run only once and only from Extending. It cancels the extension
	/// coroutine, shakes the camera through the object tagged CameraShaker, silences the loop and
	/// starts a timer that calls retract after delayBeforeRetracting seconds.
	/// </summary>
	private void stop()
	{
		if (currentState != State.Extending)
		{
			return;
		}
		
		currentState = State.Stopped;
		
		if (extendCoroutineWrapper != null)
		{
			extendCoroutineWrapper.Cancel();
			extendCoroutineWrapper = null;
		}
	
		GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(
			CameraShakeAnimationType.Medium
		);

		audioLoop.Stop();
	
		retractTimer = new CoroutineTimer(delayBeforeRetracting);
		retractTimer.Start(gameObject, retract);
	}
	
	/// <summary>
	/// The timer is stopped and any extension is cancelled first, so a direct call from any state
	/// still starts only one retraction.
	/// </summary>
	private void retract()
	{
		// No need to retract
		if (currentState == State.Retracting)
		{
			return;
		}

		// Safe on invalid states
		if (retractTimer != null && retractTimer.Running)
		{
			retractTimer.Stop();
		}
		if (extendCoroutineWrapper != null)
		{
			extendCoroutineWrapper.Cancel();
			extendCoroutineWrapper = null;
		}
		
		StartCoroutine(retractCoroutine());
		
		audioRetract.Play();
		audioLoop.Play();
		// StartCoroutine runs retractCoroutine up to its first yield, so the state is already
		// Retracting here. Further calls then return early, and the pitch and volume factors apply
		// only once. For example, a pitch of 1.0 becomes 0.75.
		audioLoop.pitch		*= audioLoopRetractionPitchFactor;
		audioLoop.volume	*= audioLoopRetractionVolumeFactor;
	}
	
	private IEnumerator retractCoroutine()
	{
		currentState = State.Retracting;
		
		var initialChainPosition	= selfTransform.position;
		var selfUp					= selfTransform.up;
		
		retractChainSpeed.Reset();
		
		// Since we're retracting, raycasts are not necessary
		var distanceTravelled		= 0f;
		while (distanceTravelled < RetractionDistance)
		{
			yield return null;
			
			retractChainSpeed.Update(Time.deltaTime);
			// The chain moves along the negated captured up direction, back the way it extended.
			selfTransform.position += -retractChainSpeed.currentSpeed * Time.deltaTime * selfUp;
			
			distanceTravelled = Vector3.Distance(initialChainPosition, selfTransform.position);
		}
		
		Destroy(gameObject);
	}

	#endregion
	#region Classes

	/// <summary>
	/// This speed ramp is set in the inspector. Reset is called at the start of a phase and Update
	/// once per frame, so the speed grows linearly and is capped at maximumSpeed. For example, with
	/// an initial speed of 2, an acceleration of 10, a maximum of 8 and a delta time of 0.1, the
	/// speed goes 3, 4 … and stays at 8 from the sixth frame.
	/// </summary>
	[System.Serializable]
	public class ChainSpeed
	{
	    #region Properties
	    
	    public float currentSpeed { get; private set;}

	    #endregion
	    #region Instance Fields
	        
	    [SerializeField]
	    private float initialSpeed;
	    
	    [SerializeField]
	    private float acceleration;
	    
	    [SerializeField]
	    private float maximumSpeed;
	
	    #endregion
		#region Operations

		public void Reset()
		{
			currentSpeed = initialSpeed;
		}
		
		public void Update(float deltaTime)
		{
			currentSpeed = Mathf.Min(currentSpeed + acceleration * deltaTime, maximumSpeed);
		}

		#endregion
	}
	
	#endregion
}
