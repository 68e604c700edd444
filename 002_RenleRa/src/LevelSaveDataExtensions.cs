/// <summary>
/// Records one finished run into a level's save record, keeping only best values: the highest
/// MacGuffin count, the fastest time, and the fastest time among runs that collected every
/// MacGuffin. A negative stored time means no run has been recorded yet. Because of that,
/// IsCompleted reports false and IsBestCompletionTime accepts any time.
/// </summary>
public static class LevelSaveDataExtensions
{

  // Data management

  public static void SaveLevelData(this LevelSaveData levelSaveData, int numberOfMacGuffinsAcquired, double completionTime) {

    if (numberOfMacGuffinsAcquired > levelSaveData.maximumNumberOfMacGuffinsAcquired) {
      levelSaveData.maximumNumberOfMacGuffinsAcquired = numberOfMacGuffinsAcquired;
    }

    if (levelSaveData.minimumCompletionTime < 0 || completionTime < levelSaveData.minimumCompletionTime) {
      levelSaveData.minimumCompletionTime = completionTime;
    }

    // The all-MacGuffins record only counts runs whose count equals the per-level maximum exactly.
    if (numberOfMacGuffinsAcquired == MacGuffinDistribution.MaximumNumberOfMacGuffinsPerLevel) {
      if (levelSaveData.minimumCompletionTimeAllMacGuffins < 0 || completionTime < levelSaveData.minimumCompletionTimeAllMacGuffins) {
        levelSaveData.minimumCompletionTimeAllMacGuffins = completionTime;
      }
    }
  }

  public static bool IsCompleted(this LevelSaveData levelSaveData) {
    return levelSaveData.minimumCompletionTime >= 0;
  }

  public static bool IsBestCompletionTime(this LevelSaveData levelSaveData, double completionTime) {
    return levelSaveData.minimumCompletionTime < 0 || completionTime < levelSaveData.minimumCompletionTime;
  }
}
