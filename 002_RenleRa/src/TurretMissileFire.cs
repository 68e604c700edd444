/*
 * Runs a missile turret that controls one missile at a time: a fire input launches it from the
 * first fireOrder entry, and once commitTimer has run, a second input commits it, ending control
 * and starting fireTimer toward the next launch. A user steers the missile each physics step; a
 * CPU commits once its homing target differs from the initial one and lies nearly straight ahead.
 * The currentMissile property keeps cached components in MissileInfo, and event handlers restart
 * the cycle if the missile is destroyed, drop it when the ship is about to be destroyed, and
 * commit it when the player leaves.
 */
using UnityEngine;

public class TurretMissileFire : MonoBehaviour {
    
    [System.Serializable]
    public class FireOrderObject {
        public GameObject cannon;
        public Material readyMaterial;
        public Material deadMaterial;
        public Renderer cannonPlaneRenderer;
        public GameObject readyParticlesPrefab;
    }


    /// <summary>
    /// Only fireOrder[0] ever launches; every entry gets the ready look when fireTimer ends.
    /// </summary>
    public FireOrderObject[] fireOrder;
    public CoroutineTimer fireTimer;
    public CoroutineTimer commitTimer;
    
    
    // private

    private static readonly Rangef AICommitVectorSimilarityMinimumRange = new Rangef(0.99f, 1.0f);
    private static readonly float AIFireTimerMultiplier = 2.0f; // fire this more slowly than the player
    private static readonly float AICommitTimerMultiplier = 2.0f; // fire this more slowly than the player

    private bool canFire = true;
    private bool canCommit;
    private GameObject _currentMissile;

    private PlayerType playerType;
    private MissileInfo currentMissileInfo;
    private float initialFireTimerDuration;
    private float initialCommitTimerDuration;
    private TurretCannonInputModuleController inputController;
    private Rigidbody shipRigidbody;


    private void OnEnable() {
        EventManager.SharedInstance.AddListener<ShipWillDestroyEvent>(shipWillDestroyEventHandler);
        EventManager.SharedInstance.AddListener<PlayerEnteredStationEvent>(playerEnteredStationEventHandler);
        EventManager.SharedInstance.AddListener<PlayerExitedStationEvent>(playerExitedStationEventHandler);
    }


    private void OnDisable() {
        EventManager.SharedInstance.RemoveListener<ShipWillDestroyEvent>(shipWillDestroyEventHandler);
        EventManager.SharedInstance.RemoveListener<PlayerEnteredStationEvent>(playerEnteredStationEventHandler);
        EventManager.SharedInstance.RemoveListener<PlayerExitedStationEvent>(playerExitedStationEventHandler);
    }


    private void Awake() {
        // Stores the inspector durations so each restart scales the base: a base of 1.5 gives 3.0
        // for the CPU every time instead of doubling again on each cycle.
        initialFireTimerDuration = fireTimer.TimerDuration;
        initialCommitTimerDuration = commitTimer.TimerDuration;
    }


    private void Start() {
        inputController = GetComponent<TurretCannonInputModuleController>();
        shipRigidbody = GameObject.FindWithTag("Ship").GetComponent<Rigidbody>();
    }
	
    
	private void FixedUpdate () {
        // playerType is set only by the station-enter handler; until then it keeps its default
        // value.
        if (playerType == PlayerType.User) {
            // The same input never launches and commits on one step, and after a launch canCommit
            // stays false until commitTimer fires.
            if (inputController.inputFireDown) { // button down
                if (currentMissile == null && canFire) { // fire missile
                    fire();
                }
                else if (currentMissile != null && canCommit) { // commit to missile
                    commit();
                }
            }
        
            // steering
            if (currentMissile != null && inputController.inputMoveDirection != Vector3.zero) {
                Vector3 direction = inputController.inputMoveDirection.normalized;
                direction.x *= -1; // fix upward thruster trajectory with missiles
          
                // Called each physics step while there is move input, so maxRotation limits
                // turning per step.
                currentMissileInfo.missileController.Rotate(direction);
            }
        }
        else if (playerType == PlayerType.CPU) {
            if (currentMissile == null) { // fire at will
                if (inputController.inputFireDown && canFire) {
                    fire();
                }
            }
            else if (canCommit) { // run AI commit update until we find an enemy
                GameObject targetObj = currentMissileInfo.bulletController.homingTarget;
                // testing that it found an enemy:
                if (targetObj != null && targetObj != currentMissileInfo.initialTargetProvider.initialTarget) {
                  Vector3 targetPos = targetObj.GetComponent<Transform>().position;
                  // Commits only when the direction to the target is similar enough to the
                  // missile's up axis, using the per-missile threshold in MissileInfo.
                  if (currentMissileInfo.InCommitRange(targetPos)) {
                    commit();
                  }
                }
            }
        }
	}
    
    
    
    private void fire () {
        FireOrderObject currentFireDevice = fireOrder[0];
        currentFireDevice.cannonPlaneRenderer.material = currentFireDevice.deadMaterial;
        
        // The CPU launches at level 1 and the user at 0; assigning currentMissile builds
        // MissileInfo, which the next lines need.
        currentMissile = currentFireDevice.cannon.GetComponent<CannonController>().Fire(playerType == PlayerType.CPU ? 1 : 0);
        // Starting at the ship's velocity keeps the missile from falling behind a moving ship.
        currentMissile.GetComponent<Rigidbody>().velocity = shipRigidbody.velocity;

        // Subscribed per missile and removed on commit, destruction or ship loss, so one handler
        // is attached at a time.
        currentMissileInfo.bulletController.BulletWillBeDestroyedEvent += bulletWillBeDestroyedEventHandler;

        canCommit = false;
        canFire = false;
        startCommitTimer();
    }

    
	
	private void commit () {       
        // jump to human logic if deprived of control, because the missile will not procede to the target
        if (playerType == PlayerType.CPU) {
            // Removing the targeter and switching to straight movement leaves the commit boost to
            // carry the missile along its heading.
            Destroy(currentMissile.GetComponent<HomingBulletEnemyTargeter>());
            currentMissileInfo.bulletController.movementType = BulletController.MovementType.Straight;
        }

        currentMissileInfo.missileController.Commit();
        // Unsubscribing must come before clearing currentMissile, because the setter nulls
        // currentMissileInfo and this line would then throw.
        currentMissileInfo.bulletController.BulletWillBeDestroyedEvent -= bulletWillBeDestroyedEventHandler;

        currentMissile = null;

        canCommit = false;
        startFireTimer(); // start another cycle
    }
	
    
    
    private void startFireTimer () {
        // Stopped first so a restart always uses the fresh duration; the CPU waits twice as long.
        fireTimer.Stop();
        if (playerType == PlayerType.CPU) {
            fireTimer.TimerDuration = initialFireTimerDuration * AIFireTimerMultiplier; // fire this more slowly than the player
        }
        else {
            fireTimer.TimerDuration = initialFireTimerDuration;
        }
        fireTimer.Start(gameObject, fireTimerFired);
    }
    
    
    
    private void startCommitTimer () {
        commitTimer.Stop();
        if (playerType == PlayerType.CPU) {
            commitTimer.TimerDuration = initialCommitTimerDuration * AICommitTimerMultiplier; // fire this more slowly than the player
        }
        else {
            commitTimer.TimerDuration = initialCommitTimerDuration;
        }
        commitTimer.Start(gameObject, commitTimerFired);
    }
    
    
    
    private void fireTimerFired () {
        canFire = true;

        // Every fireOrder entry gets the ready material and particles where they are set, not only
        // the entry that fired.
        foreach(FireOrderObject currentFireDevice in fireOrder) {
            // ready window
            if (currentFireDevice.readyMaterial != null) {
                currentFireDevice.cannonPlaneRenderer.material = currentFireDevice.readyMaterial;
            }
              
            // ready particles
            if (currentFireDevice.readyParticlesPrefab != null) {
                Instantiate(currentFireDevice.readyParticlesPrefab, currentFireDevice.cannonPlaneRenderer.GetComponent<Transform>().position, Quaternion.identity);
            }
        }
    }
    
    
    
    private void commitTimerFired () {
        canCommit = true;
    }


    /// <summary>
    /// Restarts the cycle when the missile is destroyed before commit; commit unsubscribes first,
    /// so this never runs after it.
    /// </summary>
    private void bulletWillBeDestroyedEventHandler(GameObject bullet) {
        currentMissileInfo.bulletController.BulletWillBeDestroyedEvent -= bulletWillBeDestroyedEventHandler;
        startFireTimer(); // start another cycle
        currentMissile = null;
    }


    private void shipWillDestroyEventHandler(ShipWillDestroyEvent e) {
        // Drops the missile without starting fireTimer, so canFire stays false.
        if (currentMissile != null) {
            currentMissileInfo.bulletController.BulletWillBeDestroyedEvent -= bulletWillBeDestroyedEventHandler;
            currentMissile = null;
        }
    }


    // HACK: Player type is sometimes not set when entering, so figuring it out now.
    private void playerEnteredStationEventHandler(PlayerEnteredStationEvent e) {
        // make sure player entered our control station
        if (e.controlStation.GetComponent<ControlStation>().currentModule == gameObject) {
            playerType = e.player.GetComponent<PlayerController>().Type;
        }
    }


    // Make sure to commit before exiting because the input system assumes humans.
    private void playerExitedStationEventHandler(PlayerExitedStationEvent e) {
        if (e.controlStation.GetComponent<ControlStation>().currentModule == gameObject
            && currentMissile != null) {
            commit();
        }
    }


    private GameObject currentMissile {
        get {
            return _currentMissile;
        }
        set {
            // Any non-null assignment rebuilds MissileInfo and draws a new AI threshold; null
            // clears both.
            if (value != null) {
                _currentMissile = value;
                currentMissileInfo = new MissileInfo(_currentMissile);
            }
            else {
                _currentMissile = null;
                currentMissileInfo = null;
            }
        }
    }


    private class MissileInfo {
        public Transform transform;
        public TurretMissileController missileController;
        public BulletController bulletController;
        public InitialTargetProvider initialTargetProvider;
        public float aiCommitVectorSimilarityMinimum;

        public MissileInfo(GameObject missile) {
            transform = missile.GetComponent<Transform>();
            missileController = missile.GetComponent<TurretMissileController>();
            bulletController = missile.GetComponent<BulletController>();
            initialTargetProvider = missile.GetComponent<InitialTargetProvider>();
            // Drawn once per missile from AICommitVectorSimilarityMinimumRange, so each CPU
            // missile commits at a slightly different alignment.
            aiCommitVectorSimilarityMinimum = AICommitVectorSimilarityMinimumRange.RandomValue();
        }

        public bool InCommitRange(Vector3 targetPosition) {
            // Compares the vector from missile to target with the missile's up axis; the test is
            // strict, so a value equal to the threshold fails.
            if (MathUtilities.VectorSimilarity(targetPosition - transform.position, transform.up) > aiCommitVectorSimilarityMinimum) {
                return true;
            }
            return false;
        }
    }

}
