using UnityEngine;

/// <summary>
/// Called by an enemy spawner with the enemies it has just created.
/// </summary>
public delegate void EnemySpawnerTriggeredEventHandler(GameObject[] spawnedEnemies);
