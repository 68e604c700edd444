/*
 * Waits invisibly for a set MacGuffin count. While enabled, it listens for MacGuffinAcquiredEvent.
 * When the running total equals countToTriggerAt, it spawns a random number of enemies scattered
 * around itself, reports them through EnemySpawnerTriggeredEvent and destroys itself.
 */
using UnityEngine;
using System;

public class MacGuffinCountEnemySpawnerController : MonoBehaviour, IEnemySpawner {
    public int countToTriggerAt;
    public Rangei amountToSpawnRange;
    public float randomDistanceOffset;
    public GameObject enemyPrefab;

    #region IEnemySpawner implementation
    public event EnemySpawnerTriggeredEventHandler EnemySpawnerTriggeredEvent;
    #endregion

    private void OnEnable()
    {
        EventManager.SharedInstance.AddListener<MacGuffinAcquiredEvent>(macGuffinAcquiredEventHandler);
    }

    private void OnDisable()
    {
        EventManager.SharedInstance.RemoveListener<MacGuffinAcquiredEvent>(macGuffinAcquiredEventHandler);
    }

    private void Start()
    {
        Renderer r = this.GetComponent<Renderer>();
        if (r != null)
        {
            r.enabled = false;
        }
    }

    private void macGuffinAcquiredEventHandler(MacGuffinAcquiredEvent e)
    {
        // This is an exact match, so a total that skips past countToTriggerAt never triggers.
        if (e.totalNumberOfMacGuffinsAcquired == countToTriggerAt)
        {
            int numToSpawn = this.amountToSpawnRange.RandomValueInclusive();
            GameObject[] spawnedEnemies = new GameObject[numToSpawn];

            for (int i = 0; i < numToSpawn; i++)
            {
                // Each enemy lands within plus or minus randomDistanceOffset on x and y;
                // UnityEngine.Random is spelled out because using System also brings in
                // System.Random.
                GameObject enemy = Instantiate(enemyPrefab, this.transform.position + new Vector3(UnityEngine.Random.Range(-this.randomDistanceOffset, this.randomDistanceOffset), UnityEngine.Random.Range(-this.randomDistanceOffset, this.randomDistanceOffset), 0), Quaternion.identity) as GameObject;
                spawnedEnemies[i] = enemy;
            }

            if (EnemySpawnerTriggeredEvent != null)
            {
                EnemySpawnerTriggeredEvent(spawnedEnemies);
            }

            // Destroying the object also runs OnDisable, which removes the listener.
            Destroy(this.gameObject);
        }
    }


}
