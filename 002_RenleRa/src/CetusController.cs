using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using static TerrainFinder;

public class CetusController : MonoBehaviour, ITriggerHandler {
	#region Enum/Class Definitions
	public enum CetusState {
		Stationary,
		Intro,
		Idle,
		TransitionToSideJump,
		SideJump,
		TransitionToOverJump,
		OverJump,
		HitShipDuringJumpRetry,
		HitShipDuringJumpReturn,
		PopOut,
		TransitionToEncircle,
		Encircle,
		TransitionToGenerateWave,
		GenerateWave,
		TransitionToFastSideJump,
		FastSideJump,
		TransitionToFastOverJump,
		FastOverJump,
	}

	public class AnimationProperties {
		// Triggers
		public static readonly string Shooting = "Shooting";
		public static readonly string PreShooting = "PreShooting";
		public static readonly string PostShooting = "PostShooting";
		public static readonly string Chomping = "Chomping";
		public static readonly string Panting = "Panting";
		public static readonly string Wobbling = "Wobbling";
		public static readonly string BumpingShip = "BumpingShip";

		// Bools
		public static readonly string Surfacing = "Surfacing";
	}

	[Serializable]
	public class ActionRequirements : IWeighted {
		public CetusState attackState;
		public float weight;
		public float waitTimeBeforeRunningAgain;
		public Rangef healthPercentageRange;
		public Rangef distanceFromShipRange;

		public float weightValue {
			get { return weight; }
		}
	}

	[Serializable]
	public class CetusBehaviourCommands {
		public BehaviourCommand popoutShootCommand;
		public BehaviourCommand tailShootCommand;
	}
	#endregion

	#region Events
	public Action<GameObject> AllSegmentsDestroyedEvent;
	#endregion

	#region Configurables
	public Rangei numberOfWaveRotationsRange; // how many times Cetus rotates when doing the wave attack

	public Transform headTransform;
	public Transform cameraFocusObjectTransform; // empty gameobject that is parented by Cetus and which the camera focuses in on
	public Transform cetusPartToFocusOnTransform; // which part of cetus to focus on

	public AudioSource audioDeathInitial;

	// ai speed values
	public float idleRotationRate;
	public float idleSpeed; // when idle homing to a point
	public float jumpSpeed; // when jumping over the sphere
	public float fastJumpSpeed; // when jumping over the sphere
	public float popOutSpeed; // when popping out of the water
	public float generateWaveSpeed;
	public AnimationCurve hitShipReturnSpeedCurve; // when hitting the ship during a jump over move, interpolated along the animation curve

	public float HomingPositionTolerance = 9.5f;
	public float IdleHomingTimeout = 1.5f; // how long it's allowed to take to get to the idle position
	
	public float HitShipRotation = 90f; // in degrees, describes how tight of an angle cetus hits the ship if the ship puts its shield up while cetus side jumps over it
	public float HitShipDuringJumpTangentMagnitude = 60f; // the magnitude of the tangent vectors used to construct the return bezier curve (when hitting the ship while midway a jump over)
	public float overJumpRadiusFactor = 1.0f;

	public float PopOutAmount = 4f; // outside the plant's radius for popping out; put negative values if you want it to dip into the planet
	public float PopOutTangentMagnitude = 30f; // the magnitude of the tangent vectors used to construct the bezier curve when popping out
	public float PopOutAngleVariance = 30f; // this is because the barrel can get blocked on the planet, so we provide some variation to where cetus pops out

	public float EncircleRadius = 35f;

	// For returning to idle after doing an attack from idle; don't want Cetus to instantly snap to the idle route, so we want it to smoothly transition, we use this value
	// to create a bezier curve from cetus's current position, in the direction of its current rotation, to the random position and some point along the idle circle curve
	public float TransitionToWaveTangentMagnitude = 35f; 

	public float lowHealthSpeedFactor = 2.0f; // factor to multiply speedMultiplier with when cetus is on the last segment (low health)

	public Rangef delayToChooseActionRange;

	public Animator shouldersAnimator; // top-level animator for parts of the body that emerge/retract

	public CetusController.ActionRequirements[] actionRequirements;

	public CetusBehaviourCommands behaviourCommands;

	public EnemyController[] bodyEnemyControllers;

	public Transform headUnderwaterCheckersParent;

	public GameObject healthBarPrefab;

	public GameObject wavePrefab;

	public float idlePushForce;
	public float otherPushForce;
	#endregion

	#region Private vars
	private StateMachine<CetusState> stateMachine;

	private List<GameObject> remainingSegments;

	private float totalInitialHealth;

	private CoroutineTimer chooseActionTimer;
	private CoroutineTimer bodyDamageTimer = new CoroutineTimer(BodyDamageTimerLength);
	private float speedMultiplier = 1.0f;

	private Dictionary<CetusState, DateTime> actionTimeStamps;
	private Dictionary<EnemyController, DamageDefinition> cachedSegmentDamages;
	#endregion

	#region REFS
	private GameObject ship;
	private Transform shipTransform;
	private CetusWaterPlanetController planetController; // Cetus water planets have a separate controller that handles parenting cetus
	private WaterSphereController waterSphereController;

	private Animator headAnimator;

	private Transform _planetTransform;
	/// <summary>
	/// Setting this property also caches the planet's CetusWaterPlanetController and
	/// WaterSphereController, so it must be set before Start. The AI reads both.
	/// </summary>
	public Transform planetTransform { // setup accordingly when set
		get { return _planetTransform; }
		set
		{
			_planetTransform = value;
	planetController = _planetTransform.GetComponent<CetusWaterPlanetController>();
	waterSphereController = _planetTransform.GetComponent<WaterSphereController>();
		}
	}

	public GameObject[] segments { get; private set; }
	#endregion

	#region Static vars
	private static readonly int NumberOfInvincibleSegments = 7;
	private static readonly float WaveFollowDistance = 100f;
	private static readonly float IntroStateChooseDelay = 9f;
	private static readonly float BodyDamageTimerLength = 0.75f;
	#endregion

	#region Event handlers/subscribing
	void OnEnable() {
		foreach( EnemyController enemyController in bodyEnemyControllers ) {
	        enemyController.DamagedShipPartEvent += damageShipPartEventHandler;
		}
    }

    void OnDisable() {
    	foreach( EnemyController enemyController in bodyEnemyControllers ) {
	        enemyController.DamagedShipPartEvent -= damageShipPartEventHandler;
		}
    }
    #endregion

	#region MonoBehaviour functions
	void Awake() {
		// state machine setup
		stateMachine = new StateMachine<CetusState>();
		stateMachine.AddState( CetusState.Stationary, null, null );
		stateMachine.AddState( CetusState.Intro, enterIntroState, exitIntroState );
		stateMachine.AddState( CetusState.Idle, enterIdleState, exitIdleState );

		stateMachine.AddState( CetusState.TransitionToSideJump, enterTransitionToSideJumpState, exitTransitionToJumpState );
		stateMachine.AddState( CetusState.SideJump, enterSideJumpState, exitSideJumpState );
		stateMachine.AddState( CetusState.TransitionToOverJump, enterTransitionToOverJumpState, exitTransitionToJumpState );
		stateMachine.AddState( CetusState.OverJump, enterOverJumpState, exitOverJumpState );

		// fast jumps
		stateMachine.AddState( CetusState.TransitionToFastSideJump, enterTransitionToFastSideJumpState, exitTransitionToJumpState );
		stateMachine.AddState( CetusState.FastSideJump, enterFastSideJumpState, exitFastSideJumpState );
		stateMachine.AddState( CetusState.TransitionToFastOverJump, enterTransitionToFastOverJumpState, exitTransitionToJumpState );
		stateMachine.AddState( CetusState.FastOverJump, enterFastOverJumpState, exitFastOverJumpState );

		// last part just because; they use the same enter/exit functions and don't belong with the other jump attacks in a logical sense
		stateMachine.AddState( CetusState.HitShipDuringJumpReturn, enterHitShipDuringJumpReturnState, exitHitShipDuringJumpReturnState );
		stateMachine.AddState( CetusState.HitShipDuringJumpRetry, enterHitShipDuringJumpRetryState, exitHitShipDuringJumpRetryState );

		stateMachine.AddState( CetusState.PopOut, enterPopOutState, exitPopOutState );

		stateMachine.AddState( CetusState.TransitionToEncircle, enterTransitionToEncircleState, exitTransitionToJumpState );
		stateMachine.AddState( CetusState.Encircle, enterEncircleState, exitEncircleState );

		stateMachine.AddState( CetusState.TransitionToGenerateWave, enterTransitionToGenerateWaveState, exitTransitionToGenerateWaveState );
		stateMachine.AddState( CetusState.GenerateWave, enterGenerateWaveState, exitGenerateWaveState );

		// Keeps each segment's configured impact damage so that turnOnBodyDamage can put it back
		// after turnOffBodyDamage sets it to zero.
		cachedSegmentDamages = new Dictionary<EnemyController, DamageDefinition>( bodyEnemyControllers.Length );
		foreach( EnemyController enemyController in bodyEnemyControllers ) {
			cachedSegmentDamages.Add( enemyController, new DamageDefinition( enemyController.impactDamageDealtAmount, enemyController.impactDamageDealt ) );
		}

		// An explicit enum comparer keeps the dictionary from boxing enum keys and from relying on
		// the default comparer under AOT compilation.
		actionTimeStamps = new Dictionary<CetusState, DateTime>( new AOTUtilities.EnumComparer<CetusState>() );

		// cache/configure these stupid segments
		remainingSegments = new List<GameObject>();
		// Walks the ChainNode links from the head to the tail, so segments is ordered head first
		// and Last() is the tail. Each segment must have HealthAndDamageNew and ChainNode.
		Transform currentSegment = headTransform;
		while( currentSegment != null ) {
			// gather the cetus sections we want
			remainingSegments.Add( currentSegment.gameObject );
			// and listen for death events to these cetus sections
			currentSegment.GetComponent<HealthAndDamageNew>().DeathEvent += deathEventHandler;
			// get the next section
			currentSegment = currentSegment.GetComponent<ChainNode>().childTransform;
		}
		segments = remainingSegments.ToArray();

		// The head usually gets stuck behind rocks or something that are NOT immediately visible, so this just helps make things prettier until I figure it out
		headTransform.GetComponent<HealthAndDamageNew>().isInvincible = true;
	}

	void Start() {
		// cache refs
		ship = GameObject.FindWithTag( "Ship" );
		shipTransform = ship.transform;

		List<HealthAndDamageNew> healthAndDamages = new List<HealthAndDamageNew>();
		Transform currentSegment = headTransform;
		foreach( GameObject segment in segments ) {
			healthAndDamages.Add( segment.GetComponent<HealthAndDamageNew>() );
			currentSegment = currentSegment.GetComponent<ChainNode>().childTransform;
		}
		headAnimator = headTransform.gameObject.GetComponent<Animator>();

		GameObject healthBarObj = Instantiate( healthBarPrefab, healthBarPrefab.transform.position, healthBarPrefab.transform.rotation ) as GameObject;
		healthBarObj.GetComponent<BossHealthBarController>().Begin( Localizer.SharedInstance.GetStringValue( "World.DisplayName.Cetus" ).ToUpper(), healthAndDamages.ToArray() );
		
		// initialize the cetus sections' z coords so that the z translations are consistent and reflected in the water foam because it rocks
		for( int i = 0; i < segments.Length; i++ ) {
			GameObject segment = segments[i];
			GameObject segmentTransformRoot = segment.GetComponent<EnemyController>().animationProperties.root;
			Vector3 segmentPosition = segmentTransformRoot.transform.position;
            segmentPosition.z = i * -0.1f;
			segmentTransformRoot.transform.position = segmentPosition;

			// for the sake of displaying the health bar, cache the total health from the get-go
			totalInitialHealth += segment.GetComponent<HealthAndDamageNew>().initialHealth;
		}

		// this actually starts the level when the Intro state kicks in
		stateMachine.currentState = CetusState.Intro;
	}
	#endregion

	#region State action/looping/transition functions
	/// <summary>
	/// Picks an attack by weighted random draw without replacement. A candidate is taken only if
	/// the health fraction and the head-to-ship distance both fall inside its inclusive ranges and
	/// its cooldown has run out. Otherwise it is removed and the draw repeats. If the list runs
	/// out, the choice falls back to Idle.
	/// </summary>
	private void chooseAction() {
		List<CetusController.ActionRequirements> options = new List<CetusController.ActionRequirements>(actionRequirements);
		CetusState chosenState = CetusState.Idle; // default it to this for a fallback
		while( options.Count > 0 ) {
			int index;
			ActionRequirements action = options.RandomWeightedValue( out index );
			// The health fraction runs from 1 at full health to 0. It is the summed health of the
			// segments still alive divided by totalInitialHealth, so it depends on Start having
			// filled that total.
			if( action.healthPercentageRange.ContainsInclusive( currentHealth() / totalInitialHealth ) == true &&
				action.distanceFromShipRange.ContainsInclusive( Vector3.Distance( shipTransform.position, headTransform.position ) ) == true ) {
				// choose this action since it's conditions were valid
				// unless the cooldown for running an action again hasn't passed
				DateTime lastStamp;
				// An attack never run before has no timestamp and always passes the cooldown.
				if( actionTimeStamps.TryGetValue( action.attackState, out lastStamp ) == false || checkTimeActionRequirement( lastStamp, action.waitTimeBeforeRunningAgain ) == true ) {
					chosenState = action.attackState;
					break;
				}
			}
			
			options.RemoveAt( index );
		}

		// stamp our chosen state (even if it's idle, in case something funny is going on if we need to glance at it later)
		actionTimeStamps[chosenState] = DateTime.UtcNow;

		// Switching state runs exitIdleState or exitIntroState, which stops the timer that called
		// this method.
		stateMachine.currentState = chosenState; // since we put the "choose action timer" coroutine on cetus and not the controller, it will progress to their next state
	}

	/// <summary>
	/// Homes toward a random point inside the planet's bounding radius. On arrival or timeout it
	/// calls itself again, so it wanders until the state exits and destroys the HomeToTarget
	/// component.
	/// </summary>
	private void idleMovement( bool enterState ) {
		// randomly chosen position for cetus to idle home to
		Vector3 idlePosition = (Vector3) UnityEngine.Random.insideUnitCircle * planetController.boundingSphere.radius + planetTransform.position;
		
		// set up the homing
		HomeToTarget homing = headTransform.GetComponent<HomeToTarget>();
		
		// begin the coroutine/loop
		if( enterState || homing == null ) {
			// fresh behaviour
			homing = headTransform.gameObject.AddComponent<HomeToTarget>();
		}
		// The speed is worked out on each hop, so a segment death mid-idle takes effect on the
		// next hop.
		homing.BeginHoming( idlePosition, idleSpeed * speedMultiplier, idleRotationRate, IdleHomingTimeout, HomingPositionTolerance, delegate() {
				idleMovement( false );
			} );
	}

	private void enterIntroState() {
		parentCameraFocusObjectToPlanet();

		chooseActionTimer = new CoroutineTimer( IntroStateChooseDelay );
		chooseActionTimer.Start( gameObject, chooseAction );

		idleMovement( true );

		// aiming at the ship, of course
		behaviourCommands.tailShootCommand.Begin( ship, delegate() {} );
	}

	private void exitIntroState() {
		// stop the timer when we begin firing on the ship
		if( chooseActionTimer != null && chooseActionTimer.Running == true ) {
			chooseActionTimer.Stop();
			chooseActionTimer = null;
		}

		HomeToTarget homeToTarget = headTransform.GetComponent<HomeToTarget>();
		if( homeToTarget != null ) {
			Destroy( homeToTarget );
		}
	}

	private void enterIdleState() {
		chooseActionTimer = new CoroutineTimer( delayToChooseActionRange.RandomValue() );
		chooseActionTimer.Start( gameObject, chooseAction );

		parentCameraFocusObjectToPlanet();

		// While idle, segments push with idlePushForce. exitIdleState sets them back to
		// otherPushForce.
		foreach( GameObject segment in segments ) {
			segment.GetComponent<EnemyController>().impactForceDealt = idlePushForce;
		}

		idleMovement( true );

		headAnimator.SetBool( AnimationProperties.Chomping, false );

		shouldersAnimator.SetBool( AnimationProperties.Surfacing, false );
	}

	private void exitIdleState() {
		foreach( GameObject segment in segments ) {
			segment.GetComponent<EnemyController>().impactForceDealt = otherPushForce;
		}

		// stop the timer when we begin firing on the ship
		if( chooseActionTimer != null && chooseActionTimer.Running == true ) {
			chooseActionTimer.Stop();
			chooseActionTimer = null;
		}

		HomeToTarget homeToTarget = headTransform.GetComponent<HomeToTarget>();
		if( homeToTarget != null ) {
			Destroy( homeToTarget );
		}
	}

	private void enterTransitionToSideJumpState() {
		enterTransitionState( planetTransform.position, HomingPositionTolerance, CetusState.SideJump );
	}

	private void enterTransitionToOverJumpState() {
		enterTransitionState( planetTransform.position, HomingPositionTolerance, CetusState.OverJump );
	}

	private void enterTransitionToFastSideJumpState() {
		enterTransitionState( planetTransform.position, HomingPositionTolerance, CetusState.FastSideJump );
	}

	private void enterTransitionToFastOverJumpState() {
		enterTransitionState( planetTransform.position, HomingPositionTolerance, CetusState.FastOverJump );
	}

	private void exitTransitionToJumpState() {
		HomeToTarget homeToTarget = headTransform.GetComponent<HomeToTarget>();
		if( homeToTarget != null ) {
			Destroy( homeToTarget );
		}
	}

	private void enterSideJumpState() {
		parentCameraFocusObjectToCetus();

		// The side jump's circle is centred at the planet centre, and the first point is halfway
		// from the planet centre to the ship. The direction is random.
		BezierPath path = BezierPath.CircularBezierPath( planetTransform.position + (shipTransform.position - planetTransform.position) / 2f, planetTransform.position, Vector3.forward, MathUtilities.RandomBool() );
		MoveAlongBezierPath moveAlongBezierPath = headTransform.GetComponent<MoveAlongBezierPath>();
		moveAlongBezierPath.MoveAlongPath( path, jumpSpeed * speedMultiplier, delegate() {
			stateMachine.currentState = CetusState.Idle;
		} );

		headAnimator.SetBool( AnimationProperties.Chomping, true );

		shouldersAnimator.SetBool( AnimationProperties.Surfacing, true );
	}

	private void exitSideJumpState() {
		MoveAlongBezierPath moveAlongBezierPath = headTransform.GetComponent<MoveAlongBezierPath>();
		moveAlongBezierPath.Stop();
	}

	private void enterOverJumpState() {
		parentCameraFocusObjectToCetus();

		// The over jump uses the full planet-to-ship distance scaled by overJumpRadiusFactor. At
		// 1.0 it passes through the ship's position.
		BezierPath path = BezierPath.CircularBezierPath( planetTransform.position + (shipTransform.position - planetTransform.position) * overJumpRadiusFactor, planetTransform.position, Vector3.forward, MathUtilities.RandomBool() );
		MoveAlongBezierPath moveAlongBezierPath = headTransform.GetComponent<MoveAlongBezierPath>();
		moveAlongBezierPath.MoveAlongPath( path, jumpSpeed * speedMultiplier, delegate() {
			stateMachine.currentState = CetusState.Idle;
		} );

		headAnimator.SetBool( AnimationProperties.Chomping, true );

		shouldersAnimator.SetBool( AnimationProperties.Surfacing, true );
	}

	private void exitOverJumpState() {
		MoveAlongBezierPath moveAlongBezierPath = headTransform.GetComponent<MoveAlongBezierPath>();
		moveAlongBezierPath.Stop();
	}

	private void enterFastSideJumpState() {
		parentCameraFocusObjectToCetus();

		BezierPath path = BezierPath.CircularBezierPath( planetTransform.position + (shipTransform.position - planetTransform.position) / 2f, planetTransform.position, Vector3.forward, MathUtilities.RandomBool() );
		MoveAlongBezierPath moveAlongBezierPath = headTransform.GetComponent<MoveAlongBezierPath>();
		moveAlongBezierPath.MoveAlongPath( path, fastJumpSpeed * speedMultiplier, delegate() {
			stateMachine.currentState = CetusState.Idle;
		} );

		headAnimator.SetBool( AnimationProperties.Chomping, true );

		shouldersAnimator.SetBool( AnimationProperties.Surfacing, true );
	}

	private void exitFastSideJumpState() {
		MoveAlongBezierPath moveAlongBezierPath = headTransform.GetComponent<MoveAlongBezierPath>();
		moveAlongBezierPath.Stop();
	}

	private void enterFastOverJumpState() {
		parentCameraFocusObjectToCetus();

		BezierPath path = BezierPath.CircularBezierPath( planetTransform.position + (shipTransform.position - planetTransform.position) * overJumpRadiusFactor, planetTransform.position, Vector3.forward, MathUtilities.RandomBool() );
		MoveAlongBezierPath moveAlongBezierPath = headTransform.GetComponent<MoveAlongBezierPath>();
		moveAlongBezierPath.MoveAlongPath( path, fastJumpSpeed * speedMultiplier, delegate() {
			stateMachine.currentState = CetusState.Idle;
		} );

		headAnimator.SetBool( AnimationProperties.Chomping, true );

		shouldersAnimator.SetBool( AnimationProperties.Surfacing, true );
	}

	private void exitFastOverJumpState() {
		MoveAlongBezierPath moveAlongBezierPath = headTransform.GetComponent<MoveAlongBezierPath>();
		moveAlongBezierPath.Stop();
	}

	/// <summary>
	/// Builds a return curve. It starts at the head, pulls away from the ship by
	/// HitShipDuringJumpTangentMagnitude, and ends on the water surface HitShipRotation degrees
	/// around the planet from the ship. The sign of the cross product's z picks the side the head
	/// is already on.
	/// </summary>
	private void enterHitShipDuringJumpReturnState() {
		parentCameraFocusObjectToCetus();

		Vector3 headShipRadius = (headTransform.position - shipTransform.position).normalized;
		Vector3 midPoint = headTransform.position + headShipRadius * HitShipDuringJumpTangentMagnitude;
		
		float zRotation = Mathf.Sign( Vector3.Cross( shipTransform.position - planetTransform.position, headTransform.position - planetTransform.position ).z );
		Vector3 rotatedPoint = MathUtilities.RotatePointAroundPivot( planetTransform.position + (shipTransform.position - planetTransform.position).normalized * waterSphereController.radius, planetTransform.position, zRotation * Vector3.forward * HitShipRotation );

		Vector3 direction = (rotatedPoint - planetTransform.position).normalized;
		Vector3 midPoint2 = rotatedPoint + direction * HitShipDuringJumpTangentMagnitude;

		BezierCurve curve = new BezierCurve( headTransform.position, midPoint, midPoint2, rotatedPoint );
		MoveAlongBezierPath moveAlongBezierPath = headTransform.GetComponent<MoveAlongBezierPath>();
		moveAlongBezierPath.MoveAlongPath( new BezierPath( curve ), MoveAlongBezierPath.SpeedFunctionWithAnimationCurve( hitShipReturnSpeedCurve ), delegate() {
			stateMachine.currentState = CetusState.Idle;
		} );

		headAnimator.SetTrigger( AnimationProperties.BumpingShip );
	}

	private void exitHitShipDuringJumpReturnState() {
		MoveAlongBezierPath moveAlongBezierPath = headTransform.GetComponent<MoveAlongBezierPath>();
		moveAlongBezierPath.Stop();
	}

	private void enterHitShipDuringJumpRetryState() {
		parentCameraFocusObjectToCetus();

		MoveAlongBezierPath moveAlongBezierPath = headTransform.GetComponent<MoveAlongBezierPath>();
		bool clockwise = Mathf.Sign( Vector3.Cross( shipTransform.position - planetTransform.position, headTransform.position - planetTransform.position ).z ) > 0f;
		// The retry arc is centred 20 units out from the ship, away from the planet, and runs in
		// the direction the head was already moving.
		moveAlongBezierPath.MoveAlongPath( BezierPath.CircularBezierPathPartial( shipTransform.position + (shipTransform.position - planetTransform.position).normalized * 20f, headTransform.position, Vector3.forward, clockwise, 3 ), jumpSpeed * speedMultiplier, delegate() {
			stateMachine.currentState = CetusState.Idle;
		} );

		headAnimator.SetTrigger( AnimationProperties.BumpingShip );
	}

	private void exitHitShipDuringJumpRetryState() {
		MoveAlongBezierPath moveAlongBezierPath = headTransform.GetComponent<MoveAlongBezierPath>();
		moveAlongBezierPath.Stop();
	}

	/// <summary>
	/// The head curves out of the water along its own up axis to a point PopOutAmount beyond the
	/// water radius under the ship. The angle is jittered by up to PopOutAngleVariance degrees
	/// either way. On arrival the pop-out shot runs, and only when the shot finishes does the state
	/// return to Idle.
	/// </summary>
	private void enterPopOutState() {
		parentCameraFocusObjectToCetus();

		// "Sinewy" pop out of the planet; sort of pops out at the ship's position
		Vector3 shipPlanetDirection = (shipTransform.position - planetTransform.position).normalized;
		
		// add a bit of rotation so that the barrel doesn't get caught on the planet, and since, expectedly, the ship is always at an increasingish x velocity
		Vector3 endPoint = MathUtilities.RotatePointAroundPivot( planetTransform.position + shipPlanetDirection * (waterSphereController.radius + PopOutAmount), planetTransform.position, Vector3.forward * UnityEngine.Random.Range( -PopOutAngleVariance, PopOutAngleVariance ) );
		BezierCurve curve = new BezierCurve( headTransform.position, headTransform.position + headTransform.up * PopOutTangentMagnitude, endPoint - shipPlanetDirection * PopOutTangentMagnitude, endPoint );
			
		headTransform.GetComponent<MoveAlongBezierPath>().MoveAlongPath( new BezierPath( curve ), popOutSpeed * speedMultiplier, delegate() {
			// execute the popout command
			behaviourCommands.popoutShootCommand.Begin( ship, delegate() {
				stateMachine.currentState = CetusState.Idle;
			} );
		} );

		headAnimator.SetBool( AnimationProperties.PreShooting, true );
	}
	
	private void exitPopOutState() {
		MoveAlongBezierPath moveAlongBezierPath = headTransform.GetComponent<MoveAlongBezierPath>();
		moveAlongBezierPath.Stop();

		// ensure the behaviour is cancelled just in case
		(behaviourCommands.popoutShootCommand as ShootCommand).Cancel( false );
	}

	private void enterTransitionToEncircleState() {
		// The target point lies EncircleRadius from the ship, toward the planet centre. Encircle
		// then circles the ship from there, so the circle's radius is about EncircleRadius.
		enterTransitionState( shipTransform.position + (planetTransform.position - shipTransform.position).normalized * EncircleRadius, HomingPositionTolerance, CetusState.Encircle );
	}

	private void enterEncircleState() {
		parentCameraFocusObjectToCetus();

		BezierPath path = BezierPath.CircularBezierPath( shipTransform.position, headTransform.position, Vector3.forward, MathUtilities.RandomBool() );
		MoveAlongBezierPath moveAlongBezierPath = headTransform.GetComponent<MoveAlongBezierPath>();
		moveAlongBezierPath.MoveAlongPath( path, jumpSpeed * speedMultiplier, delegate() {
			stateMachine.currentState = CetusState.Idle;
		} );

		headAnimator.SetBool( AnimationProperties.Chomping, true );

		shouldersAnimator.SetBool( AnimationProperties.Surfacing, true );
	}

	private void exitEncircleState() {
		MoveAlongBezierPath moveAlongBezierPath = headTransform.GetComponent<MoveAlongBezierPath>();
		moveAlongBezierPath.Stop();
	}

	/// <summary>
	/// Curves from the head's heading to a random point on the water rim, arriving tangent to the
	/// rim in a randomly chosen direction. GenerateWave then begins there.
	/// </summary>
	private void enterTransitionToGenerateWaveState() {
		Vector3 targetPosition = planetTransform.position + MathUtilities.RandomOnUnitDisc() * waterSphereController.radius;
		Vector3 crossed = Vector3.Cross( Vector3.forward, targetPosition - planetTransform.position ).normalized * (float) MathUtilities.RandomPositiveNegative();
		BezierCurve curve = BezierCurve.BezierCurveWithTangents( headTransform.position, headTransform.up * TransitionToWaveTangentMagnitude, targetPosition, crossed * TransitionToWaveTangentMagnitude );
		
		MoveAlongBezierPath moveAlongBezierPath = headTransform.GetComponent<MoveAlongBezierPath>();
		moveAlongBezierPath.MoveAlongPath( new BezierPath( curve ), idleSpeed * speedMultiplier, delegate() {
			stateMachine.currentState = CetusState.GenerateWave;
		} );
	}

	private void exitTransitionToGenerateWaveState() {
		MoveAlongBezierPath moveAlongBezierPath = headTransform.GetComponent<MoveAlongBezierPath>();
		moveAlongBezierPath.Stop();
	}

	/// <summary>
	/// The head circles the planet once for each rotation in numberOfWaveRotationsRange, inclusive
	/// of both ends. The wave follows on a second circle that starts WaveFollowDistance of arc
	/// behind the head.
	/// </summary>
	private void enterGenerateWaveState() {
		parentCameraFocusObjectToCetus();

		BezierPath path = BezierPath.CircularBezierPath( planetTransform.position, headTransform.position, Vector3.forward, false );

		// check this to determine rotation as well as relations to the gameobject's rotation
		BezierCurve firstCurve = path.curves.First();
		// The path is reversed when its first tangent points against the head's up axis, so the
		// head keeps moving the way it is facing and does not flip.
		bool reversePath = Vector3.Dot( firstCurve.CalculateStartTangent(), headTransform.up ) < 0f;

		// reverse the path if so
		if( reversePath ) {
			path.Reverse();
		}
		
        // Radial circumference of the circle created by duplicating the radius of the old circle (half the circumference) as an arc distance around
		float circularRadialDistance = (MathUtilities.ArcAngleDegrees( waterSphereController.radius, WaveFollowDistance ));
		Vector3 rotatedEndPoint = MathUtilities.RotatePointAroundPivot( path.startPoint, planetTransform.position, Vector3.forward * (reversePath ? circularRadialDistance : -circularRadialDistance) );
        BezierPath followingEndpointPath = BezierPath.CircularBezierPath( planetTransform.position, rotatedEndPoint, Vector3.forward, reversePath );

		List<BezierCurve> heavensPath = new List<BezierCurve>( path.curves );
		List<BezierCurve> earthsPath = new List<BezierCurve>( followingEndpointPath.curves );

		int numberOfRotations = numberOfWaveRotationsRange.RandomValueInclusive();
		// The start value of 1 accounts for the lap already in path. A range giving 1 or less adds
		// no extra laps.
		for( int i = 1; i < numberOfRotations; i++ ) { // i = 1 because we already have 1
			path.Append( heavensPath );
			followingEndpointPath.Append( earthsPath );
		}
		
		MoveAlongBezierPath moveAlongBezierPath = headTransform.GetComponent<MoveAlongBezierPath>();
		moveAlongBezierPath.MoveAlongPath( path, generateWaveSpeed * speedMultiplier, delegate() {
			stateMachine.currentState = CetusState.Idle;
		} );

		// Set up the wave radially
		GameObject waterWave = Instantiate( wavePrefab, headTransform.position, Quaternion.identity ) as GameObject;
		// The wave prefab is turned 180 degrees around y to match the reversed direction of
		// travel.
		if( reversePath ) {
			waterWave.transform.Rotate( 0f, 180f, 0f );
		}

		WaterWaveController waveController = waterWave.GetComponent<WaterWaveController>();
		waveController.RegisterParentCetus( gameObject );
		waveController.Grow( followingEndpointPath, planetTransform, generateWaveSpeed * speedMultiplier, WaveFollowDistance / (generateWaveSpeed * speedMultiplier) );

		headAnimator.SetBool( AnimationProperties.Chomping, false );

		shouldersAnimator.SetBool( AnimationProperties.Surfacing, false );
	}

	private void exitGenerateWaveState() {
		MoveAlongBezierPath moveAlongBezierPath = headTransform.GetComponent<MoveAlongBezierPath>();
		moveAlongBezierPath.Stop();
	}
	#endregion

	#region Other functions
	private float currentHealth() {
		float health = 0;
		foreach( GameObject remainingSegment in remainingSegments ) {
			health += remainingSegment.GetComponent<HealthAndDamageNew>().health;
		}
		
		return health;
	}
	
	/// <summary>
	/// This is the average over all segments, dead ones included.
	/// </summary>
	public Vector3 AveragePosition() {
		Vector3 averagePosition = Vector3.zero;
		foreach( GameObject segment in segments ) {
			averagePosition += segment.transform.position;
		}
		
		averagePosition /= segments.Length;
		return averagePosition;
	}

	private void parentCameraFocusObjectToCetus() {
		cameraFocusObjectTransform.parent = cetusPartToFocusOnTransform;
		cameraFocusObjectTransform.position = cetusPartToFocusOnTransform.position;
	}

	private void parentCameraFocusObjectToPlanet() {
		cameraFocusObjectTransform.parent = planetTransform;
		cameraFocusObjectTransform.position = planetTransform.position;
	}

	/// <summary>
	/// Homes the head with unlimited rotation rate and no timeout, so the next state starts only
	/// when the head is within positionTolerance of endPosition. The added HomeToTarget is
	/// destroyed by the matching exit method.
	/// </summary>
	private void enterTransitionState( Vector3 endPosition, float positionTolerance, CetusState nextState ) {
		parentCameraFocusObjectToCetus();HomeToTarget homeToTarget = headTransform.gameObject.AddComponent<HomeToTarget>();
		homeToTarget.BeginHoming( endPosition, idleSpeed * speedMultiplier, Mathf.Infinity, Mathf.Infinity, positionTolerance, delegate() {
			stateMachine.currentState = nextState;
		} );
	}

	/// <summary>
	/// Returns true once at least waitTimeBeforeRunningAgain seconds have passed. It uses UTC
	/// wall-clock time, so it does not follow Unity time scaling or pause.
	/// </summary>
	private static bool checkTimeActionRequirement( DateTime lastTimestamp, float waitTimeBeforeRunningAgain ) {
		// if the timestamp for running the state event lasts again was NOT longer ago then the cooldown between running is up
		TimeSpan span = DateTime.UtcNow - lastTimestamp;
		return span.TotalSeconds >= waitTimeBeforeRunningAgain;
	}

	private void turnOffBodyDamage() {
		foreach( EnemyController enemyController in bodyEnemyControllers ) {
			enemyController.impactDamageDealtAmount = DamageAmount.Custom;
			enemyController.impactDamageDealt = 0f;
		}
	}

	private void turnOnBodyDamage() {
		foreach( EnemyController enemyController in bodyEnemyControllers ) {
			enemyController.impactDamageDealtAmount = cachedSegmentDamages[enemyController].damageAmount;
			enemyController.impactDamageDealt = cachedSegmentDamages[enemyController].customDamage;
		}
	}

	/// <summary>
	/// True only when every checker under headUnderwaterCheckersParent overlaps water terrain
	/// within a radius of 1. With no checkers it returns true.
	/// </summary>
	public bool HeadFullySubmerged() {
		foreach( Transform headPart in headUnderwaterCheckersParent ) {
			if( Physics.CheckSphere( headPart.position, 1.0f, LayerUtility.WaterTerrainLayerMask ) == false ) {
				return false;
			}
		}
		return true;
	}
	#endregion

	#region ITriggerHandler Implementation
	/// <summary>
	/// Head contact with the ship or its shield while jumping or circling decides between two
	/// moves. Before the midpoint of the current path, the head retries around the ship. From the
	/// midpoint on, it returns to the water.
	/// </summary>
	public void OnForwardedTriggerEnter( CollisionForwarder forwarder, Collider other ) {
		// check for this first because chomping or popping out can happen because of ship contact (cachedState isn't cached if ship gets blast from this attack)
		if( forwarder.transform == headTransform && other.CompareTags( "ShipHitSphere", "Shield" ) == true ) {
			CetusState currentState = stateMachine.currentState;
			switch( currentState ) {
			case CetusState.SideJump:
			case CetusState.OverJump:
			case CetusState.Encircle:
			case CetusState.FastSideJump:
			case CetusState.FastOverJump:
			case CetusState.HitShipDuringJumpRetry:
				MoveAlongBezierPath mover = headTransform.GetComponent<MoveAlongBezierPath>();
				if( mover.progress < 0.5f ) {
					stateMachine.currentState = CetusState.HitShipDuringJumpRetry;
				} else {
					stateMachine.currentState = CetusState.HitShipDuringJumpReturn;
				}
				break;
			// Assigning the current state again presumably re-runs its enter method, which
			// restarts the return curve from the head's current position.
			case CetusState.HitShipDuringJumpReturn:
				stateMachine.currentState = CetusState.HitShipDuringJumpReturn;
				break;
			}
		}
		// only need the tail (or the only segment remaining, whatever) for doing the water sound effects
		else if( forwarder.gameObject == segments.Last() && other == waterSphereController.GetComponent<Collider>() && behaviourCommands.tailShootCommand.running == true ) {
			behaviourCommands.tailShootCommand.End();
		}
	}
	
	public void OnForwardedTriggerStay( CollisionForwarder forwarder, Collider other ) {

	}

	/// <summary>
	/// When the head leaves the planet's bounding sphere while idling, it is turned to face the
	/// planet centre so that homing brings it back inward.
	/// </summary>
	public void OnForwardedTriggerExit( CollisionForwarder forwarder, Collider other ) {
		// check for this first because chomping or popping out can happen because of ship contact (cachedState isn't cached if ship gets blast from this attack)
		if( forwarder.transform == headTransform ) {
			if( stateMachine.currentState == CetusState.Idle && other == planetController.boundingSphere ) {
				headTransform.AlignUpAxisToVector( planetTransform.position - headTransform.position );
			}
		}
		// only need the tail (or the only segment remaining, whatever) for doing the water sound effects
		else if( forwarder.gameObject == segments.Last() ) {
			// cached this from the cached state as we're about to transition states
			CetusState cachedState = stateMachine.currentState;
			if( other == waterSphereController.GetComponent<Collider>() ) {
				// The tail starts shooting only when it leaves the water during these states.
				// PopOut, Idle and the wave states never trigger it here.
				if( cachedState == CetusState.OverJump ||
				    cachedState == CetusState.Encircle ||
				    cachedState == CetusState.SideJump ||
				    cachedState == CetusState.FastSideJump ||
				    cachedState == CetusState.FastOverJump ||
				    cachedState == CetusState.HitShipDuringJumpRetry ||
				    cachedState == CetusState.HitShipDuringJumpReturn ||
				    cachedState == CetusState.Intro ) // fire the attack if we've exited the water while doing these attacks AND NO OTHERS!
				{				
					behaviourCommands.tailShootCommand.Begin( ship, delegate() {} );
				}
			}
		}
	}
	#endregion

	#region Event Handlers
	private void deathEventHandler( GameObject sender, DeathEventArgs eventArgs ) {
		// Each segment reports death only once, so the handler unsubscribes from its sender
		// straight away.
		sender.GetComponent<HealthAndDamageNew>().DeathEvent -= deathEventHandler;
		
		// which segment has died?
		remainingSegments.Remove( sender );
		// some scale from 1 to 0, where 1 is nothing is dead and 0 is all the damageable extra segments are dead
		float remainingSegmentsRatio = (float) (remainingSegments.Count - NumberOfInvincibleSegments) / (float) (segments.Length - NumberOfInvincibleSegments);
		// speedMultiplier is read only when a movement starts, so paths already running keep their
		// old speed until the next state begins.
		speedMultiplier = Mathf.Lerp( 1f, lowHealthSpeedFactor, 1f - remainingSegmentsRatio );

		// Exactly one damageable segment is left, so the head is opened up. The dying segment is
		// taken out of turret and Yamato targeting so that AI aims at the head instead.
		if( remainingSegments.Count - NumberOfInvincibleSegments == 1 ) {
			// time to do the head

			// destroy the current segment's turret AI components so they do not interfere with the head's AI
			sender.GetComponent<TurretAIOverride>().priority = -1;
			AIIgnore ai = sender.AddComponent<AIIgnore>();
			ai.turretShouldIgnore = true;
			ai.yamatoShouldIgnore = true;
			
			// start the head vulnerability sequence
			GetComponent<CetusHeadVulnerabilitySequence>().StartSequence( headTransform );

			// register for damage changes (NOTE: it is VERY important this goes before the damageable enemy island controller check, otherwise the begin
			// battle sequence will believe all components to have been registered!)
			headTransform.GetComponent<HealthAndDamageNew>().DamageEvent += damageEventHandler;
			
			// config the head with turrets
			AIIgnore headIgnore = headTransform.GetComponent<AIIgnore>();
			headIgnore.turretShouldIgnore = false;
			headIgnore.yamatoShouldIgnore = false;
			headTransform.gameObject.AddComponent<CetusTurretAIOverride>();
		}
		else if( remainingSegments.Count - NumberOfInvincibleSegments == 0 ) {
			// dead

			// stop all motion until actually transitioning to death state (a lazy fix for that spinny bug)
			stateMachine.currentState = CetusState.Stationary;
			
			if( AllSegmentsDestroyedEvent != null ) {
				AllSegmentsDestroyedEvent( gameObject );
			}
		}
		else {
			// just a regular old ass segment
		
			// destroy the current segment's AI overrides so they do not interfere with the head's AI
			sender.GetComponent<TurretAIOverride>().priority = -1;
			AIIgnore ai = sender.AddComponent<AIIgnore>();
			ai.turretShouldIgnore = true;
			ai.yamatoShouldIgnore = true;
		}
	}

	/// <summary>
	/// Damage the head takes from touching the ship hull or shield is added back, so only weapon
	/// damage counts against the head.
	/// </summary>
	private void damageEventHandler( GameObject sender, DamageEventArgs eventArgs ) {
		if( sender == headTransform.gameObject && eventArgs.other != null ) {
			if( eventArgs.other.CompareTag( "ShipHitSphere" ) == true || eventArgs.other.CompareTag( "Shield" ) == true ) {
				headTransform.gameObject.GetComponent<HealthAndDamageNew>().health += eventArgs.damage;
			}
		}
	}

	/// <summary>
	/// Any ship-hull contact that deals damage starts bodyDamageTimer. While that timer runs, a
	/// second contact does not restart it, and when it fires every segment gets its cached impact
	/// damage back.
	/// </summary>
	void damageShipPartEventHandler( EnemyController sender, Collider other, DamageAmount damageAmount, float customDamage ) {
		if( other.CompareTag( "ShipHitSphere" ) == true ) {
			// Hits with no damage type still count when the custom damage is zero or more.
			if( damageAmount != DamageAmount.None || (damageAmount == DamageAmount.None && customDamage >= 0f) ) {
				if( bodyDamageTimer.Running == false ) {
					turnOffBodyDamage();
					bodyDamageTimer.Start( gameObject, turnOnBodyDamage );
				}
			}
		}

	}
	#endregion
}
