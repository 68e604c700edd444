/*
 * Spawns one wave of enemies near a warp exit the first time the ship's hit sphere enters a
 * trigger sphere around that exit. On a WarpExitCreatedEvent, the handler records the exit tile
 * and exit position and builds a trigger object whose CollisionForwarder calls back into this
 * component. The first matching entry spends a random danger-point budget on SpawnLord picks from
 * the exit tile's fauna group, skipping excluded prefabs. It then instantiates the picks between
 * the exit and the ship. The trigger object and this component are destroyed right after, so the
 * wave happens once.
 */
using UnityEngine;
using System.Collections.Generic;

public class WarpExitUnlockedEnemySpawn : MonoBehaviour, ITriggerHandler
{
    private static readonly string ExitSpawnTriggerName = "ExitSpawnTrigger";
    /// <summary>
    /// Distance from the exit center, along the direction from the exit to the ship, at which the
    /// spawn cluster is centered.
    /// </summary>
    private static readonly float SpawnDistanceFromWarpExitCenter = 35f;
    private static readonly float SpawnRandomizationRadius = 12f;

    /// <summary>
    /// A ship below this health fraction (20%) causes no spawn.
    /// </summary>
    private static readonly float HealthPercentageThreshold = 0.2f;

    private struct SpawnContainer
    {
        public GameObject prefab;
        public int numberToSpawn;

        public SpawnContainer(GameObject prefab, int numberToSpawn)
        {
            this.prefab = prefab;
            this.numberToSpawn = numberToSpawn;
        }
    }

    // Configuration.
    public Rangef numberOfDangerPointsToSpendRange;
    public GameObject[] excludedObjects;
    public float triggerColliderRadius = 100f;

    // Runtime vars.
    private bool triggered;
    private GameObject exitTile;
    private Vector3 warpExitPosition;
    /// <summary>
    /// Filled in Awake from excludedObjects. Exclusion matches object names only, so an excluded
    /// entry must have the same name as the prefab that gets chosen.
    /// </summary>
    private HashSet<string> excludedObjectNames;

    #region MonoBehaviour implementation

    void OnEnable()
    {
        EventManager.SharedInstance.AddListener<WarpExitCreatedEvent>(warpExitCreatedEventHandler);
    }

    void OnDisable()
    {
        EventManager.SharedInstance.RemoveListener<WarpExitCreatedEvent>(warpExitCreatedEventHandler);
    }

    void Awake()
    {
        excludedObjectNames = new HashSet<string>();
        foreach (GameObject gameObject in excludedObjects)
        {
            excludedObjectNames.Add(gameObject.name);
        }
    }

    #endregion

    #region Private implementation

    /// <summary>
    /// Returns without spawning if the ship is missing or inactive, is under the health threshold,
    /// or if the exit tile has no fauna group or no SpawnLord faunas. exitTile must already be set
    /// by warpExitCreatedEventHandler.
    /// </summary>
    private void spawnEnemies(GameObject ship)
    {
        if (!GameObjectUtilities.NotNullAndActive(ship))
        {
            return;
        }

        HealthAndDamageNew healthAndDamage = ship.GetComponent<HealthAndDamageNew>();
        if (healthAndDamage.healthPercentage < HealthPercentageThreshold)
        {
            return;
        }

        GameObject faunaGroup = exitTile.GetComponent<LevelTileProperties>().assignedEnemySpawnProperties.faunaGroup;
        if (faunaGroup == null)
        {
            return;
        }

        FaunaGroupController faunaGroupController = faunaGroup.GetComponent<FaunaGroupController>();
        if (faunaGroupController.IsEmpty(FaunaGroupController.FaunaType.SpawnLord))
        {
            return;
        }

        // The picks below never reach the budget when every prefab left after the exclusions
        // costs nothing.
        bool anyPickCosts = false;
        foreach (FaunaGroupController.FaunaContainer fauna in faunaGroupController.spawnLordFaunas)
        {
            string enemyName = fauna.spawnerPrefab.GetComponent<EnemySpawnerController>().enemyPrefab.name;
            anyPickCosts |= !excludedObjectNames.Contains(enemyName) && DangerChart.GetPoints(enemyName) > 0f;
        }
        if (!anyPickCosts)
        {
            return;
        }

        Vector3 shipPosition = ship.transform.position;
        float dangerPointsSpent = 0f;
        float dangerPointsAllowed = numberOfDangerPointsToSpendRange.RandomValue();

        List<SpawnContainer> spawnedContainers = new List<SpawnContainer>();
        // Each pick is made with an unlimited per-pick budget, so a single pick can overshoot the
        // allowance. Spending stops only when the running total reaches the random allowance, and
        // excluded picks add nothing to that total.
        while (dangerPointsSpent < dangerPointsAllowed)
        {
            int numberToSpawn;
            float dangerPoints;
            GameObject prefab = faunaGroupController.ChooseEnemyPrefab(FaunaGroupController.FaunaType.SpawnLord, float.PositiveInfinity, out numberToSpawn, out dangerPoints);
            if (!excludedObjectNames.Contains(prefab.name))
            {
                spawnedContainers.Add(new SpawnContainer(prefab, numberToSpawn));
                dangerPointsSpent += dangerPoints;
            }
        }

        // Example: with the exit at the origin and the ship at (100, 0, 0), the center is (35, 0,
        // 0), and each enemy is offset from it by a random unit-disc point times 12. A ship
        // sitting exactly on the exit gives a zero direction, so the center is the exit itself.
        Vector3 respawnCenterPoint = warpExitPosition + (shipPosition - warpExitPosition).normalized * SpawnDistanceFromWarpExitCenter;
        foreach (SpawnContainer spawnContainer in spawnedContainers)
        {
            for (int i = 0; i < spawnContainer.numberToSpawn; ++i)
            {
                Instantiate(spawnContainer.prefab, respawnCenterPoint + MathUtilities.RandomOnUnitDisc() * SpawnRandomizationRadius, Quaternion.identity);
            }
        }
    }

    private void warpExitCreatedEventHandler(WarpExitCreatedEvent e)
    {
        exitTile = e.exitTileObject;
        warpExitPosition = e.warpExit.GetComponent<Transform>().position;

        // Each event builds a new trigger and parents it to the exit tile, so the trigger is
        // destroyed along with that tile.
        GameObject gameObject = new GameObject(ExitSpawnTriggerName);
        gameObject.layer = LayerMask.NameToLayer("ShipTriggerZones");
        Transform triggerTransform = gameObject.GetComponent<Transform>();
        triggerTransform.position = e.warpExit.GetComponent<Transform>().position;
        triggerTransform.parent = e.exitTileObject.GetComponent<Transform>();

        SphereCollider collider = gameObject.AddComponent<SphereCollider>();
        collider.isTrigger = true;
        collider.radius = triggerColliderRadius;

        CollisionForwarder forwarder = gameObject.AddComponent<CollisionForwarder>();
        forwarder.triggerHandler = this;
    }

    #endregion

    #region ITriggerHandler implementation

    public void OnForwardedTriggerEnter(CollisionForwarder forwarder, Collider other)
    {
        if (!triggered && other.CompareTag("ShipHitSphere"))
        {
            // Set before spawning so that any further entries are ignored, including those from
            // other colliders that arrive before the deferred Destroy calls take effect.
            triggered = true;
            spawnEnemies(other.GetComponent<ShipHitSphere>().ship);
            Destroy(forwarder.gameObject);
            Destroy(this);
        }
    }

    public void OnForwardedTriggerStay(CollisionForwarder forwarder, Collider other)
    {
    }

    public void OnForwardedTriggerExit(CollisionForwarder forwarder, Collider other)
    {
    }

    #endregion
}
