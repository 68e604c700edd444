/*
 * Acts as an invisible trigger sphere that fires once. When an object tagged ShipHitSphere enters,
 * it instantiates a random number of enemyPrefab copies scattered in x and y around itself, hands
 * the array to EnemySpawnerTriggeredEvent subscribers, and destroys itself.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class EnemySpawnerController : MonoBehaviour, IEnemySpawner
{
	public event EnemySpawnerTriggeredEventHandler EnemySpawnerTriggeredEvent;
	
	public GameObject enemyPrefab;
	public Rangei amountToSpawnRange;
	public float randomDistanceOffset;
	
	public float spawnColliderRadius = 90f;

	void Awake()
	{
		// The collider radius always follows spawnColliderRadius, set here at runtime and in
		// OnValidate after inspector edits.
		GetComponent<SphereCollider>().radius = spawnColliderRadius;
	}
	
	void Start()
	{
		GetComponent<Renderer>().enabled = false;
	}

	void OnValidate()
	{
		GetComponent<SphereCollider>().radius = spawnColliderRadius;
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("ShipHitSphere"))
		{
			// The array has exactly amount slots, and the loop fills each slot in order.
			int amount = amountToSpawnRange.RandomValueInclusive();

			GameObject[] spawns = new GameObject[amount];

			for (int i = 0; i < amount; i++)
			{
				// x and y each get an independent offset in [-randomDistanceOffset,
				// randomDistanceOffset]. z keeps the spawner's own value.
				GameObject theSpawn = Instantiate(enemyPrefab, transform.position + new Vector3(UnityEngine.Random.Range(-randomDistanceOffset, randomDistanceOffset), UnityEngine.Random.Range(-randomDistanceOffset, randomDistanceOffset), 0), Quaternion.identity) as GameObject;
				spawns[i] = theSpawn;
			}

			// Invoking the event with no subscribers would throw, so it is raised only when
			// someone listens.
			if (EnemySpawnerTriggeredEvent != null)
			{
				EnemySpawnerTriggeredEvent(spawns);
			}
			
			Destroy(gameObject);
		}
	}
}
