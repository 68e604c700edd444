/*
 * Adds slot-level operations on top of SaveSlot: writers that record level and world completions
 * into the matching WorldSaveData, totals that walk every world in campaignData.worldDataMap, and
 * per-world queries. The writers call GetWorldData with insertion on, so a first completion
 * creates and stores the world's entry. The queries call it without insertion, so asking about an
 * unplayed world reads a throwaway empty record and leaves the map unchanged.
 */
using System.Collections.Generic;

/// <summary>
/// Extension class methods for SaveSlot.cs
/// </summary>
public static class SaveSlotExtensions
{
	public static void SaveLevelCompletedData(this SaveSlot saveSlot, string worldPrefix, int levelNumber, GameDifficulty difficulty, int numberOfMacGuffinsAcquired, double completionTime)
	{
		WorldSaveData worldSaveData = saveSlot.campaignData.GetWorldData(worldPrefix, true);
		
		worldSaveData.SaveLevelCompletedData(levelNumber, difficulty, numberOfMacGuffinsAcquired, completionTime);

		// The global total grows by the count passed in on every call, whatever the level's stored
		// best was, so completing the same level twice with 3 MacGuffins adds 6.
		saveSlot.globalData.totalNumberOfMacGuffinsAcquired += numberOfMacGuffinsAcquired;
	}
	
	public static void SaveWorldCompletedData(this SaveSlot saveSlot, string worldPrefix, GameDifficulty difficulty, Ship ship, int startLevelNumber)
	{
		WorldSaveData worldSaveData = saveSlot.campaignData.GetWorldData(worldPrefix, true);
		
		worldSaveData.SaveWorldCompletedData(difficulty, ship, startLevelNumber);
	}

	/// <summary>
	/// Sums each stored world's best MacGuffin count. Worlds never inserted into the map contribute
	/// nothing.
	/// </summary>
	public static int GetMaximumNumberOfMacGuffinsCollected(this SaveSlot saveSlot)
	{
		int maxNumberOfMacGuffinsCollected = 0;
		
		foreach (KeyValuePair<string, WorldSaveData> entry in saveSlot.campaignData.worldDataMap)
		{
			maxNumberOfMacGuffinsCollected += entry.Value.GetMaxmimumNumberOfMacGuffinsCollectedInWorld();
		}
		
		return maxNumberOfMacGuffinsCollected;
	}

	public static int GetTotalNumberOfShipBadgesEarned(this SaveSlot saveSlot)
	{
		int totalNumberOfBadgesEarned = 0;
		
		foreach (KeyValuePair<string, WorldSaveData> entry in saveSlot.campaignData.worldDataMap)
		{
			totalNumberOfBadgesEarned += entry.Value.TotalNumberOfShipBadges();
		}
		
		return totalNumberOfBadgesEarned;
	}

	/// <summary>
	/// Differs from the total above by merging badge names across worlds, so a badge earned in two
	/// worlds counts once: the sets {a, b} and {b} give 2.
	/// </summary>
	public static int GetTotalNumberOfUniqueShipBadgesEarned(this SaveSlot saveSlot)
	{
		HashSet<string> shipBadgesEarnedSet = new HashSet<string>();
		
		foreach (KeyValuePair<string, WorldSaveData> entry in saveSlot.campaignData.worldDataMap)
		{
			shipBadgesEarnedSet.UnionWith( entry.Value.ShipBadgesEarned() );
		}
		
		return shipBadgesEarnedSet.Count;
	}

	public static int GetTotalNumberOfWorldsCompleted(this SaveSlot saveSlot)
	{
		int totalNumberOfWorldsCompleted = 0;
		
		foreach (KeyValuePair<string, WorldSaveData> entry in saveSlot.campaignData.worldDataMap)
		{
			if (entry.Value.IsWorldCompleted())
				totalNumberOfWorldsCompleted++;
		}
		
		return totalNumberOfWorldsCompleted;
	}

	public static int GetMaximumNumberOfMacGuffinsCollectedInWorld(this SaveSlot saveSlot, string worldPrefix)
	{
		WorldSaveData worldSaveData = saveSlot.campaignData.GetWorldData(worldPrefix, false);

		return worldSaveData.GetMaxmimumNumberOfMacGuffinsCollectedInWorld();
	}

	public static int GetMaximumNumberOfMacGuffinsCollectedInLevel(this SaveSlot saveSlot, string worldPrefix, int levelNumber)
	{
		WorldSaveData worldSaveData = saveSlot.campaignData.GetWorldData(worldPrefix, false);
		
		return worldSaveData.GetMaximumNumberOfMacGuffinsCollectedInLevel(levelNumber);
	}

	/// <summary>
	/// For a world not in the map, this reads a fresh empty record, so the answer then depends only
	/// on WorldSaveData's defaults.
	/// </summary>
	public static bool IsBestCompletionTimeInLevel(this SaveSlot saveSlot, string worldPrefix, int levelNumber, GameDifficulty difficulty, double completionTime)
	{
		WorldSaveData worldSaveData = saveSlot.campaignData.GetWorldData(worldPrefix, false);
		
		return worldSaveData.IsBestCompletionTimeInLevel(levelNumber, difficulty, completionTime);
	}
}
