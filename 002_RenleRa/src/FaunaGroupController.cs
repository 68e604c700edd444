/*
 * Holds two weighted lists of spawner prefabs, one for layouts and one for spawn lords. It draws
 * one at random by weight among those whose enemy fits a danger point budget. Each list's total
 * weight is computed lazily and cached, and OnValidate clears both caches when inspector values
 * change. ChooseEnemyPrefab builds on ChooseSpawnerPrefab: it returns the chosen spawner's enemy
 * prefab and a random count from that spawner's range.
 */
using UnityEngine;
using System.Collections.Generic;

public class FaunaGroupController : MonoBehaviour {
	[System.Serializable]
	public class FaunaContainer : IWeighted
	{
		public float weight = 0;
		public GameObject spawnerPrefab = null;

		#region IWeighted implementation
		public float weightValue
		{
			get
			{
				return weight;
			}
		}
		#endregion
	}

	public enum FaunaType
	{
		Layout,
		SpawnLord
	}

	public FaunaContainer[] layoutFaunas;
	public FaunaContainer[] spawnLordFaunas;

	/// <summary>
	/// Zero means not yet computed. A list whose weights sum to zero is therefore summed again on
	/// every access.
	/// </summary>
	private float _totalLayoutWeight = 0;
	private float _totalSpawnLordWeight = 0;

	private float totalLayoutWeight
	{
		get
		{
			if (_totalLayoutWeight == 0) _totalLayoutWeight = layoutFaunas.TotalWeight();
			return _totalLayoutWeight;
		}
	}

	private float totalSpawnLordWeight
	{
		get
		{
			if (_totalSpawnLordWeight == 0) _totalSpawnLordWeight = spawnLordFaunas.TotalWeight();
			return _totalSpawnLordWeight;
		}
	}

	void OnValidate()
	{
		_totalLayoutWeight = 0;
		_totalSpawnLordWeight = 0;
	}

	/**
	 * Chooses a weighted random prefab from this group that fits within the given number of danger points. Returns null if none fit.
	 */
	public GameObject ChooseSpawnerPrefab(FaunaType type, float availableDangerPoints, out float dangerPointsUsed)
	{
		List<FaunaContainer> availableFaunas;
		float faunaTotalWeight;

		if (type == FaunaType.Layout)
		{
			availableFaunas = new List<FaunaContainer>(layoutFaunas);
			faunaTotalWeight = totalLayoutWeight;
		}
		else
		{
			availableFaunas = new List<FaunaContainer>(spawnLordFaunas);
			faunaTotalWeight = totalSpawnLordWeight;
		}

		// Rejection loop: draw by weight, then check the enemy's cost. On failure, drop that entry
		// and its weight so the next draw covers only what remains. For example, with weights 3
		// and 1 (total 4), if the weight-3 entry costs too much, the total becomes 1 and only the
		// other entry can be drawn.
		while(availableFaunas.Count > 0)
		{
			int index = 0;
			FaunaContainer chosenContainer = availableFaunas.RandomWeightedValue(faunaTotalWeight, out index);
			EnemySpawnerController spawner = chosenContainer.spawnerPrefab.GetComponent<EnemySpawnerController>();
			GameObject enemyPrefab = spawner.enemyPrefab;
			// The cost is looked up by the enemy prefab's name.
			float dangerPoints = DangerChart.GetPoints(enemyPrefab.name);

			if (dangerPoints <= availableDangerPoints)
			{
				dangerPointsUsed = dangerPoints;
				return chosenContainer.spawnerPrefab;
			}

			// Keeps the running total equal to the sum of the weights still in the list, which the
			// weighted draw relies on.
			faunaTotalWeight -= chosenContainer.weight;
			availableFaunas.RemoveAt(index);
		}

		dangerPointsUsed = 0;
		return null;
	}

	/**
	 * Chooses a weighted random prefab from this group that fits within the given number of danger points. Returns null if none fit.
	 */
	public GameObject ChooseEnemyPrefab(FaunaType type, float availableDangerPoints, out int amountToSpawn, out float dangerPointsUsed)
	{
		GameObject spawnerPrefab = ChooseSpawnerPrefab(type, availableDangerPoints, out dangerPointsUsed);
		if (spawnerPrefab == null)
		{
			amountToSpawn = 0;
			return null;
		}
		EnemySpawnerController spawner = spawnerPrefab.GetComponent<EnemySpawnerController>();
		// dangerPointsUsed stays the cost of one enemy as returned by ChooseSpawnerPrefab; it is
		// not multiplied by amountToSpawn.
		amountToSpawn = spawner.amountToSpawnRange.RandomValueInclusive();
		return spawner.enemyPrefab;
	}

	public bool ContainsPrefab(FaunaType type, GameObject go)
	{
		FaunaContainer[] faunas;

		if (type == FaunaType.Layout)
			faunas = layoutFaunas;
		else
			faunas = spawnLordFaunas;

		foreach(FaunaContainer container in faunas)
		{
			GameObject spawnerPrefab = container.spawnerPrefab;
			EnemySpawnerController spawner = spawnerPrefab.GetComponent<EnemySpawnerController>();
			GameObject enemyPrefab = spawner.enemyPrefab;

			// Matching compares names only, so any object with the same name as a listed enemy
			// prefab counts as contained.
			if (enemyPrefab.name == go.name)
				return true;
		}

		return false;
	}

	public bool IsEmpty(FaunaType type)
	{
		if (type == FaunaType.Layout)
			return layoutFaunas.Length == 0;
		else
			return spawnLordFaunas.Length == 0;
	}
}
