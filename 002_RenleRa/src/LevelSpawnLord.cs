/*
 * Spends a danger-point budget on enemy spawns around the ship, once per frame. Other components
 * add points through AccumulateDangerPoints. Update first merges every SpawnLordToggle on this
 * object into a spawning flag and an accumulation flag. Then, while the ship is active, the budget
 * is not negative and spawning is on, it picks a point just off screen, skips that point if it
 * overlaps terrain, and asks the SpawnChooser for a prefab and a cost. The cost is subtracted even
 * when this pushes the budget below zero, which pauses spawning until enough points come back.
 */
using static TerrainFinder;
using UnityEngine;

public class LevelSpawnLord : MonoBehaviour 
{
    //Variables
    private static readonly float SqrShipSpeedToTriggerSpawnInDirectionOfMotion = 90.0f;
    private static readonly Rangef SpawnDistanceRandomizationRange = new Rangef(-10.0f, 10.0f);
    private static readonly Rangef SpawnOffsetRandomizationRange = new Rangef(-2.5f, 2.5f);
    private static readonly float TerrainOverlapSphereRadius = 4.0f;

    private bool _spawningEnabled = true;
    private bool _pointsAccumulationEnabled = true;

    private bool spawningEnabled
    {
        get { return _spawningEnabled; }
    }

    private bool pointsAccumulationEnabled
    {
        get { return _pointsAccumulationEnabled; }
    }

    public bool debug;
    
    private GameObject guiTextContainer;
    private string lastSpawn;

    private float accumulatedDangerPoints;

    private SpawnLordToggle[] toggleScripts;

    private GameObject ship;
    private Transform shipTransform;
    private Rigidbody shipRigidbody;

    private SpawnChooser spawnChooser;

    //Functions
    private void Awake()
    {
        // The chooser and the toggles are read from this same GameObject in Awake; toggles added
        // later are not seen until RefreshToggleScripts is called.
        spawnChooser = GetComponent<SpawnChooser>();

        RefreshToggleScripts();
    }

	private void Start () 
    {
        ship = GameObject.FindWithTag("Ship");
        shipTransform = ship.transform;
        shipRigidbody = ship.GetComponent<Rigidbody>();
	}
	
	private void Update () 
    {
        updateToggleScripts();

        if(ship.activeSelf && accumulatedDangerPoints >= 0 && spawningEnabled)
        {
            bool inShipsPath = false;
            Vector3 spawnPosition;
            
            // Above the speed threshold, the spawn point lies ahead of the ship along its
            // velocity, one largest screen dimension away, with up to 10 units of jitter on each
            // axis, and it counts as in the ship's path. Otherwise the point lies at a random
            // angle on a ring of that radius, plus or minus 10.
            if (shipRigidbody.velocity.sqrMagnitude > SqrShipSpeedToTriggerSpawnInDirectionOfMotion)
            {                
                spawnPosition = shipTransform.position
                                + shipRigidbody.velocity.normalized * CameraUtilities.LargestOrthographicsScreenDimension()
                                + new Vector3(SpawnDistanceRandomizationRange.RandomValue(), SpawnDistanceRandomizationRange.RandomValue(), 0);
                inShipsPath = true;
            }
            else
            {
                spawnPosition = shipTransform.position + (Vector3)(MathUtilities.RandomOnUnitCircle()) * (CameraUtilities.LargestOrthographicsScreenDimension() + SpawnDistanceRandomizationRange.RandomValue());
            }

            // A point whose 4-unit sphere touches terrain is skipped for this frame with no points
            // spent, and a new point is tried next frame.
            if(!Physics.CheckSphere(spawnPosition, TerrainOverlapSphereRadius, LayerUtility.DefaultTerrainLayerMask))
            {
                int amountToSpawn;
                float dangerPointsUsed;
                
                var objectToSpawn = spawnChooser.PrefabToSpawn(spawnPosition, inShipsPath, out amountToSpawn, out dangerPointsUsed);
                
                // The points are charged once for the whole group, while each copy gets its own
                // offset of up to 2.5 units on x and y so the group does not stack on one spot.
                if (objectToSpawn != null)
                {
                    accumulatedDangerPoints -= dangerPointsUsed;

                    for (var i = 0; i < amountToSpawn; i++)
                    {
                        Instantiate(objectToSpawn, spawnPosition + new Vector3(SpawnOffsetRandomizationRange.RandomValue(), SpawnOffsetRandomizationRange.RandomValue(), 0), Quaternion.identity);                        
                    }

                    lastSpawn = objectToSpawn.name;
                }
                else if(dangerPointsUsed > 0)
                {
                    // A null prefab with a positive cost means an empty group; it is still
                    // charged, so the budget falls as if something had spawned.
                    accumulatedDangerPoints -= dangerPointsUsed;
                    lastSpawn = "Empty";
                }
            }
        }
        if(debug)
        {
            // The label is created the first time debug is on and destroyed when debug turns off,
            // so the flag can be switched either way at runtime.
            if (guiTextContainer == null)
            {
                guiTextContainer = new GameObject();
                guiTextContainer.transform.position = Vector3.right * 0.99f;                
                var textField = guiTextContainer.AddComponent<GUIText>();
                textField.alignment = TextAlignment.Right;
                textField.anchor = TextAnchor.LowerRight;
                textField.font = (Font)Resources.GetBuiltinResource(typeof(Font), "Arial.ttf");
            }

            string _debugText = "Points Accumulated: " + accumulatedDangerPoints.ToString("F3") + " // Spawn Active: " + spawningEnabled + " // Accumulation Active: " + pointsAccumulationEnabled + " // Last Spawn: " + lastSpawn;
            
            if (GetComponent<LevelSpawnRamp>() != null)
            {
                _debugText = _debugText + " // " + GetComponent<LevelSpawnRamp>().DEBUG_DebugText();
            }

            guiTextContainer.GetComponent<GUIText>().text = _debugText;
        }
        else
        {
            if(guiTextContainer != null)
            {
                Destroy(guiTextContainer);
                guiTextContainer = null;
            }
        }
	}

    /// <summary>
    /// Merges the toggles only in the Playing state; in other states the flags keep their last
    /// values. A toggle with a higher priority than any seen before overwrites both flags, and a
    /// toggle with an equal priority can only turn a flag off. For example, priorities 0 (off), 2
    /// (on), 2 (off) give off. With no toggles, or only negative priorities, both flags stay true.
    /// </summary>
    private void updateToggleScripts()
    {
        if(GameStateManager.SharedInstance.currentState == GameState.Playing)
        {
            int priority = 0;
            bool foundTrue = true;
            bool accumulationTrue = true;

            for (int i = 0; i < toggleScripts.Length; i++)
            {
                var toggleScript = toggleScripts[i];

                if(toggleScript.priority > priority)
                {
                    toggleScript.SpawnLordEnabled(out foundTrue, out accumulationTrue);
                    priority = toggleScript.priority;
                }
                else if(toggleScript.priority == priority)
                {
                    bool tempBool = true;
                    bool tempBool2 = true;
                    toggleScript.SpawnLordEnabled(out tempBool, out tempBool2);

                    if(tempBool == false)
                        foundTrue = tempBool;
                    if(tempBool2 == false)
                        accumulationTrue = tempBool2;
                }
            }

            setSpawningEnabled(foundTrue, accumulationTrue);
        }
    }

    private void setSpawningEnabled(bool enabled, bool pointsAccumulationEnabled)
    {
        _spawningEnabled = enabled;
        _pointsAccumulationEnabled = pointsAccumulationEnabled;
    }

    /// <summary>
    /// Points that arrive while accumulation is off are dropped, not saved for later.
    /// </summary>
    public void AccumulateDangerPoints(float numberOfPoints)
    {
        if (!pointsAccumulationEnabled)
            return;

        accumulatedDangerPoints += numberOfPoints;
    }

    public void RefreshToggleScripts()
    {
        toggleScripts = GetComponents<SpawnLordToggle>();
    }
}
