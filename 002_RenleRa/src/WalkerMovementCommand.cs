using System;
using UnityEngine;

/// <summary>
/// AI applied via step method, with progressive randomness between steps via timer. NPCs will periodically prefer
/// stillness to moving, will otherwise be more attracted to movement towards the ship. They will use an Animator to trigger
/// parts of their animation, at the moment to have dust added at random times when the NPCs visibly move to the player.
/// Inherits from TerrainMovementCommand, see its documentation for related details.
/// </summary>
public class WalkerMovementCommand : TerrainMovementCommand
{
    [Serializable]
    public class DustProperties
    {
        public bool showLandingDust;

        public bool showFootstepDust;

        public GameObject groundImpactParticles;

        public GameObject footstepDust;

        public GameObject[] feet;

        [NonSerialized]
        public bool[] feetDusted;

        [NonSerialized]
        public bool landingDustHappened;

        public float minSpeedForFootstepDust = 0.1f;
    }

    /// <summary>Standard animation state machine walkstate model.</summary>
    private enum WalkState
    {
        /// <summary>
        /// The values are used as signs for force along transform.right, so Right is -1 and Left is
        /// +1 by the animator's convention, not world direction.
        /// </summary>
        Right = -1,
        Left = 1,
        Still = 0
    }

    public GameObject bodyForTilt;

    public float bodyTiltAmount = 1.0f;

    /// <summary>Probability on each step to be still.</summary>
    public float percentStationary = 0.4f;

    /// <summary>Probability on each step to say move in the direction of the ship.</summary>
    public float percentAttractedToShip = 0.5f;

    public float targetDistanceLimit = 30f;

    public float baseWalkForce;

    public float walkForceRandomizationFactor;

    public bool hasFacingDirection;

    public DustProperties dustProperties;

    /// <summary>Redirect timer controls how often new movements happen. Set to negative for no direction.</summary>
    public CoroutineTimer redirectTimer;

    /// <summary>Used to put a time limit on this command.</summary>
    public CoroutineTimer commandEndTimer;

    /// <summary>Needed for horizontal flipping.</summary>
    public GameObject root;

    private WalkState walkState;

    private Vector3 force;

    private Animator animator;

    private CachedReference<ScreenVisibility> screenVisibility;


    #region Unity Event Functions

    protected override void Awake()
    {
        base.Awake();

        animator = GetComponent<Animator>();
        screenVisibility = new CachedReference<ScreenVisibility>(gameObject);
        // feetDusted must match feet in length because the footstep loop indexes both with the
        // same i.
        dustProperties.feetDusted = new bool[dustProperties.feet.Length];
    }

    private void OnEnable()
    {
        if (!redirectTimer.Running)
        {
            // The timer is only started when not already running, so re-enabling does not create a
            // second redirect loop.
            redirectTimer.Start(gameObject, redirectTimerFired);
        }
    }

    private void OnDisable()
    {
        redirectTimer.Stop();
    }

    #endregion


    #region BehaviourCommand Overrides

    public override void Begin(GameObject targetObject, BehaviourCommandFinishedDelegate finishedDelegate)
    {
        base.Begin(targetObject, finishedDelegate);

        // A zero or negative duration leaves the command running until something else ends it.
        if (commandEndTimer.TimerDuration > 0f)
        {
            commandEndTimer.Start(gameObject, End);
        }
    }

    protected override void BehaviourCommandUpdate()
    {
        base.BehaviourCommandUpdate();

        // Update the animator.
        animator.SetBool("Grounded", grounded);

        if (hasFacingDirection && root != null)
        {
            // Still (0) counts as not positive, so a still walker faces the same way as Right.
            root.transform.localScale = new Vector3((int)walkState > 0 ? 1 : -1, 1, 1);
        }

        if (grounded)
        {

            // Show dust particles when we land.
            if (dustProperties.showLandingDust && !dustProperties.landingDustHappened)
            {
                // Set before the visibility check so landing dust is attempted only once per
                // instance, even if the landing was off screen; nothing shown resets it.
                dustProperties.landingDustHappened = true;

                // Only show landing dust if we're visible.
                if (GetComponent<Renderer>().isVisible)
                {
                    GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(CameraShakeAnimationType.Minor, false);
                    Instantiate(dustProperties.groundImpactParticles, transform.position + transform.forward * 5.0f, transform.rotation);

                    {   // Show little dust at each foot.
                        foreach (var foot in dustProperties.feet)
                        {
                            Instantiate(dustProperties.footstepDust, foot.transform.position + new Vector3(0, 0, -2), Quaternion.identity);
                        }
                    }
                }
            }
        }

        // Show dust above the foot when the Walker is walking.
        if (dustProperties.showFootstepDust)
        {
            // Only show footstep dust if we're visible.
            if ((screenVisibility.hasReference && screenVisibility.reference.visible) || !screenVisibility.hasReference)
            {
                // Missing ScreenVisibility counts as visible, so dust is shown by default.
                float footstepValue = this.animator.GetFloat("FootstepDust");
            
                if (selfRigidbody.velocity.magnitude > 0.1)
                {
                    // The animation curve dropping below 0.1 marks a new step cycle and re-arms
                    // every foot.
                    if (footstepValue < 0.1f)
                    {
                        for (int i = 0; i < dustProperties.feetDusted.Length; i++)
                        {
                            dustProperties.feetDusted[i] = false;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < dustProperties.feet.Length; i++)
                        {
                            // Foot i fires when the curve is in [0.1(i+1), 0.1(i+2)); foot 0 uses
                            // 0.1 to 0.2, foot 1 uses 0.2 to 0.3. The break allows one foot per
                            // frame.
                            Rangef boundingRange = new Rangef(0.1f * (1 + i), 0.1f * (2 + i)); 
                            if (boundingRange.ContainsInclusiveExclusive(footstepValue) && !dustProperties.feetDusted[i])
                            {
                                GameObject foot = dustProperties.feet[i];
                                Instantiate(dustProperties.footstepDust, foot.transform.position, Quaternion.identity);
                                dustProperties.feetDusted[i] = true;
                                break;
                            }
                        }
                    }
                }
            }
        }

    }

    protected override void BehaviourCommandFixedUpdate()
    {
        base.BehaviourCommandFixedUpdate();

        if (grounded && !pauseProperties.paused)
        {
            // Move away from the target when it is too close.
            if (this.selfTransform != null && this.targetTransform != null && Vector3.Distance(this.targetTransform.position, this.selfTransform.position) < this.targetDistanceLimit)
            {
                moveAwayFromTarget();

                if (redirectTimer.Running)
                {
                    redirectTimer.Stop();
                }
            }
            else
            {
                if (!redirectTimer.Running)
                {
                    redirectTimer.Start(gameObject, redirectTimerFired);
                }
            
                // Yeah, this is kind of redundant as walkState is an actual integer value used in the state machine. Change that at some point.
                force = force.magnitude * (int)walkState * transform.right;
                selfRigidbody.AddForce(force, ForceMode.Acceleration);
            }
        }
    }

    protected override void BehaviourCommandLateUpdate()
    {
        base.BehaviourCommandLateUpdate();

        if (TimeManager.timeScaleActive && bodyForTilt != null)
        {
            // Rotate is cumulative, so tilt adds up each frame according to local sideways speed
            // unless something else resets the body's rotation.
            bodyForTilt.transform.Rotate(new Vector3(0, 0, transform.InverseTransformDirection(selfRigidbody.velocity).x * bodyTiltAmount));
        }
    }

    #endregion


    #region Internal Logic

    private void moveAwayFromTarget()
    {
        // Negating the toward-target state gives the opposite direction; the cast is valid because
        // states are -1 and 1.
        walkState = (WalkState)(-(int)directionTowardsTarget());

        // With factor 0.2 and baseWalkForce 10, the force magnitude is randomly between 8 and 12.
        float viewDirectionAdjustedForce = (int)walkState * baseWalkForce * UnityEngine.Random.Range(1 - walkForceRandomizationFactor, 1 + walkForceRandomizationFactor);
        force = viewDirectionAdjustedForce * transform.right;
        selfRigidbody.AddForce(force, ForceMode.Acceleration);
    }

    /// <summary>Choose a new travel direction.</summary>
    private void redirect()
    {
        float randomValue = UnityEngine.Random.Range(0f, 1f);

        // Determine what our new direction will be.
        if (randomValue <= percentStationary)
        {
            walkState = WalkState.Still;
            force = Vector3.zero;
        }
        else
        {
            if (UnityEngine.Random.Range(0f, 1f) <= percentAttractedToShip)
            {
                walkState = directionTowardsTarget();
            }
            else
            {
                walkState = (WalkState)MathUtilities.RandomPositiveNegativeZero();
            }

            float viewDirectionAdjustedForce = (int)walkState * baseWalkForce * UnityEngine.Random.Range(1 - walkForceRandomizationFactor, 1 + walkForceRandomizationFactor);
            force = viewDirectionAdjustedForce * transform.right;
        }
    }

    private void redirectTimerFired()
    {
        // Redirects are skipped in the air so falling keeps its last walk state.
        if (grounded)
        {
            redirect();
        }
    }

    private WalkState directionTowardsTarget()
    {
        WalkState returnValue = MathUtilities.VectorSimilarity(selfTransform.right, targetTransform.position - selfTransform.position) > 0 ? WalkState.Left : WalkState.Right;
        return returnValue;
    }

    #endregion

}
