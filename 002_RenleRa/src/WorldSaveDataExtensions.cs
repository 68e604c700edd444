/*
 * Helpers that update and query WorldSaveData. They record a level run or a world completion for a
 * difficulty, and read back MacGuffin totals, best-time checks, completion state and ship badges.
 * Levels are found through WorldSaveData.LevelKey with the world's own prefix. Easy and Normal
 * select the matching record. MacGuffin queries take the larger of a level's two counts.
 */
using System.Collections.Generic;

using UnityEngine;

public static class WorldSaveDataExtensions
{

  // Data management

  public static void SaveLevelCompletedData(this WorldSaveData worldSaveData, int levelNumber, GameDifficulty difficulty, int numberOfMacGuffinsAcquired, double completionTime) {

    WorldSaveData.LevelSaveDataContainer levelSaveContainer;
    // A level's first recorded run creates its container, with both difficulty records, and adds
    // it to the map before the run is saved.
    if (!worldSaveData.levelDataMap.TryGetValue(WorldSaveData.LevelKey(worldSaveData.worldPrefix, levelNumber), out levelSaveContainer)) {
      levelSaveContainer = new WorldSaveData.LevelSaveDataContainer();
      worldSaveData.levelDataMap.Add(WorldSaveData.LevelKey(worldSaveData.worldPrefix, levelNumber), levelSaveContainer);
    }

    LevelSaveData levelSaveData = null;
    if (difficulty == GameDifficulty.Easy) {
      levelSaveData = levelSaveContainer.easyData;
    }
    else if (difficulty == GameDifficulty.Normal) {
      levelSaveData = levelSaveContainer.normalData;
    }

    // SaveLevelData keeps only improvements, so a worse run leaves the stored bests unchanged.
    levelSaveData.SaveLevelData(numberOfMacGuffinsAcquired, completionTime);
  }

  public static void SaveWorldCompletedData(this WorldSaveData worldSaveData, GameDifficulty difficulty, Ship ship, int startLevelNumber) {
    WorldSaveData.CompletionData completionData = null;
    if (difficulty == GameDifficulty.Easy) {
      completionData = worldSaveData.easyCompletionData;
    }
    else if (difficulty == GameDifficulty.Normal) {
      completionData = worldSaveData.normalCompletionData;
    }
    // The completed flag is set for any ship and any start level. A badge is added only for a run
    // that starts at level 1 with a ship whose awardShipBadge is set, and the Contains check keeps
    // the ids unique.
    completionData.completed = true;
    if (startLevelNumber == 1 && ship.awardShipBadge && !completionData.completedShips.Contains(ship.id)) {
      completionData.completedShips.Add(ship.id);
    }
  }

  /// <summary>
  /// Sums, over every level with an entry, the larger of its easy and normal counts. Example: level
  /// A has easy 3 and normal 2, level B has easy 0 and normal 1, giving 3 + 1 = 4.
  /// </summary>
  public static int GetMaxmimumNumberOfMacGuffinsCollectedInWorld(this WorldSaveData worldSaveData) {
    int result = 0;
    foreach (string levelKey in worldSaveData.levelDataMap.Keys) {
      WorldSaveData.LevelSaveDataContainer levelSaveContainer = worldSaveData.levelDataMap[levelKey];
      result += Mathf.Max(levelSaveContainer.easyData.maximumNumberOfMacGuffinsAcquired, levelSaveContainer.normalData.maximumNumberOfMacGuffinsAcquired);
    }
    return result;
  }

  public static int GetMaximumNumberOfMacGuffinsCollectedInLevel(this WorldSaveData worldSaveData, int levelNumber) {

    WorldSaveData.LevelSaveDataContainer levelSaveContainer;
    if (worldSaveData.levelDataMap.TryGetValue(WorldSaveData.LevelKey(worldSaveData.worldPrefix, levelNumber), out levelSaveContainer)) {
      return Mathf.Max(levelSaveContainer.easyData.maximumNumberOfMacGuffinsAcquired, levelSaveContainer.normalData.maximumNumberOfMacGuffinsAcquired);
    }
    // A level with no entry counts as 0.
    return 0;
  }

  public static LevelSaveData GetLevelSaveData(this WorldSaveData worldSaveData, int levelNumber, GameDifficulty difficulty) {

    WorldSaveData.LevelSaveDataContainer levelSaveContainer;
    if (worldSaveData.levelDataMap.TryGetValue(WorldSaveData.LevelKey(worldSaveData.worldPrefix, levelNumber), out levelSaveContainer)) {
      if (difficulty == GameDifficulty.Easy) {
        return levelSaveContainer.easyData;
      }
      else if (difficulty == GameDifficulty.Normal) {
        return levelSaveContainer.normalData;
      }
      else {
        return null;
      }
    }
    // Null when the level has no entry, or when the difficulty is neither Easy nor Normal.
    return null;
  }

  public static bool IsBestCompletionTimeInLevel(this WorldSaveData worldSaveData, int levelNumber, GameDifficulty difficulty, double completionTime) {

    WorldSaveData.LevelSaveDataContainer levelSaveContainer;
    if (worldSaveData.levelDataMap.TryGetValue(WorldSaveData.LevelKey(worldSaveData.worldPrefix, levelNumber), out levelSaveContainer)) {
      LevelSaveData levelSaveData = default(LevelSaveData);
      if (difficulty == GameDifficulty.Easy) {
        levelSaveData = levelSaveContainer.easyData;
      }
      else if (difficulty == GameDifficulty.Normal) {
        levelSaveData = levelSaveContainer.normalData;
      }
      return levelSaveData.IsBestCompletionTime(completionTime);
    }
    // A level with no entry makes any time the best. With an entry, IsBestCompletionTime also
    // returns true while the stored time is still negative.
    return true;
  }

  public static bool IsWorldCompleted(this WorldSaveData worldSaveData) {
    return worldSaveData.easyCompletionData.completed || worldSaveData.normalCompletionData.completed;
  }

  public static bool IsLevelCompleted(this WorldSaveData worldSaveData, int levelNumber) {

    WorldSaveData.LevelSaveDataContainer levelSaveContainer;
    if (worldSaveData.levelDataMap.TryGetValue(WorldSaveData.LevelKey(worldSaveData.worldPrefix, levelNumber), out levelSaveContainer)) {
      // A level counts as completed if either difficulty has a recorded time.
      return levelSaveContainer.easyData.IsCompleted() || levelSaveContainer.normalData.IsCompleted();
    }
    return false;
  }

  public static bool EarnedShipBadge(this WorldSaveData worldSaveData, string shipID) {
    // A badge counts if it was earned on either difficulty.
    return worldSaveData.easyCompletionData.completedShips.Contains(shipID) || worldSaveData.normalCompletionData.completedShips.Contains(shipID);
  }

  public static int TotalNumberOfShipBadges(this WorldSaveData worldSaveData) {
    return worldSaveData.ShipBadgesEarned().Count;
  }

  /// <summary>
  /// The union counts a ship completed on both difficulties once. Example: easy holds A and B and
  /// normal holds B and C, so the set has 3 entries.
  /// </summary>
  public static HashSet<string> ShipBadgesEarned(this WorldSaveData worldSaveData) {
    HashSet<string> result = new HashSet<string>();
    result.UnionWith(worldSaveData.easyCompletionData.completedShips);
    result.UnionWith(worldSaveData.normalCompletionData.completedShips);
    return result;
  }
}
