/*
 * Runs a sequence of enemy waves on a planet. StartEncounter spawns wave 0 through the
 * PlanetController, and each enemy death removes that enemy from the list. When a wave's list
 * empties, the controller raises WaveCompletedEvent and spawns the next wave.
 * SetPlanetEncounterWaves must be called, and Start must have found the planet, before
 * StartEncounter.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlanetEncounterController : MonoBehaviour {
	public delegate void WaveCompletedEventHandler(int waveNumber, int totalNumberOfWaves);
	public WaveCompletedEventHandler WaveCompletedEvent;

	private static readonly Rangef spawnDelayRange = new Rangef(0.4f, 2f);

	private bool encounterStarted = false;
	private int currentWave = 0;
	private List<GameObject> enemyList;
	private PlanetController planetController;
	private PlanetEncounterProperties.PlanetEncounterWave[] encounterWaves;

	void Awake ()
	{
		enemyList = new List<GameObject>();
	}

	void Start ()
	{
		planetController = transform.GetComponentInChildrenNonrecursive<PlanetController>();
	}

	void OnDestroy()
	{
		// Unsubscribes from enemies still alive, so their later deaths don't call back into this
		// destroyed controller.
		foreach(GameObject enemy in enemyList)
		{
			if(enemy != null)
			{
				enemy.GetComponent<HealthAndDamageNew>().DeathEvent -= deathEventHandler;
			}
		}
	}

	public void SetPlanetEncounterWaves(PlanetEncounterProperties.PlanetEncounterWave[] waves)
	{
		encounterWaves = waves;
	}

	public void StartEncounter()
	{
		// Repeated calls are ignored, so wave 0 is never spawned twice.
		if(encounterStarted)
			return;

		encounterStarted = true;
		spawnWave(0);
	}

	private void spawnWave(int waveNumber)
	{
		PlanetEncounterProperties.PlanetEncounterWave waveInfo = encounterWaves[waveNumber];
		// The enemy count is drawn inclusively from the wave's range, and each spawn is spaced by
		// a delay in the 0.4 to 2 second range.
		List<GameObject> enemies = planetController.SpawnWalkers(waveInfo.numberOfEnemiesToSpawn.RandomValueInclusive(), waveInfo.enemyPrefabs, true, spawnDelayRange);
		foreach (GameObject enemy in enemies)
		{
			registerEnemy(enemy);
		}
	}

	private void registerEnemy(GameObject enemy)
	{
		enemyList.Add(enemy);
		enemy.GetComponent<HealthAndDamageNew>().DeathEvent += deathEventHandler;
	}

	private void deathEventHandler(GameObject sender, DeathEventArgs eventArgs)
	{
		sender.GetComponent<HealthAndDamageNew>().DeathEvent -= deathEventHandler;
		enemyList.Remove(sender);

		// Example with 3 waves: when wave 2 empties, the event reports (2, 3), currentWave becomes
		// 3 and nothing more spawns.
		if(enemyList.Count == 0)
		{
			if(WaveCompletedEvent != null)
			{
				WaveCompletedEvent(currentWave, encounterWaves.Length);
			}
			
			currentWave++;
			if(currentWave < encounterWaves.Length)
			{
				spawnWave(currentWave);
			}
		}
	}
}
