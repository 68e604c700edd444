using UnityEngine;

/// <summary>
/// Makes turrets stop ignoring the ship only after it has thrusted toward the black hole for a
/// sustained time. Otherwise it forces turretShouldIgnore back to true.
/// </summary>
public class BlackHoleAIIgnoreToggle : MonoBehaviour
{
    public AIIgnore aiIgnoreToToggle;
    private float activationTimer;

    private const float EngineDotProductTolerance = 0.7f;
    private const float MinimumDelayBeforeActivating = 1.2f;

    private Transform selfTransform;
    private BlackHoleController blackHoleController;

    private GameObject ship;
    private Transform shipTransform;

    private Transform engineTransform;
    private StationModuleHandler stationModuleHandler;

    private void Awake()
    {
        this.selfTransform = GetComponent<Transform>();
        this.blackHoleController = GetComponent<BlackHoleController>();
    }

    // Use this for initialization
    private void	Start ()
    {
        this.ship = GameObject.FindWithTag("Ship");

        if (GameObjectUtilities.NotNullAndActive(this.ship))
        {
            this.shipTransform = this.ship.GetComponent<Transform>();
            ShipController shipController = this.ship.GetComponent<ShipController>();

            // This assumes the ship has at least one Engine control station; index 0 throws on an
            // empty list.
            GameObject engineStation = shipController.GetControlStations(ControlID.Engine)[0].GetComponent<ControlStation>().controlsFor;

            this.engineTransform = engineStation.GetComponent<Transform>();
            this.stationModuleHandler = engineStation.GetComponent<StationModuleHandler>();
        }
    }
	
    // Update is called once per frame
    private void Update ()
    {
        if (GameObjectUtilities.NotNullAndActive(this.ship)//Ship not null
            && this.blackHoleController.currentState == BlackHoleController.State.Enabled//Gravity is enabled
            && this.blackHoleController.orbit.gravityEnabled)
        {
            Vector3 vectorToBlackHoleFromShip = (this.selfTransform.position - this.shipTransform.position).normalized;
            // Both vectors are unit length, so 0.7 means the angle is within about 45.6 degrees of
            // the engine's up axis.
            bool engineVectorAndBlackHoleVectorArePointingTheSameDirection = Vector3.Dot(vectorToBlackHoleFromShip, this.engineTransform.up) >= EngineDotProductTolerance;

            // Engine is firing
            bool engineIsFiring = ((EngineModuleController) this.stationModuleHandler.currentModuleController).isFiring;
                
            if (engineVectorAndBlackHoleVectorArePointingTheSameDirection //The Black Hole is the direction in which the engine is pointed.
                && engineIsFiring) //The ship's engines are active
            {
                // Accumulates only while both conditions hold every frame; any break resets it to
                // zero in the else branches.
                this.activationTimer += Time.deltaTime;

                // Example: at 60 fps, about 72 consecutive frames reach 1.2 seconds.
                if (this.activationTimer >= MinimumDelayBeforeActivating)//if AI has been ignored for more than MinimumDelayBeforeActivating
                {
                    this.aiIgnoreToToggle.turretShouldIgnore = false;
                }
            }
            else
            {
                //AI has not been ignored yet
                this.activationTimer = 0;

                //Include Turrets
                this.aiIgnoreToToggle.turretShouldIgnore = true;
            }
        }
        else
        {
            //AI has not been ignored yet
            this.activationTimer = 0;

            //Include Turrets
            this.aiIgnoreToToggle.turretShouldIgnore = true;
        }
    }
}
