/*
 * Drives a computer-controlled crew member that operates whichever ship station it occupies: a
 * turret, a shield or a Yamato weapon. Update runs a two-state loop. In Search it asks a
 * station-specific acquisition method for a target and adds up nearby threat. Once a live target
 * is held it switches to Shoot, where activateStation writes the station's directionVector and
 * fire inputs and starts a timer that calls ResetTargetCollider to return to Search. Candidates
 * come from Physics.OverlapSphere queries around the ship and are ranked by distance, by weight or
 * by override components, using per-station settings whose crystal grouping matches the station's
 * current one. Start caches the ship references that every later method reads, so it must run
 * before Update acts.
 */
using UnityEngine;
using System;

public class PlayerAI : PlayerScript {

    /// <summary>
    /// Update zeroes threatLevel once it rises above this value.
    /// </summary>
    private static readonly float MaximumThreatLevel = 1000;

    /// <summary>
    /// Homing bullets whose homingMaxRotation is above this are treated as able to reach the ship
    /// without any ray test.
    /// </summary>
    private static readonly float HomingMissleThreashold = 0.2f;

    /// <summary>
    /// Pushed onto the speed stack in Start, and only for players of type CPU.
    /// </summary>
    private static readonly float AISpeedMultiplier = 1.5f;

    /// <summary>
    /// Base speed for the shield fallback; it is scaled by the engine's extraPowerFactor and
    /// compared, squared, with the ship velocity's squared magnitude.
    /// </summary>
    private static readonly float ShipSpeedThreshold = 8.7f;

    /// <summary>
    /// Degrees added to the Yamato module's z rotation before its aim direction is built, both for
    /// the smart-fire sphere and for its gizmo.
    /// </summary>
    private static readonly float YamatoSmartFireAimOffset = 25.0f;

    /// <summary>
    /// It has no initializer, so it holds the int default of zero; a shield sphere counts as
    /// overridden only when its top override priority is at least this.
    /// </summary>
    private static readonly int MinimumDefaultOverridePriority;

    /// <summary>
    /// Settings sets, one of which is chosen by matching crystal grouping through
    /// currentTurretProperties; the shield and Yamato arrays below work the same way.
    /// </summary>
    public AITurretProperties[] turretProperties = new AITurretProperties[4];

    public AIShieldProperties[] shieldProperties = new AIShieldProperties[4];

    public AIYamatoProperties[] yamatoProperties = new AIYamatoProperties[4];

    /// <summary>
    /// Selects what Update does each frame: Search acquires a target, Shoot operates the station on
    /// it.
    /// </summary>
    public AIState currentState { get; set; }

    /// <summary>
    /// Acquisition and activation read this without null checks, so it must be set whenever the
    /// state is Search or Shoot; ResetTargetCollider alone tolerates null.
    /// </summary>
    public ControlStation currentControlStation { get; set; }

    /// <summary>
    /// The Yamato code casts this handler's currentModuleController to YamatoModuleController.
    /// </summary>
    public StationModuleHandler currentStationModuleHandler { get; set; }

    /// <summary>
    /// Array.Find runs on every access and returns the first entry whose grouping equals the
    /// station's current grouping, so a change of grouping takes effect at once.
    /// </summary>
    private AITurretProperties currentTurretProperties {
        get {
            return Array.Find(this.turretProperties, delegate (AITurretProperties properties) {
                return properties.crystalGrouping.EqualsCrystalGrouping(this.currentControlStation.currentCrystalGrouping);
            });
        }
    }

    private AIShieldProperties currentShieldProperties {
        get {
            return Array.Find(this.shieldProperties, delegate (AIShieldProperties properties) {
                return properties.crystalGrouping.EqualsCrystalGrouping(this.currentControlStation.currentCrystalGrouping);
            });
        }
    }

    private AIYamatoProperties currentYamatoProperties {
        get {
            return Array.Find (this.yamatoProperties, delegate (AIYamatoProperties properties) {
				return properties.crystalGrouping.EqualsCrystalGrouping (this.currentControlStation.currentCrystalGrouping);
			});
        }
    }

    /// <summary>
    /// Target being worked on; null or a disabled collider sends Search back to acquisition.
    /// </summary>
    private Collider currentTargetCollider;
    /// <summary>
    /// Target velocity relative to the ship from the previous frame, used by the turret lead to
    /// estimate acceleration and zeroed by ResetTargetCollider.
    /// </summary>
    private Vector3 currentTargetLastVelocity;
    /// <summary>
    /// One-shot timer bounding each engagement; when it expires it calls ResetTargetCollider.
    /// </summary>
    private CoroutineTimer aiTimer;
    /// <summary>
    /// Running total of shield weights near the ship, increased by calculateThreat on every
    /// searching frame and cleared by a reset or the cap in Update.
    /// </summary>
    private float threatLevel;

    /// <summary>
    /// Dot-product threshold below which activateShield turns the shield; reloaded from the shield
    /// settings on reset and replaced by shieldAngleToleranceReset once the shield starts turning.
    /// </summary>
    private float shieldAngleTolerance;

    /// <summary>
    /// Smart fire is allowed only after the Yamato weapon has been seen in a state other than
    /// Ready, and it is cleared when this player enters a Yamato station.
    /// </summary>
    private bool yamatoCanSmartFire;

    /// <summary>
    /// Ship references cached in Start and read by almost every method below.
    /// </summary>
    private GameObject ship;
    private ShipController shipController;
    private Transform shipTransform;
    private Rigidbody shipRigidbody;

    /// <summary>
    /// Handler of the engine station found in Start; the shield fallback reads its engine
    /// controller.
    /// </summary>
    private StationModuleHandler engineModuleHandler;

    /******************************************************************************/
    /*                                 Functions                                  */
    /******************************************************************************/
    
	/* Note that all scripts get an Awake() and a Start() call. 
     * Start() executes the same frame as Awake() but after 
     * all the Awake() calls are done. */
    protected override void Awake () {
		base.Awake ();
		// The initial duration is replaced by the station's aiTimerLength before every start in
		// activateStation.
		this.aiTimer = new CoroutineTimer(1);
	}

	/// <summary>
	/// Needs an object tagged Ship that carries a ShipController and a Rigidbody; with several
	/// engine stations the last one found is kept.
	/// </summary>
	private void Start () {
        this.ship = GameObject.FindGameObjectWithTag("Ship");
        this.shipTransform = this.ship.transform;
        this.shipController = this.ship.GetComponent<ShipController>();
        this.shipRigidbody = this.ship.GetComponent<Rigidbody>();

        if(this.playerController.Type == PlayerType.CPU) {
            PlayerSpeedMultiplier multiplier = new PlayerSpeedMultiplier(PlayerAI.AISpeedMultiplier);
                        
            // The multiplier is keyed by this game object on the player's speed stack.
            this.playerController.playerSpeedStack.Push(this.gameObject, multiplier);
        }

        GameObject[] controlStations = this.shipController.controlStations;
        foreach(GameObject controlStation in controlStations) {
            ControlStation stationScript = controlStation.GetComponent<ControlStation>();
            if(stationScript.controlID == ControlID.Engine) {
                this.engineModuleHandler = stationScript.controlsFor.GetComponent<StationModuleHandler>();
            }
        }
    }
	
    /// <summary>
    /// While player input is disabled a Search or Shoot AI drops its target and returns early,
    /// which also skips the threat cap. In Search, a missing or disabled target triggers a new
    /// acquisition and a threat update; a held target switches to Shoot on the following frame. A
    /// null acquisition simply repeats the search next frame.
    /// </summary>
    private void Update () {
        if(!Controls.playerInputEnabled) {
            if(this.currentState == AIState.Shoot || this.currentState == AIState.Search) {
                this.ResetTargetCollider();
                return;
            }
        }

        if(this.currentState == AIState.Search) {
            if(this.currentTargetCollider == null || !this.currentTargetCollider.enabled) {
                this.currentTargetCollider = this.acquireTargetCollider();
                this.calculateThreat();
            } else {
                this.currentState = AIState.Shoot;
            }
        } else if(this.currentState == AIState.Shoot) {
            // activateStation may itself reset the target, which returns the state to Search.
            this.activateStation(this.currentTargetCollider);
        }

        // calculateThreat adds to the total on every searching frame, so without this cap the sum
        // would grow for as long as the search lasts.
        if(this.threatLevel > PlayerAI.MaximumThreatLevel) {
            this.threatLevel = 0;
        }
    }

    /// <summary>
    /// The listener exists only while the component is enabled; OnDisable removes the same handler.
    /// </summary>
    private void OnEnable() {
        EventManager.SharedInstance.AddListener<PlayerEnteredStationEvent>(this.playerEnteredStationEventHandler);
    }

    private void OnDisable() {
        EventManager.SharedInstance.RemoveListener<PlayerEnteredStationEvent>(this.playerEnteredStationEventHandler);
    }

    /// <summary>
    /// Entering a Yamato station turns smart fire off until acquireYamatoTargetCollider sees the
    /// weapon not Ready and turns it back on.
    /// </summary>
    private void playerEnteredStationEventHandler(PlayerEnteredStationEvent e) {
        if(e.player == this.gameObject) {
            if(e.controlStation.GetComponent<ControlStation>().controlID == ControlID.Yamato) {
                this.yamatoCanSmartFire = false;
            }
        }
    }

    /* Debug Info */
    private void OnDrawGizmos() {
        // Draws the same query spheres the acquisition methods use for the current station, and
        // only when the main camera is rendering.
        if(this.currentControlStation != null) {
            if(this.currentControlStation.controlID == ControlID.Turret && Camera.current == Camera.main) {             //OverlapSphere point 
                // Same outward direction as in acquireTurretTargetCollider: the station's offset
                // from the ship interior, rotated by the ship's rotation and normalized.
                Vector3 shipToStationVector = Vector3.Normalize(this.shipTransform.rotation * (this.currentControlStation.transform.position - this.shipController.shipInterior.transform.position));
                Gizmos.DrawWireSphere(this.shipTransform.position + shipToStationVector * AITurretProperties.OverlapSphereOffset, AITurretProperties.OverlapSphereRadius);

                //Ship
                Gizmos.DrawWireSphere(this.shipTransform.position, AITurretProperties.OverlapSphereRadius + this.shipController.radius);
            } else if(this.currentControlStation.controlID == ControlID.Shield && Camera.current == Camera.main) {
                // The four shield spheres in the same positions acquireShieldTargetCollider
                // queries: above, below, left and right of the ship.
                Gizmos.DrawWireSphere(this.shipTransform.position + AIShieldProperties.MinSphereDistance * Vector3.up, AIShieldProperties.MinSphereRadius);
                Gizmos.DrawWireSphere(this.shipTransform.position + AIShieldProperties.MinSphereDistance * Vector3.down, AIShieldProperties.MinSphereRadius);
                Gizmos.DrawWireSphere(this.shipTransform.position + AIShieldProperties.MaxSphereOffset * Vector3.left, AIShieldProperties.MaxSphereRadius);
                Gizmos.DrawWireSphere(this.shipTransform.position + AIShieldProperties.MaxSphereOffset * Vector3.right, AIShieldProperties.MaxSphereRadius);

                //Ship
                Gizmos.DrawWireSphere(this.shipTransform.position, AIShieldProperties.OverlapSphereRadius);
            } else if(this.currentControlStation.controlID == ControlID.Yamato && Camera.current == Camera.main) {
                // Repeats the smart-fire aim calculation of acquireYamatoTargetCollider so the
                // drawn sphere matches the queried one.
                YamatoModuleController moduleController = this.currentStationModuleHandler.currentModuleController as YamatoModuleController;
                float angle = MathUtilities.CyclicClamp(moduleController.gameObject.transform.eulerAngles.z + PlayerAI.YamatoSmartFireAimOffset, 360.0f) * Mathf.Deg2Rad;
                Vector3 shipToWeaponVector = new Vector3(-Mathf.Sin(angle), Mathf.Cos(angle), 0.0f);

                Gizmos.DrawWireSphere(this.shipTransform.position + shipToWeaponVector * AIYamatoProperties.OverlapSphereDistanceFromShip, AIYamatoProperties.OverlapSphereRadius);
            }
        }

        // A line from the ship to the held target.
        if(this.currentTargetCollider != null && Camera.current == Camera.main) {
            Gizmos.DrawLine(this.shipTransform.position, this.currentTargetCollider.bounds.center);
        }
    }

    /// <summary>
    /// Dispatches on the station's control ID; any other station type yields null, so Search keeps
    /// retrying.
    /// </summary>
    private Collider acquireTargetCollider() {
        Collider bestCollider = null;

        if(this.currentControlStation.controlID == ControlID.Turret) {
            bestCollider = this.acquireTurretTargetCollider();
        } else if(this.currentControlStation.controlID == ControlID.Shield) {
            bestCollider = this.acquireShieldTargetCollider();
        } else if(this.currentControlStation.controlID == ControlID.Yamato) {
            bestCollider = this.acquireYamatoTargetCollider();
        }

        return bestCollider;
    }

    /// <summary>
    /// Called by the timer, by invalid targets and when input is disabled. With a station present
    /// it releases both fire inputs, reloads the shield tolerance from the matching shield settings
    /// whatever the station type, and returns to Search. Target memory, threat and the timer are
    /// cleared in every case.
    /// </summary>
    public void ResetTargetCollider() {
        if(this.currentControlStation != null) {
            this.currentControlStation.inputFire = false;
            this.currentControlStation.inputFireDown = false;
            this.shieldAngleTolerance = this.currentShieldProperties.shieldAngleTolerance;

            this.currentState = AIState.Search;
        }
        this.currentTargetLastVelocity = Vector3.zero;
        this.currentTargetCollider = null;
        this.threatLevel = 0;

        // Stopping the timer lets the next Shoot frame start a fresh one with the current
        // station's duration.
        if(this.aiTimer.Running) {
            this.aiTimer.Stop();
        }
    }

    /// <summary>
    /// Searches one sphere pushed out from the ship toward the station's side. An override
    /// component with priority above -1 hands the whole set to selectTurretAIOverrideTarget, whose
    /// non-null pick is returned at once; a null pick lets the loop continue. Other candidates that
    /// are not ignored are ranked by distance or by weight.
    /// </summary>
    private Collider acquireTurretTargetCollider() {
        float closestSquareDistance = float.PositiveInfinity;
        float heaviestWeight = 0.0f;

        // The direction from the ship interior to the station, rotated into world space, picks the
        // side of the ship the turret faces.
        Vector3 shipToStationVector = Vector3.Normalize(this.shipTransform.rotation * (this.currentControlStation.transform.position - this.shipController.shipInterior.transform.position));
        Collider returnCollider = null;
        Collider[] overlapSphere = Physics.OverlapSphere(this.shipTransform.position + shipToStationVector * AITurretProperties.OverlapSphereOffset, AITurretProperties.OverlapSphereRadius, Convert.ToInt32(this.currentTurretProperties.layerMask));

        for(int i = 0; i < overlapSphere.Length; i++) {
            Collider collider = overlapSphere[i];
            TurretAIOverride overrideComponent = collider.GetComponent<TurretAIOverride>();

            // If the object is an "Override"
            if(overrideComponent != null && overrideComponent.priority > -1) {
                returnCollider = this.selectTurretAIOverrideTarget(overlapSphere);
                if(returnCollider != null) {
                    return returnCollider;
                }
            } else if(!ignoreTurretTargetCollider(collider)) {
                // Nearest wins, but invincible targets and asteroids are low priority. Example: an
                // asteroid at squared distance 4 is taken first; an enemy at 9 then replaces it
                // through the else branch because it is not low priority; a later asteroid at 1 is
                // rejected because the held enemy is not low priority.
                if(this.currentTurretProperties.searchAlgorithm == SearchAlgorithm.DistanceBased) {
                    float distance = (this.shipTransform.position - collider.bounds.center).sqrMagnitude;
                    if(distance < closestSquareDistance) {
                        if(isTurretTargetColliderLowPriority(collider)) {
                            if(returnCollider == null || isTurretTargetColliderLowPriority(returnCollider)) {
                                returnCollider = collider;
                                closestSquareDistance = distance;
                            }
                        } else {
                            returnCollider = collider;
                            closestSquareDistance = distance;
                        }
                    } else {
                        if(!isTurretTargetColliderLowPriority(collider) && isTurretTargetColliderLowPriority(returnCollider)) {
                            returnCollider = collider;
                            closestSquareDistance = distance;
                        }
                    }
                } else if(this.currentTurretProperties.searchAlgorithm == SearchAlgorithm.WeightBased) {
                    // Any weight at or above the current best replaces it, so ties go to the later
                    // collider and a weight of zero still beats having no target.
                    float weight = this.calculateTurretWeight(collider);
                    if(weight >= heaviestWeight) {
                        returnCollider = collider;
                        heaviestWeight = weight;
                    }
                }
            }
        }

        return returnCollider;
    }

    /// <summary>
    /// Queries four spheres around the ship, in the order up, left, down, right, and scores each
    /// one. Override components with priority above -1 sum their weights at the highest priority
    /// seen so far, and other colliders add their shield weight. An overridden sphere with a
    /// positive override sum beats every non-overridden one, and after the first such sphere only a
    /// larger override sum can replace it.
    /// </summary>
    private Collider acquireShieldTargetCollider() {
        Collider returnCollider = null;

        Vector3 shipPosition = this.shipTransform.position;

        Collider[][] overlapSpheres = { Physics.OverlapSphere(shipPosition + AIShieldProperties.MinSphereDistance * Vector3.up, AIShieldProperties.MinSphereRadius, Convert.ToInt32(this.currentShieldProperties.layerMask)),
                                        Physics.OverlapSphere(shipPosition + AIShieldProperties.MaxSphereOffset * Vector3.left, AIShieldProperties.MaxSphereRadius, Convert.ToInt32(this.currentShieldProperties.layerMask)),
                                        Physics.OverlapSphere(shipPosition + AIShieldProperties.MinSphereDistance * Vector3.down, AIShieldProperties.MinSphereRadius, Convert.ToInt32(this.currentShieldProperties.layerMask)),
                                        Physics.OverlapSphere(shipPosition + AIShieldProperties.MaxSphereOffset * Vector3.right, AIShieldProperties.MaxSphereRadius, Convert.ToInt32(this.currentShieldProperties.layerMask)) };

        // Starts empty so the selection methods find nothing when no sphere scores above zero.
        Collider[] bestOverlapSphere = new Collider[0];

        float bestOverlapSphereWeight = 0.0f;
        float bestOverlapSphereOverriddenWeight = 0.0f;

        bool overriden = false;

        for(int i = 0; i < overlapSpheres.Length; i++) {
            float overlapSphereWeight = 0.0f;
            float highestOverlapSphereOverride = 0.0f;
            // Starting at Int32.MinValue means any override priority replaces it. A higher
            // priority restarts the sum, but a lower priority seen afterwards still adds: priority
            // 2 with weight 1 followed by priority 1 with weight 3 sums to 4.
            int priorityOfHighestOverride = Int32.MinValue;

            Collider[] overlapSphere = overlapSpheres[i];
            for(int j = 0; j < overlapSphere.Length; j++) {
                ShieldAIOverride overrideComponent = overlapSphere[j].GetComponent<ShieldAIOverride>();
                if(overrideComponent != null && overrideComponent.priority > -1) {
                    if(overrideComponent.priority > priorityOfHighestOverride) {
                        priorityOfHighestOverride = overrideComponent.priority;
                        highestOverlapSphereOverride = 0.0f;
                    }
                    highestOverlapSphereOverride += overrideComponent.Weight();
                } else {
                    overlapSphereWeight += this.calculateShieldWeight(overlapSphere[j]);
                }
            }

            // Example: a sphere with override sum 3 is chosen over an earlier sphere with normal
            // weight 50, and later spheres without overrides can no longer replace it.
            if(priorityOfHighestOverride >= MinimumDefaultOverridePriority && highestOverlapSphereOverride > 0.0f) {
                if(highestOverlapSphereOverride > bestOverlapSphereOverriddenWeight) {
                    bestOverlapSphere = overlapSphere;
                    bestOverlapSphereOverriddenWeight = highestOverlapSphereOverride;
                    overriden = true;
                }
            } else {
                if(overriden == false) {
                    if(overlapSphereWeight > bestOverlapSphereWeight) {
                        bestOverlapSphere = overlapSphere;
                        bestOverlapSphereWeight = overlapSphereWeight;
                    }
                }
            }
        }

        // An overridden sphere yields its heaviest override; otherwise the normal filters and
        // ranking apply.
        if(overriden) {
            returnCollider = this.selectShieldAIOverrideTarget(bestOverlapSphere);
        } else {
            returnCollider = this.selectNormalShieldTarget(bestOverlapSphere);
        }

        // When neither selection yields an enabled collider, the fallback either aims the shield
        // along the flight path or picks the heaviest enemy.
        if(returnCollider == null || !returnCollider.enabled) {
            returnCollider = this.selectFallbackShieldTarget(bestOverlapSphere);
        }
        

        return returnCollider;
    }

    /// <summary>
    /// Keeps only threats: bullets of enemy or chaotic-neutral origin on a collision course, and
    /// asteroids or enemies on a collision course. Any other tag is skipped. Survivors are ranked
    /// by squared distance to their transform position or by shield weight, ties going to the later
    /// collider under weight ranking.
    /// </summary>
    private Collider selectNormalShieldTarget(Collider[] bestColliderSet) {
        float closestSquareDistance = float.PositiveInfinity;
        float heaviestWeight = 0.0f;

        Vector3 shipPosition = this.shipTransform.position;

        Collider returnCollider = null;

        for(int i = 0; i < bestColliderSet.Length; i++) {
            Collider collider = bestColliderSet[i];
            if(!(ignoreShieldTargetCollider(collider))) {
                if(collider.CompareTag("Bullet")) {
                    BulletController bulletController = collider.GetComponent<BulletController>();
                    if(bulletController.origin != BulletController.BulletOrigin.Enemy && bulletController.origin != BulletController.BulletOrigin.ChaoticNeutral) {
                        continue;
                    }
                    if(!(this.bulletCouldCollideWithShip(collider, bulletController))) {
                        continue;
                    }
                } else if(collider.CompareTag("Asteroid")) {
                    // Asteroids are read through attachedRigidbody without a null check, so they
                    // are expected to carry one.
                    if(!(this.targetCouldCollideWithShip(collider, collider.attachedRigidbody.velocity))) {
                        continue;
                    }
                } else if(collider.CompareTag("Enemy")) {
                    // An enemy without a rigidbody is tested as if it were stationary relative to
                    // the world.
                    if(!(this.targetCouldCollideWithShip(collider, collider.attachedRigidbody != null ? collider.attachedRigidbody.velocity : Vector3.zero))) {
                        continue;
                    }
                } else {
                    continue;
                }

                Transform transform = collider.transform;
                if(this.currentShieldProperties.searchAlgorithm == SearchAlgorithm.DistanceBased) {
                    float distance = (shipPosition - transform.position).sqrMagnitude;
                    if(distance < closestSquareDistance) {
                        returnCollider = collider;
                        closestSquareDistance = distance;
                    }
                } else if(this.currentShieldProperties.searchAlgorithm == SearchAlgorithm.WeightBased) {
                    float weight = this.calculateShieldWeight(collider);
                    if(weight >= heaviestWeight) {
                        returnCollider = collider;
                        heaviestWeight = weight;
                    }
                }
            }
        }
        
        return returnCollider;
    }

    /// <summary>
    /// When the ship is faster than the threshold and the engine is firing, the shield is turned
    /// toward the flight direction and null is returned. Otherwise the heaviest non-ignored enemy
    /// in the chosen sphere is returned, and the direction is zeroed if there is none.
    /// </summary>
    private Collider selectFallbackShieldTarget(Collider[] bestOverlapSphere) {
        Collider returnCollider;

        // Yaw back the Ship
        Vector3 shipForwardVector = this.shipRigidbody.velocity;
        // Example: with threshold 8.7 and extraPowerFactor 1, the squared speed must exceed 75.69.
        float shipXYSquareMagnitude = shipForwardVector.sqrMagnitude;
        shipForwardVector = shipForwardVector.normalized;
        // x is negated, as before every directionVector write in this class, while the current
        // angle below is turned into the vector (sin, cos).
        shipForwardVector.x *= -1;
        float currentShieldAngle = Mathf.Deg2Rad * this.currentControlStation.rotatorControls.currentAngle;
        Vector3 currentShieldDirectionVector = new Vector3(Mathf.Sin(currentShieldAngle), Mathf.Cos(currentShieldAngle), 0f);
        EngineModuleController engineModuleController = this.engineModuleHandler.currentModuleController as EngineModuleController;
        float adjustedShipSpeedThreshold = PlayerAI.ShipSpeedThreshold * engineModuleController.extraPowerFactor;
        if(shipXYSquareMagnitude > adjustedShipSpeedThreshold * adjustedShipSpeedThreshold && engineModuleController.isFiring == true) {
            // A dot of 0.98 is about 11.5 degrees; inside it the direction is zeroed instead of
            // turning further.
            if(Vector3.Dot(currentShieldDirectionVector, shipForwardVector) < 0.98f) {
                this.currentControlStation.directionVector = shipForwardVector;
            } else {
                this.currentControlStation.directionVector = Vector3.zero;
            }
            returnCollider = null;
        } else {

            float largestWeight = 0.0f;

            returnCollider = null;
            for(int i = 0; i < bestOverlapSphere.Length; i++) {
                Collider collider = bestOverlapSphere[i];
                if(!(this.ignoreShieldTargetCollider(collider))) {
                    if(collider.CompareTag("Enemy")) {
                        float weight = this.calculateShieldWeight(collider);
                        // At or above the best weight wins, so an enemy of weight zero is still
                        // chosen over none.
                        if(weight >= largestWeight) {
                            returnCollider = collider;
                            largestWeight = weight;
                        }
                    }
                }
            }
            if(returnCollider == null || !returnCollider.enabled) {
                this.currentControlStation.directionVector = Vector3.zero;
            }
        }

        return returnCollider;
    }

    /// <summary>
    /// Returns null while the weapon is not Ready, which keeps the AI in Search and re-enables
    /// smart fire. When Ready, smart fire returns the first non-ignored collider in a sphere ahead
    /// of the weapon's aim; otherwise it returns the ship's own hit-sphere collider, which lets
    /// activateYamato fire straight away.
    /// </summary>
    private Collider acquireYamatoTargetCollider() {
        Collider returnCollider = null;

        YamatoModuleController yamatoModuleController = this.currentStationModuleHandler.currentModuleController as YamatoModuleController;
        if(yamatoModuleController.currentState != YamatoState.Ready) {
            this.yamatoCanSmartFire = true;
            return returnCollider;
        }

        if(this.currentYamatoProperties.smartFire == true && this.yamatoCanSmartFire == true) {
            // The weapon's z angle plus the offset, wrapped with CyclicClamp and turned into the
            // direction (-sin, cos), places the sphere along the aim.
            float angle = MathUtilities.CyclicClamp(yamatoModuleController.gameObject.transform.eulerAngles.z + PlayerAI.YamatoSmartFireAimOffset, 360.0f) * Mathf.Deg2Rad;
            Vector3 shipToWeaponVector = new Vector3(-Mathf.Sin(angle), Mathf.Cos(angle), 0.0f);

            Collider[] overlapSphere = Physics.OverlapSphere(this.shipTransform.position + shipToWeaponVector * AIYamatoProperties.OverlapSphereDistanceFromShip, AIYamatoProperties.OverlapSphereRadius, Convert.ToInt32(this.currentYamatoProperties.layerMask));

            // The first collider in the query's order that is not ignored is taken, with no
            // ranking.
            for(int i = 0; i < overlapSphere.Length; i++) {
                Collider collider = overlapSphere[i];
                // Skip "Ignorable" objects
                if(this.ignoreYamatoTargetCollider(collider)) {
                    continue;
                }
                returnCollider = collider;
                break;
            }
        } else {
            returnCollider = this.shipController.shipHitSphere.GetComponent<Collider>();
        }

        return returnCollider;
    }

    /// <summary>
    /// Operates the station on the target, then starts the timer with that station's aiTimerLength
    /// if it is not running. The check also runs after an activation that has just reset and
    /// stopped the timer, so a new timer starts on that same frame.
    /// </summary>
    private void activateStation(Collider collider) {
        if(this.currentControlStation.controlID == ControlID.Turret) {
            this.activateTurret(collider);
            if(this.aiTimer.Running == false) {
                this.aiTimer.TimerDuration = this.currentTurretProperties.aiTimerLength;
                this.aiTimer.Start(this.gameObject, new Action(this.ResetTargetCollider));
            }
        } else if(this.currentControlStation.controlID == ControlID.Shield) {
            this.activateShield(collider);
            if(this.aiTimer.Running == false) {
                this.aiTimer.TimerDuration = this.currentShieldProperties.aiTimerLength;
                this.aiTimer.Start(this.gameObject, new Action(this.ResetTargetCollider));
            }
        } else if(this.currentControlStation.controlID == ControlID.Yamato) {
            this.activateYamato(collider);
            if(this.aiTimer.Running == false) {
                this.aiTimer.TimerDuration = this.currentYamatoProperties.aiTimerLength;
                this.aiTimer.Start(this.gameObject, new Action(this.ResetTargetCollider));
            }
        }
    }

    /// <summary>
    /// An invalid target sets the reset aim and drops the target. Otherwise it computes an aim
    /// direction from a pivot one ship radius from the centre, rotated with the turret's controlled
    /// object, adds a sweeping offset and optional lead, and then decides whether to fire.
    /// </summary>
    private void activateTurret(Collider collider) {
        if(this.isTurretTargetColliderInvalidated(collider)) {
            this.currentControlStation.directionVector = this.resetTurretAimVector();
            this.ResetTargetCollider();
        } else {
            // The offset swings sinusoidally between plus and minus targetOffsetAngle degrees at
            // targetOffsetSpeed.
            float targetOffsetAngle = this.currentTurretProperties.targetOffsetAngle * Mathf.Sin(Time.time * this.currentTurretProperties.targetOffsetSpeed);

            Vector3 shipRotation = this.currentControlStation.controlsFor.transform.rotation.eulerAngles;
            Vector3 shipPosition = this.shipTransform.position;
            Vector3 rotationPivot = MathUtilities.RotatePointAroundPivot(shipPosition + Vector3.up * this.shipController.radius, shipPosition, shipRotation);

            Vector3 targetVector = Vector3.zero;

            if(this.currentTurretProperties.trackTargetVelocity == true) {
                Vector3 target = Vector3.zero;
                TurretAIOverride overrideComponent = collider.GetComponent<TurretAIOverride>();
                // An override component supplies its own aim point and skips the lead estimate.
                if(overrideComponent != null) {
                    target = overrideComponent.AIDirection();
                } else {
                    Vector3 currentV = (collider.attachedRigidbody != null ? collider.attachedRigidbody.velocity - this.shipRigidbody.velocity : -this.shipRigidbody.velocity);
                    // Change in relative velocity per smoothed frame time estimates acceleration;
                    // on the first frame after a reset the stored velocity is zero, so the whole
                    // relative velocity counts as change.
                    Vector3 deltaV = -(this.currentTargetLastVelocity - currentV) / Time.smoothDeltaTime;
                    this.currentTargetLastVelocity = currentV;

                    // Only the part of the acceleration across the line of sight shifts the aim
                    // point.
                    Vector3 perpendicularVector = MathUtilities.PerpendicularVectorXY(this.shipTransform.position - collider.bounds.center);
                    Vector3 targetAccelVector = Vector3.Project(deltaV, perpendicularVector);
                    target = collider.bounds.center + targetAccelVector;
                }

                // The aim point is rotated about the pivot on z by the sweep offset, then made
                // relative to the pivot.
                targetVector = MathUtilities.RotatePointAroundPivot(target, rotationPivot, new Vector3(0, 0, targetOffsetAngle)) - rotationPivot;
            } else {
                targetVector = MathUtilities.RotatePointAroundPivot(collider.bounds.center, rotationPivot, new Vector3(0, 0, targetOffsetAngle)) - rotationPivot;
            }
            targetVector = targetVector.normalized;
            targetVector.x *= -1;
            this.currentControlStation.directionVector = targetVector;

            float currentTurretAngle = Mathf.Deg2Rad * this.currentControlStation.rotatorControls.currentAngle;
            Vector3 currentTurretDirectionVector = new Vector3(Mathf.Sin(currentTurretAngle), Mathf.Cos(currentTurretAngle), 0f);
            currentTurretDirectionVector = currentTurretDirectionVector.normalized;

            float rightFOVAngle = Mathf.Deg2Rad * this.currentTurretProperties.fieldOfView;
            Vector3 rightFOVVector = new Vector3(Mathf.Sin(rightFOVAngle), Mathf.Cos(rightFOVAngle), 0f);
            rightFOVVector = rightFOVVector.normalized;
            // Dot of the target direction with the direction at fieldOfView degrees, used as the
            // lower end of the accuracy rescale.
            float dotHalfFOVVector = Vector3.Dot(rightFOVVector, targetVector);

            //Calculate accuracy
            float dotAccuracy = Vector3.Dot(currentTurretDirectionVector, targetVector);
            // Dot of the turret's current heading with the target direction, rescaled against the
            // field-of-view bound.
            dotAccuracy = MathUtilities.RescaleToRange(dotHalfFOVVector, 1.0f, 0.0f, 1.0f, dotAccuracy, true);

            float distanceAccuracy = 1.0f;
            //Are we including distance in accuracy?
            if(this.currentTurretProperties.distanceAffectsAccuracy == true) {
                //Get distance
                float sqrDistance = (collider.transform.position - this.ship.transform.position).sqrMagnitude;

                //Skews so closer objects -> 1.0f, further objects ->  10.0f
                distanceAccuracy = MathUtilities.RescaleToRange((AITurretProperties.OverlapSphereRadius + shipController.radius) * (AITurretProperties.OverlapSphereRadius + shipController.radius), (shipController.radius * shipController.radius), 1.0f, 10.0f, sqrDistance, true);
                // Log10 maps the 1 to 10 range onto 0 to 1, for example 10 gives 1 and about 3.16
                // gives 0.5, so the required accuracy is scaled down by that factor.
                distanceAccuracy = Mathf.Log10(distanceAccuracy);
            }

            // Both fire inputs are set or cleared every frame, so firing stops as soon as the aim
            // falls short.
            if(dotAccuracy >= this.currentTurretProperties.accuracy * distanceAccuracy) {
                this.currentControlStation.inputFire = true;
                this.currentControlStation.inputFireDown = true;
            } else {
                this.currentControlStation.inputFire = false;
                this.currentControlStation.inputFireDown = false;
            }
        }
    }

    /// <summary>
    /// Drops the target if it is missing or disabled. Otherwise it takes a direction from an
    /// override, or checks range and bullet course and computes a lead point and a direct vector.
    /// The shield then turns only while its heading is outside the current tolerance of the target.
    /// </summary>
    private void activateShield(Collider collider) {
        if(collider == null || !collider.enabled) {
            this.currentControlStation.directionVector = Vector3.zero;
            this.ResetTargetCollider();
        } else {
            Vector3? perpendicularVectorToTarget = null;
            Vector3? normalVectorToTarget = null;
            Vector3 shipPosition = this.shipTransform.position;
            ShieldAIOverride overrideComponent = collider.GetComponent<ShieldAIOverride>();
            // Overrides give only a direct vector, so the shield aims straight along their
            // AIDirection.
            if(overrideComponent != null && overrideComponent.priority > -1) {
                Vector3 overrideDirection = overrideComponent.AIDirection();
                normalVectorToTarget = overrideDirection;
            } else {
                BulletController bulletController = collider.GetComponent<BulletController>();
                // Reset when the target is beyond the shield overlap radius or is a bullet no
                // longer on course; both vectors stay null, so the aiming block is skipped.
                if((collider.bounds.center - shipPosition).sqrMagnitude > AIShieldProperties.OverlapSphereRadius * AIShieldProperties.OverlapSphereRadius || (bulletController != null && !(this.bulletCouldCollideWithShip(collider, bulletController)))) {
                    this.currentControlStation.directionVector = Vector3.zero;
                    this.ResetTargetCollider();
                } else {
                    Vector3 targetPosition = collider.bounds.center;
                    Vector3 shipVelocity = this.shipRigidbody.velocity;
                    Vector3 targetVelocity = (collider.attachedRigidbody != null ? collider.attachedRigidbody.velocity - shipVelocity : -shipVelocity);
                    this.currentTargetLastVelocity = targetVelocity;

                    // Relative velocity projected across the line of sight is added to the target
                    // centre to lead the block.
                    Vector3 perpendicularVector = MathUtilities.PerpendicularVectorXY(this.shipTransform.position - targetPosition);
                    Vector3 targetAccelVector = Vector3.Project(targetVelocity, perpendicularVector);
                    perpendicularVectorToTarget = (collider.bounds.center + targetAccelVector - shipPosition);
                    normalVectorToTarget = (collider.bounds.center - shipPosition);
                }
            }

            if(normalVectorToTarget != null) {
                Vector3 normalTargetVector = normalVectorToTarget.Value;
                normalTargetVector.x *= -1;
                normalVectorToTarget = normalTargetVector;

                float currentShieldAngle = Mathf.Deg2Rad * this.currentControlStation.rotatorControls.currentAngle;
                Vector3 currentShieldDirectionVector = new Vector3(Mathf.Sin(currentShieldAngle), Mathf.Cos(currentShieldAngle), 0f);
                // The test uses the direct vector, not the lead point, so a shield already facing
                // the target holds still with a zero direction.
                if(Vector3.Dot(currentShieldDirectionVector, normalVectorToTarget.Value.normalized) > this.shieldAngleTolerance) {
                    this.currentControlStation.directionVector = Vector3.zero;
                    return;
                }
                // After the first turn the tolerance switches to the shared reset value, which
                // governs when the shield next holds still.
                this.shieldAngleTolerance = AIShieldProperties.shieldAngleToleranceReset;

                if(perpendicularVectorToTarget != null) {
                    Vector3 perpendicularTargetVector = perpendicularVectorToTarget.Value;
                    perpendicularTargetVector.x *= -1;
                    perpendicularVectorToTarget = perpendicularTargetVector;
                    this.currentControlStation.directionVector = perpendicularVectorToTarget.Value;
                } else {
                    this.currentControlStation.directionVector = normalVectorToTarget.Value;
                }
            }
        }       
    }

    private void activateYamato(Collider collider) {
        if(collider == null || !collider.enabled) {
            this.ResetTargetCollider();
        } else {
            // Only inputFire is set; ResetTargetCollider clears it when the timer expires or the
            // target goes invalid.
            this.currentControlStation.inputFire = true;
        }
    }

    /// <summary>
    /// Adds the shield weight of every non-ignored collider within the shield overlap radius of the
    /// ship, using the turret settings' layer mask.
    /// </summary>
    private void calculateThreat() {
        Vector3 shipPosition = this.shipTransform.position;
        Collider[] overlapSphere = Physics.OverlapSphere(shipPosition, AIShieldProperties.OverlapSphereRadius, Convert.ToInt32(this.currentTurretProperties.layerMask));
        for(int i = 0; i < overlapSphere.Length; i++) {
            Collider collider = overlapSphere[i];
            if(!(this.ignoreShieldTargetCollider(collider))) {
                this.threatLevel += this.calculateShieldWeight(collider);
            }
        }
    }

    /// <summary>
    /// Friends return their base weight regardless of distance. Ignored colliders, bullets off
    /// course, invincible enemies, asteroids off course and untagged colliders give zero. Other
    /// targets are scaled by a distance factor that rescales the squared distance between the
    /// squared search reach and the squared ship radius onto 0 to 1.
    /// </summary>
    private float calculateTurretWeight(Collider collider) {
        float totalWeight = 0.0f;

        Transform transform = collider.transform;
        float distance = (transform.position - this.ship.transform.position).sqrMagnitude;
        float distanceFactor = MathUtilities.RescaleToRange((AITurretProperties.OverlapSphereRadius + this.shipController.radius) * (AITurretProperties.OverlapSphereRadius + this.shipController.radius), this.shipController.radius * this.shipController.radius, 0.0f, 1.0f, distance, true);
        
        if(collider.CompareTag("Friend")) {
            return this.currentTurretProperties.weight.friendBaseWeight;
        } else if(this.ignoreTurretTargetCollider(collider)) {
            return 0.0f;
        } else if(collider.CompareTag("Bullet")) {
            BulletController bullet = collider.GetComponent<BulletController>();
            if(!(this.bulletCouldCollideWithShip(collider, bullet))) {
                return 0.0f;
            } else {
                // Example: base 10, damage 5 times modifier 2, and speed 20 times modifier 0.5
                // give 30, which a distance factor of 0.5 turns into 15.
                totalWeight = (this.currentTurretProperties.weight.bulletBaseWeight + (bullet.damage * this.currentTurretProperties.weight.bulletDamageModifier + bullet.speed * this.currentTurretProperties.weight.bulletSpeedModifier)) * distanceFactor;
            }
        } else if(collider.CompareTag("Enemy")) {
            HealthAndDamageNew enemyHealthComponent = collider.GetAttachedHealthAndDamage();
            if(enemyHealthComponent.isInvincible) {
                return 0.0f;
            } else if(enemyHealthComponent.initialHealth == float.PositiveInfinity) {
                totalWeight = this.currentTurretProperties.weight.enemyBaseWeight * distanceFactor;
            } else {
                totalWeight = (this.currentTurretProperties.weight.enemyBaseWeight + enemyHealthComponent.initialHealth) * distanceFactor;
            }
        } else if(collider.CompareTag("Asteroid")) {                                                           //Weight based on physics
            if(!(targetCouldCollideWithShip(collider, collider.attachedRigidbody.velocity))) {
                return 0.0f;
            } else {
                totalWeight = this.currentTurretProperties.weight.caldaLixWeight * distanceFactor;
            }
        }

        return totalWeight;
    }

    /// <summary>
    /// Same scheme as calculateTurretWeight, with the shield settings, the shield overlap radius as
    /// the far distance, and no invincibility check for enemies.
    /// </summary>
    private float calculateShieldWeight(Collider collider) {
        float totalWeight = 0.0f;

        Transform transform = collider.transform;
        float distance = (transform.position - this.ship.transform.position).sqrMagnitude;
        float distanceFactor = MathUtilities.RescaleToRange(AIShieldProperties.OverlapSphereRadius * AIShieldProperties.OverlapSphereRadius, (this.shipController.radius * this.shipController.radius), 0.0f, 1.0f, distance, true);

        if(collider.CompareTag("Friend")) {
            return this.currentShieldProperties.weight.friendBaseWeight;
        } else if(ignoreShieldTargetCollider(collider)) {
            return 0.0f;
        } else if(collider.CompareTag("Bullet")) {
            BulletController bullet = collider.GetComponent<BulletController>();
            if(!(bulletCouldCollideWithShip(collider, bullet))) {
                return 0.0f;
            } else {
                totalWeight = (this.currentShieldProperties.weight.bulletBaseWeight + (bullet.damage * this.currentShieldProperties.weight.bulletDamageModifier + bullet.speed * this.currentShieldProperties.weight.bulletSpeedModifier)) * distanceFactor;
            }
        } else if(collider.CompareTag("Enemy")) {
            HealthAndDamageNew attachedHealthScript = collider.GetAttachedHealthAndDamage();        
            if(attachedHealthScript.initialHealth == float.PositiveInfinity) {                          //Objects that we cannot destroy shouldn't be weighed so heavily
                totalWeight = this.currentShieldProperties.weight.enemyBaseWeight * distanceFactor;
            } else {
                totalWeight = (this.currentShieldProperties.weight.enemyBaseWeight + attachedHealthScript.initialHealth) * distanceFactor;
            }
        } else if(collider.CompareTag("Asteroid")) {
            if(!(targetCouldCollideWithShip(collider, collider.attachedRigidbody.velocity))) {
                return 0.0f;
            } else {
                totalWeight = this.currentShieldProperties.weight.caldaLixWeight * distanceFactor;
            }
        }

        return totalWeight;
    }

    //Some Helper functions
    private bool ignoreTurretTargetCollider(Collider collider) {
        //Is the object ignoreable
        AIIgnore aiIgnoreComponent = collider.GetComponent<AIIgnore>();
        // A turret ignores a collider flagged turretShouldIgnore, a non-solid bullet, or anything
        // the full invalidation test rejects, including its line-of-sight raycast.
        if(aiIgnoreComponent != null && aiIgnoreComponent.turretShouldIgnore == true) {
            return true;
        }

        if(collider.CompareTag("Bullet")) {
            //Is the bullet only a visual effect
            if(collider.GetComponent<BulletController>().solid == false) {
                return true;
            }
        }

        //Else if this collider object is invalidated
        if(this.isTurretTargetColliderInvalidated(collider)) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only the AIIgnore shield flag counts here; range and course are checked by the callers.
    /// </summary>
    private bool ignoreShieldTargetCollider(Collider collider) {
        AIIgnore aiIgnoreComponent = collider.GetComponent<AIIgnore>();
        if(aiIgnoreComponent != null && aiIgnoreComponent.shieldShouldIgnore == true) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Ignores colliders flagged for the Yamato and non-solid bullets, with no range or visibility
    /// test.
    /// </summary>
    private bool ignoreYamatoTargetCollider(Collider collider) {
        //Is the object ignoreable
        AIIgnore aiIgnoreComponent = collider.GetComponent<AIIgnore>();
        if(aiIgnoreComponent != null && aiIgnoreComponent.yamatoShouldIgnore == true) {
            return true;
        }

        if(collider.CompareTag("Bullet")) {
            //Is the bullet only a visual effect
            if(collider.GetComponent<BulletController>().solid == false) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Invincibility is read from a health component on the collider's own object, and asteroids
    /// are low priority by tag.
    /// </summary>
    private bool isTurretTargetColliderLowPriority(Collider collider) {
        HealthAndDamageNew healthAndDamageComponent = collider.GetComponent<HealthAndDamageNew>();
        if((healthAndDamageComponent != null && healthAndDamageComponent.isInvincible) || collider.CompareTag("Asteroid")) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A target is invalid if it is missing or disabled, outside the turret sphere, reported not
    /// visible, outside half the field of view, or blocked. Blocking means a Terrain hit, or an
    /// enemy-ship collider flagged to ignore and block turret raycasts, unless the target's
    /// override ignores line of sight.
    /// </summary>
    private bool isTurretTargetColliderInvalidated(Collider collider) {
        // Invalid if either of these conditions are met
        if(collider == null || !collider.enabled) {
            // Collider is null
            // Collider has been disabled
            return true;
        }

        Vector3 shipToStationVector = Vector3.Normalize(this.shipTransform.rotation * (this.currentControlStation.transform.position - this.shipController.shipInterior.transform.position));
        Vector3 sphereOffset = this.shipTransform.position + shipToStationVector * AITurretProperties.OverlapSphereOffset;

        // If the object is too far away or has disabled itself from any sort of targeted acquisition
        if((collider.bounds.center - sphereOffset).sqrMagnitude > AITurretProperties.OverlapSphereRadius * AITurretProperties.OverlapSphereRadius ||
           ((collider.GetComponent<ScreenVisibility>() != null) &&
           (collider.GetComponent<ScreenVisibility>().visible == false))) {
            return true;
        }

        // The angle is measured from a point one ship radius out toward the station side. Example:
        // a fieldOfView of 90 accepts targets within 45 degrees of the outward direction.
        Vector3 offVector = (shipToStationVector * this.shipController.radius) + this.shipTransform.position;
        Vector3 targetVector = collider.bounds.center - offVector;

        float angle = Vector3.Angle(offVector - this.shipTransform.position, targetVector);
        float halfRadius = this.currentTurretProperties.fieldOfView * 0.5f;
        if(angle > halfRadius) {
            return true;
        }

        TurretAIOverride overrideComponent = collider.GetComponent<TurretAIOverride>();
        if(overrideComponent != null && overrideComponent.ignoreLineOfSight == true) {
            return false;
        }

        // Bits for the Terrain and EnemyShip layers, combined so one RaycastAll checks both.
        int layerMask = 1 << LayerMask.NameToLayer("Terrain") | 1 << LayerMask.NameToLayer("EnemyShip");

        // The ray runs from the target back to that outward point, covering exactly the gap
        // between them.
        RaycastHit[] raycastHit = Physics.RaycastAll(collider.bounds.center, -targetVector, targetVector.magnitude, layerMask);
        for(int i = 0; i < raycastHit.Length; i++) {
            RaycastHit hitInfo = raycastHit[i];
            Collider hitCollider = hitInfo.collider;
            if(hitCollider.gameObject.layer == LayerMask.NameToLayer("Terrain")) {
                return true;
            }
            AIIgnore aiIgore = hitCollider.GetComponent<AIIgnore>();
            if(aiIgore != null && aiIgore.turretShouldIgnore == true && aiIgore.blockTurretRaycast == true) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only null or disabled colliders count as invalid for the shield.
    /// </summary>
    private bool isShieldTargetColliderInvalidated(Collider collider) {
        if(collider == null || !collider.enabled) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the outward station direction with x negated when resetAimVector is set, and a zero
    /// vector otherwise.
    /// </summary>
    private Vector3 resetTurretAimVector() {
        Vector3 targetVector = Vector3.zero;

        if(this.currentTurretProperties.resetAimVector == true) {
            Vector3 shipToStationVector = Vector3.Normalize(this.shipTransform.rotation * (this.currentControlStation.transform.position - this.shipController.shipInterior.transform.position));
            targetVector = shipToStationVector;
            targetVector.x *= -1;
        }

        return targetVector;
    }

    private bool bulletCouldCollideWithShip(Collider bulletCollider, BulletController bulletController) {
        Vector3 bulletPosition = bulletCollider.bounds.center;
        float bulletMaxExtent = Mathf.Max(bulletCollider.bounds.size.x, bulletCollider.bounds.size.y);
        // Homing bullets that turn fast enough count as able to hit regardless of their current
        // heading.
        if(bulletController.movementType == BulletController.MovementType.Homing && bulletController.homingMaxRotation > PlayerAI.HomingMissleThreashold) {
            return true;
        }
        // A ray from the bullet centre along its velocity relative to the ship is tested against a
        // sphere of ship radius plus the bullet's larger XY size; a ship radius of 2 and a 0.5 by
        // 0.3 bullet give 2.5.
        return MathUtilities.RaySphereCollision(bulletPosition, bulletController.approximateVelocity - this.shipRigidbody.velocity, this.shipTransform.position, (this.shipController.radius + bulletMaxExtent), true);
    }

    private bool targetCouldCollideWithShip(Collider targetCollider, Vector3 velocity) {
        Vector3 colliderPosition = targetCollider.GetComponent<Transform>().position;
        float colliderMaxExtent = Mathf.Max(targetCollider.bounds.size.x, targetCollider.bounds.size.y);

        // Same test as for bullets, but from the transform position and with the velocity the
        // caller passes in.
        return MathUtilities.RaySphereCollision(colliderPosition, velocity - this.shipRigidbody.velocity, this.shipTransform.position, this.shipController.radius + colliderMaxExtent, true);
    }

    /// <summary>
    /// Returns the override with the highest Weight among colliders that pass the invalidation
    /// test. Starting at negative infinity lets any weight win, a tie keeps the earlier collider,
    /// and null means none is valid.
    /// </summary>
    private Collider selectTurretAIOverrideTarget(Collider[] colliderSet) {
        float heaviestOverrideWeight = float.NegativeInfinity;
        Collider heaviestOverrideCollider = null;
        foreach(Collider collider in colliderSet) {
            TurretAIOverride overrideComponent = collider.GetComponent<TurretAIOverride>();
            if(overrideComponent != null) {
                if(this.isTurretTargetColliderInvalidated(collider)) {
                    continue;
                }
                float weight = overrideComponent.Weight();
                if(weight > heaviestOverrideWeight) {
                    heaviestOverrideWeight = weight;
                    heaviestOverrideCollider = collider;
                }
            }
        }
        return heaviestOverrideCollider;
    }

    /// <summary>
    /// Same selection for shields, but with no validity or priority filter, so any collider with a
    /// ShieldAIOverride in the set is eligible.
    /// </summary>
    private Collider selectShieldAIOverrideTarget(Collider[] colliderSet) {
        float heaviestOverrideWeight = float.NegativeInfinity;
        Collider heaviestOverrideCollider = null;
        foreach(Collider collider in colliderSet) {
            ShieldAIOverride overrideComponent = collider.GetComponent<ShieldAIOverride>();
            if(overrideComponent != null) {
                float weight = overrideComponent.Weight();
                if(weight > heaviestOverrideWeight) {
                    heaviestOverrideWeight = weight;
                    heaviestOverrideCollider = collider;
                }
            }
        }
        return heaviestOverrideCollider;
    }
}
