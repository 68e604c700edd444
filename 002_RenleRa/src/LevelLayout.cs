using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level details object's layout. Layout fills a tile map of levelSize: first the main tiles
/// (start, exit and one MacGuffin tile per entry of a chosen MacGuffin distribution), then terrain
/// groups, then random tiles in every cell still empty, so no two tiles share a cell. It then runs
/// the AdditionalLevelLayout components, spends the danger budget on enemy spawners, places the
/// level's powerups and covers the points of interest with cloud regions.
/// </summary>
public class LevelLayout : MonoBehaviour
{
	private static readonly string LevelTilesTag = "LevelTiles";

	/// <summary>
	/// The enemies a tile is given: a fauna group of the level's biome, and how dangerous the tile
	/// is per tile of area (its share of the danger budget).
	/// </summary>
	[Serializable]
	public class EnemySpawnProperties
	{
		public BiomeController.FaunaGroupType faunaGroupType;
		public float dangerFactor = 1f;
		/// <summary>
		/// Taken from the biome when the level is laid out.
		/// </summary>
		public GameObject faunaGroup;
	}

	[Serializable]
	public class TileChoice : IWeighted
	{
		public GameObject tilePrefab;
		public float weight = 1f;
		/// <summary>
		/// Where the tile's origin may go; anywhere when not set.
		/// </summary>
		public TileMapRange allowedRange;
		public EnemySpawnProperties enemySpawnProperties;

		public float weightValue { get { return weight; } }
	}

	[Serializable]
	public class TerrainGroupProperties
	{
		public TileChoice[] tiles;
		public Rangei numberOfGroups;
		public Rangei numberOfTilesPerGroup;
	}

	public Vector2 levelSize;
	/// <summary>
	/// The BiomeChooser's pick.
	/// </summary>
	public GameObject biome;
	/// <summary>
	/// Danger points spent on layout enemy spawners at normal difficulty.
	/// </summary>
	public float dangerPoints;

	public TileChoice startTile;
	public TileChoice exitTile;
	public TileChoice[] macGuffinTiles;
	public TerrainGroupProperties[] terrainGroups;
	public TileChoice[] randomTiles;

	private Transform tilesTransform;

	public LevelTileMap tileMap { get; private set; }

	public void Layout(GameDifficulty difficulty)
	{
		biome = GetComponent<BiomeChooser>().ChooseBiome();

		tileMap = new LevelTileMap(levelSize);
		tilesTransform = levelTilesTransform();

		// Main tiles go first, while the whole map is free.
		tileMap.RegisterMainTile(placeMainTile(startTile, "start"));
		tileMap.RegisterMainTile(placeMainTile(exitTile, "exit"));
		layoutMacGuffinTiles();

		foreach (TerrainGroupProperties terrainGroup in terrainGroups)
			layoutTerrainGroups(terrainGroup);

		fillWithRandomTiles();

		foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
		{
			AdditionalLevelLayout additionalLayout = behaviour as AdditionalLevelLayout;
			if (additionalLayout != null)
				additionalLayout.Layout(tileMap);
		}

		generateEnemySpawners(dangerPoints * difficultyDangerModifier(difficulty));
		distributePowerups();

		// Powerups are points of interest too, so the regions are made last.
		GetComponent<PointsOfInterestController>().Setup(tileMap);
	}

	#region Tile placement

	private Transform levelTilesTransform()
	{
		GameObject levelTiles = GameObject.FindWithTag(LevelTilesTag);
		if (levelTiles == null)
		{
			levelTiles = new GameObject(LevelTilesTag);
			levelTiles.tag = LevelTilesTag;
			levelTiles.transform.parent = transform;
		}
		return levelTiles.transform;
	}

	private Vector2 placeMainTile(TileChoice choice, string description)
	{
		Vector2 position;
		Vector2 tileSize = choice.tilePrefab.GetComponent<LevelTileProperties>().tileSize;
		if (!tileMap.TryGetAvailableTilePosition(tileSize, out position, choice.allowedRange))
			throw new Exception("Could not place the " + description + " tile " + choice.tilePrefab.name);

		placeTile(choice, position);
		return position;
	}

	/// <summary>
	/// One MacGuffin tile for each three, two and one of a distribution picked from the allowed
	/// ones; each tile is given its number of MacGuffins.
	/// </summary>
	private void layoutMacGuffinTiles()
	{
		MacGuffinDistribution distribution = GetComponent<MacGuffinDistributions>().allowedDistributions.RandomValue();

		List<int> macGuffinCounts = new List<int>();
		for (int i = 0; i < distribution.threes; i++)
			macGuffinCounts.Add(3);
		for (int i = 0; i < distribution.twos; i++)
			macGuffinCounts.Add(2);
		for (int i = 0; i < distribution.ones; i++)
			macGuffinCounts.Add(1);

		foreach (int count in macGuffinCounts)
		{
			Vector2 position = placeMainTile(macGuffinTiles.RandomWeightedValue(), "MacGuffin");
			tileMap.RegisterMainTile(position);
			tileMap.ContentAtTilePosition(position).GetComponent<MacGuffinTileController>().SpawnMacGuffins(count);
		}
	}

	/// <summary>
	/// Each group starts at a free spot and grows into free cells next to its tiles.
	/// </summary>
	private void layoutTerrainGroups(TerrainGroupProperties terrainGroup)
	{
		int numberOfGroups = terrainGroup.numberOfGroups.RandomValueInclusive();
		for (int group = 0; group < numberOfGroups; group++)
		{
			List<Vector2> positions = new List<Vector2>();
			int numberOfTiles = terrainGroup.numberOfTilesPerGroup.RandomValueInclusive();

			TileChoice choice = terrainGroup.tiles.RandomWeightedValue();
			Vector2 position;
			if (!tileMap.TryGetAvailableTilePosition(choice.tilePrefab.GetComponent<LevelTileProperties>().tileSize, out position, choice.allowedRange))
				continue;

			placeTile(choice, position);
			positions.Add(position);

			while (positions.Count < numberOfTiles)
			{
				choice = terrainGroup.tiles.RandomWeightedValue();
				Vector2? next = freeNeighbour(positions, choice.tilePrefab.GetComponent<LevelTileProperties>().tileSize);
				if (!next.HasValue)
					break;

				placeTile(choice, next.Value);
				positions.Add(next.Value);
			}

			tileMap.RegisterTerrainTileGroup(positions);
		}
	}

	private Vector2? freeNeighbour(List<Vector2> groupPositions, Vector2 tileSize)
	{
		List<Vector2> candidates = new List<Vector2>();
		foreach (Vector2 groupPosition in groupPositions)
		{
			TileMapItem<GameObject> item = tileMap.ItemAtTilePosition(groupPosition);
			candidates.Add(groupPosition + new Vector2(item.tileSize.x, 0));
			candidates.Add(groupPosition + new Vector2(0, item.tileSize.y));
			candidates.Add(groupPosition - new Vector2(tileSize.x, 0));
			candidates.Add(groupPosition - new Vector2(0, tileSize.y));
		}

		candidates.Shuffle();
		foreach (Vector2 candidate in candidates)
		{
			if (tileMap.TileCanBePlacedAtPosition(candidate, tileSize))
				return candidate;
		}
		return null;
	}

	/// <summary>
	/// Every cell still empty gets a random tile that fits there.
	/// </summary>
	private void fillWithRandomTiles()
	{
		List<Vector2> positions = new List<Vector2>();

		for (int x = 0; x < tileMap.width; x++)
		{
			for (int y = 0; y < tileMap.height; y++)
			{
				Vector2 position = new Vector2(x, y);
				if (tileMap.ItemAtTilePosition(position) != null)
					continue;

				List<TileChoice> fitting = new List<TileChoice>();
				foreach (TileChoice choice in randomTiles)
				{
					if (tileMap.TileCanBePlacedAtPosition(position, choice.tilePrefab.GetComponent<LevelTileProperties>().tileSize))
						fitting.Add(choice);
				}

				if (fitting.Count == 0)
				{
					Debugger.LogError("No random tile fits at " + position);
					continue;
				}

				placeTile(fitting.RandomWeightedValue(), position);
				positions.Add(position);
			}
		}

		tileMap.RegisterRandomTiles(positions);
	}

	private void placeTile(TileChoice choice, Vector2 position)
	{
		GameObject tile = Instantiate(choice.tilePrefab, Vector3.zero, Quaternion.identity) as GameObject;
		LevelTileProperties tileProperties = tile.GetComponent<LevelTileProperties>();
		tileProperties.tilePosition = position;
		tileProperties.assignedEnemySpawnProperties = resolvedSpawnProperties(choice.enemySpawnProperties);
		tile.transform.parent = tilesTransform;

		tileMap.Add(tile, position, tileProperties.tileSize);
	}

	private EnemySpawnProperties resolvedSpawnProperties(EnemySpawnProperties spawnProperties)
	{
		if (spawnProperties == null)
			spawnProperties = new EnemySpawnProperties();

		spawnProperties.faunaGroup = biome.GetComponent<BiomeController>().GetFaunaGroup(spawnProperties.faunaGroupType);

		return spawnProperties;
	}

	#endregion

	#region Enemies and powerups

	/// <summary>
	/// The budget is shared over the terrain and random tiles by area times danger factor. Each
	/// tile buys spawners up to its share plus what earlier tiles left unspent, so fractions are not
	/// lost and no more than the budget is spent.
	/// </summary>
	private void generateEnemySpawners(float budget)
	{
		List<LevelTileMetadata> groups = new List<LevelTileMetadata>(tileMap.terrainTileGroups);
		groups.AddRange(tileMap.randomTiles);

		float totalDangerFactor = 0;
		List<Vector2> positions = new List<Vector2>();
		foreach (LevelTileMetadata group in groups)
		{
			totalDangerFactor += tileMap.CalculateTotalGroupDangerFactor(group);
			positions.AddRange(group.positions);
		}

		if (budget <= 0 || totalDangerFactor <= 0)
			return;

		positions.Shuffle();
		float unspent = 0;
		foreach (Vector2 position in positions)
		{
			LevelTileProperties tileProperties = tileMap.ContentAtTilePosition(position).GetComponent<LevelTileProperties>();
			float tileDangerFactor = tileProperties.tileSize.x * tileProperties.tileSize.y * tileProperties.assignedEnemySpawnProperties.dangerFactor;
			float tileDangerPoints = budget * tileDangerFactor / totalDangerFactor + unspent;
			if (tileDangerPoints <= 0)
				continue;

			float spentBefore = spawnerDangerPoints(tileProperties);
			tileProperties.GenerateRandomEnemySpawners(tileDangerPoints);
			unspent = tileDangerPoints - (spawnerDangerPoints(tileProperties) - spentBefore);
		}
	}

	private static float spawnerDangerPoints(LevelTileProperties tileProperties)
	{
		float points = 0;
		foreach (EnemySpawnerController spawner in tileProperties.GetComponentsInChildren<EnemySpawnerController>(true))
			points += DangerChart.GetPoints(spawner.enemyPrefab.name);
		return points;
	}

	private static float difficultyDangerModifier(GameDifficulty difficulty)
	{
		if (difficulty == GameDifficulty.Easy)
			return DifficultyConstants.SpawnLordAccumulationRateMultiplierEasyMode;
		if (difficulty == GameDifficulty.Hard)
			return DifficultyConstants.SpawnLordAccumulationRateMultiplierHardMode;
		return DifficultyConstants.SpawnLordAccumulationRateMultiplierNormalMode;
	}

	/// <summary>
	/// Each of the level's powerups goes to a different terrain or random tile that has spawn
	/// points, most special first.
	/// </summary>
	private void distributePowerups()
	{
		LevelDetailsContainer.PowerupProperties powerups = LevelDetailsContainer.PowerupProperties.GenerateCopy(GetComponent<LevelDetailsContainer>().powerupProperties);

		List<LevelTileProperties> candidates = new List<LevelTileProperties>();
		List<LevelTileMetadata> groups = new List<LevelTileMetadata>(tileMap.terrainTileGroups);
		groups.AddRange(tileMap.randomTiles);
		foreach (LevelTileMetadata group in groups)
		{
			foreach (Vector2 position in group.positions)
				candidates.Add(tileMap.ContentAtTilePosition(position).GetComponent<LevelTileProperties>());
		}

		GameObject powerupPrefab = powerups.PopPowerupPrefab();
		while (powerupPrefab != null && candidates.Count > 0)
		{
			int index = UnityEngine.Random.Range(0, candidates.Count);
			LevelTileProperties tile = candidates[index];
			candidates.RemoveAt(index);

			// A tile with no spawn points takes nothing and the same powerup tries another tile.
			if (tile.TryAddPowerup(powerupPrefab))
				powerupPrefab = powerups.PopPowerupPrefab();
		}
	}

	#endregion
}
