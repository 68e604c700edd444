using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs an encounter of enemy waves on a tile. The waves come from wave properties: the level
/// biome's arena or jail waves, or the properties on a custom object (per-MacGuffin waves, or a
/// wormhole's fixed waves). Each attack group warps in at one spot. The next wave comes when the
/// current one is defeated, when the autospawn delay has passed, or when SpawnWave is called; once
/// none remain and every spawned enemy is gone, AllWavesCompletedEvent fires.
/// </summary>
public class WaveEncounterController : MonoBehaviour
{
	public enum WaveSource
	{
		Arena,
		Jail,
		Custom
	}

	public delegate void WaveWillSpawnEventHandler(int waveIndex, int totalNumberOfWaves);
	public event WaveWillSpawnEventHandler WaveWillSpawnEvent;

	public delegate void AllWavesCompletedEventHandler();
	public event AllWavesCompletedEventHandler AllWavesCompletedEvent;

	private static readonly float SpawnPointRandomizationRadius = 8f;
	private static readonly float ScreenRectInsetFactor = 0.07f;

	public WaveSource waveSource;
	/// <summary>
	/// Holds the WaveEncounterProperties or WormholeWaveEncounterProperties for a Custom source;
	/// this object when empty.
	/// </summary>
	public GameObject customWavePropertiesObject;
	public GameObject warpPrefab;
	/// <summary>
	/// Seconds after a wave spawns before the next one comes by itself; zero waits for the wave to
	/// be defeated.
	/// </summary>
	public float timerDelayBetweenAutospawningWaves;

	private SpawnableAttackWave[] waves;
	private Func<Vector3?> spawnPositionProvider;
	private List<GameObject> activeItems = new List<GameObject>();
	private int pendingSpawns;
	private int nextWaveIndex;
	private float timeSinceLastWave;
	private bool encounterRunning;

	public int numberOfWaves
	{
		get { return waves.Length; }
	}

	public int numberOfWavesRemaining
	{
		get { return numberOfWaves - nextWaveIndex; }
	}

	/// <summary>
	/// Rolls the waves for the number of MacGuffins at stake (1 to 3; wormhole waves ignore it).
	/// The provider chooses each group's warp position; without one, a free point on screen is
	/// used.
	/// </summary>
	public void Setup(int numberOfMacGuffins, Func<Vector3?> spawnPositionProvider = null)
	{
		this.spawnPositionProvider = spawnPositionProvider;

		GameObject propertiesObject = customWavePropertiesObject != null ? customWavePropertiesObject : gameObject;
		if (waveSource != WaveSource.Custom)
		{
			BiomeController biome = GameObject.FindWithTag("LevelDetails").GetComponent<LevelLayout>().biome.GetComponent<BiomeController>();
			propertiesObject = waveSource == WaveSource.Arena ? biome.arenaWavePropertiesObject : biome.jailWavePropertiesObject;
		}

		WormholeWaveEncounterProperties[] wormholeProperties = propertiesObject.GetComponents<WormholeWaveEncounterProperties>();
		if (wormholeProperties.Length > 0)
			waves = wormholeProperties.RandomWeightedValue().GetAttackWaves();
		else
			waves = propertiesObject.GetComponents<WaveEncounterProperties>().RandomWeightedValue().GetAttackWaves(numberOfMacGuffins);
	}

	public void SpawnWave()
	{
		if (waves == null)
			Setup(1);

		if (numberOfWavesRemaining <= 0)
			return;

		int waveIndex = nextWaveIndex;
		nextWaveIndex++;
		encounterRunning = true;
		timeSinceLastWave = 0;

		if (WaveWillSpawnEvent != null)
			WaveWillSpawnEvent(waveIndex, numberOfWaves);

		foreach (SpawnableAttackWave.SpawnableAttackGroup attackGroup in waves[waveIndex].attackGroups)
		{
			Vector3? position = spawnPositionProvider != null ? spawnPositionProvider() : LoversUtilities.ChooseRandomPointOnScreenNotCollidingWithTerrain(SpawnPointRandomizationRadius, ScreenRectInsetFactor);
			if (position.HasValue)
				spawnAttackGroup(attackGroup.attackGroupPrefabs, position.Value);
		}
	}

	/// <summary>
	/// The enemies of this encounter that are still alive.
	/// </summary>
	public IList<GameObject> ActiveItems()
	{
		activeItems.RemoveAll(item => item == null);
		return new List<GameObject>(activeItems);
	}

	void Update()
	{
		if (!encounterRunning)
			return;

		timeSinceLastWave += Time.deltaTime;
		bool waveDefeated = pendingSpawns == 0 && ActiveItems().Count == 0;

		if (numberOfWavesRemaining > 0)
		{
			if (waveDefeated || (timerDelayBetweenAutospawningWaves > 0 && timeSinceLastWave >= timerDelayBetweenAutospawningWaves))
				SpawnWave();
		}
		else if (waveDefeated)
		{
			encounterRunning = false;
			if (AllWavesCompletedEvent != null)
				AllWavesCompletedEvent();
		}
	}

	private void spawnAttackGroup(List<GameObject> prefabs, Vector3 position)
	{
		WarpSpawner warpSpawner = null;
		if (warpPrefab != null)
		{
			GameObject warp = Instantiate(warpPrefab, position, Quaternion.identity) as GameObject;
			warpSpawner = warp.GetComponent<WarpSpawner>();
		}

		if (warpSpawner == null)
		{
			foreach (GameObject prefab in prefabs)
				activeItems.Add(Instantiate(prefab, position + MathUtilities.RandomOnUnitDisc() * SpawnPointRandomizationRadius, Quaternion.identity) as GameObject);
			return;
		}

		pendingSpawns += prefabs.Count;
		warpSpawner.WarpInItems(prefabs, true, delegate(GameObject enemy) {
			pendingSpawns--;
			activeItems.Add(enemy);
		});
	}
}
