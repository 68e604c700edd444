/*
 * Spawns jails holding MacGuffins, and other items, that warp in near the ship and then drift
 * away, each at a set share of the wave encounter's progress. On every WaveWillSpawnEvent from the
 * WaveEncounterController on the same object, the handler works out how far through the waves the
 * encounter is. It then fires each untriggered entry whose threshold has been reached. Each item
 * arrives through a warp placed on a ring around the ship, optionally after a delay, and gets a
 * MoveAwayFromShipPerpendicular component. Destroying a spawned jail turns its captive MacGuffins
 * into collectible ones.
 */
using System;
using UnityEngine;

public class WormholeSpawnFlyAwayItem : MonoBehaviour
{
    [Serializable]
    public class SpawnDetailsContainer
    {
        /// <summary>
        /// Share of waves spawned, from 0 to 1, at or after which this entry fires; triggered then
        /// stops it from firing again.
        /// </summary>
        [Range(0f, 1f)]
        public float completionAmountTrigger;
        public bool triggered { get; set; }
        public float delay;
        public GameObject itemPrefab;
    }

    [Serializable]
    public class MacGuffinSpawnDetailsContainer
    {
        [Range(0f, 1f)]
        public float completionAmountTrigger;
        public bool triggered { get; set; }
        public float delay;
        /// <summary>
        /// Number of friends the spawned jail is filled with through SpawnFriends.
        /// </summary>
        public int numberOfMacGuffins;
    }

    public MacGuffinSpawnDetailsContainer[] macGuffinsToSpawn;
    public SpawnDetailsContainer[] otherItemsToSpawn;
    public GameObject warpPrefab;
    public GameObject jailPrefab;
    public GameObject macGuffinPrefab;

    private GameObject ship;
    private Transform shipTransform;

    /// <summary>
    /// Items appear 26 to 28 units from the ship and are given a destroyDistance of 95 units.
    /// </summary>
    private static readonly Rangef DistanceFromShipRange = new Rangef(26f, 28f);
    private static readonly float DestroySpawnedItemsDistance = 95f;

    void OnEnable()
    {
        this.GetComponent<WaveEncounterController>().WaveWillSpawnEvent += this.waveWillSpawnEventHandler;
    }

    void OnDisable()
    {
        this.GetComponent<WaveEncounterController>().WaveWillSpawnEvent -= this.waveWillSpawnEventHandler;
    }

    // Use this for initialization
    void Start()
    {
        this.ship = GameObject.FindWithTag("Ship");
        this.shipTransform = this.ship.GetComponent<Transform>();
    }

    private void spawnItem(GameObject prefab, float delay, Action<GameObject> postSpawnAction)
    {
        // The warp position is computed when this action runs. With a delay, the warp is placed
        // around where the ship is when the timer fires, not where it was when the wave was
        // announced.
        Action spawnAction = () => {
            GameObject warp = GameObject.Instantiate(
                this.warpPrefab,
                this.shipTransform.position + MathUtilities.RandomOnUnitDisc() * WormholeSpawnFlyAwayItem.DistanceFromShipRange.RandomValue(),
                Quaternion.identity) as GameObject;

            warp.GetComponent<WarpSpawner>().WarpInItems(new GameObject[] { prefab }, true, postSpawnAction, null);
        };

        if (delay > 0)
        {
            CoroutineTimer.RunTimer(delay, this.gameObject, spawnAction);
        }
        else
        {
            spawnAction();
        }
    }

    private void waveWillSpawnEventHandler(int waveIndex, int totalNumberOfWaves)
    {
        // there's a chance that the ship is destroyed when a new wave is spawning
        if (this.ship == null || this.ship.activeSelf == false) { return; }
        
        // waveIndex is zero-based, so the wave about to spawn counts as done. With 4 waves, index
        // 1 gives 0.5 and fires every entry with a trigger of 0.5 or less. Several entries can
        // fire in one call, and a trigger of 1.0 fires on the last wave.
        float completionAmount = (float)(waveIndex + 1) / (float)totalNumberOfWaves;

        foreach (MacGuffinSpawnDetailsContainer spawnDetails in macGuffinsToSpawn)
        {
            if (spawnDetails.triggered == false && spawnDetails.completionAmountTrigger <= completionAmount)
            {
                Action<GameObject> postSpawnAction = spawnedJail => {
                    spawnedJail.GetComponent<JailController>().SpawnFriends(spawnDetails.numberOfMacGuffins, GameObject.FindWithTag("LevelDetails").GetComponent<ThemeController>().friendMaterial);
                    // The handler is added on each jail and removed again in
                    // jailDestroyedEventHandler, so each jail's destruction is handled once.
                    spawnedJail.GetComponent<JailController>().JailDestroyedEvent += this.jailDestroyedEventHandler;
                    spawnedJail.AddComponent<MoveAwayFromShipPerpendicular>().destroyDistance = WormholeSpawnFlyAwayItem.DestroySpawnedItemsDistance;
                };

                this.spawnItem(this.jailPrefab, spawnDetails.delay, postSpawnAction);
                spawnDetails.triggered = true;
            }
        }

        foreach (SpawnDetailsContainer spawnDetails in otherItemsToSpawn)
        {
            if (spawnDetails.triggered == false && spawnDetails.completionAmountTrigger <= completionAmount)
            {
                Action<GameObject> postSpawnAction = spawnedItem => {
                    spawnedItem.AddComponent<MoveAwayFromShipPerpendicular>().destroyDistance = WormholeSpawnFlyAwayItem.DestroySpawnedItemsDistance;
                };

                this.spawnItem(spawnDetails.itemPrefab, spawnDetails.delay, postSpawnAction);
                spawnDetails.triggered = true;
            }
        }
    }

    private void jailDestroyedEventHandler(GameObject jail, GameObject destroyedJail)
    {
        jail.GetComponent<JailController>().JailDestroyedEvent -= this.jailDestroyedEventHandler;
		
        this.StartCoroutine(JailController.ConvertJailedMacGuffinsToCollectibleMacGuffins(jail, this.macGuffinPrefab, 0f));
    }
}
