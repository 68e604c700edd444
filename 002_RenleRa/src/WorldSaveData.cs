/*
 * Holds one world's progress: a completion flag and a list of completed ship ids for each of the
 * easy and normal difficulties, plus per-level records keyed by LevelKey, each holding easy and
 * normal LevelSaveData. It converts to and from the string-keyed dictionaries that MiniJSON
 * serializes. CreateFromDictionary starts from defaults and passes each field by ref to JSONHelper
 * under its key.
 */
using System.Collections.Generic;

/// <summary>
/// The save data corresponding to a world.
/// </summary>
public class WorldSaveData
{
	public string worldPrefix;

	public CompletionData easyCompletionData;
	public CompletionData normalCompletionData;

	public Dictionary<string, LevelSaveDataContainer> levelDataMap;

	/// <summary>
	/// Used by CreateFromDictionary and chained by the public constructor. It makes the map and
	/// both CompletionData objects non-null before any field is read, but leaves worldPrefix null
	/// until it is read.
	/// </summary>
	private WorldSaveData() {
		levelDataMap = new Dictionary<string, LevelSaveDataContainer>();
		easyCompletionData = new CompletionData();
		normalCompletionData = new CompletionData();
	}

	public WorldSaveData(string worldPrefix) 
    : this() {
		this.worldPrefix = worldPrefix;
	}

	public static WorldSaveData CreateFromDictionary (Dictionary<string, object> dictionary) {
		WorldSaveData worldSaveData = new WorldSaveData();

    JSONHelper.GetString(ref worldSaveData.worldPrefix, "worldPrefix", dictionary);

    JSONHelper.GetObject<CompletionData>(ref worldSaveData.easyCompletionData, "easyCompletionData", CompletionData.CreateFromDictionary, dictionary);
    JSONHelper.GetObject<CompletionData>(ref worldSaveData.normalCompletionData, "normalCompletionData", CompletionData.CreateFromDictionary, dictionary);

    // Each level entry is built through LevelSaveDataContainer.CreateFromDictionary.
    JSONHelper.GetObjectDictionary<LevelSaveDataContainer>(ref worldSaveData.levelDataMap, "levelDataMap", LevelSaveDataContainer.CreateFromDictionary, dictionary);

		return worldSaveData;
	}

	public Dictionary<string, object> ToDictionary () {
		return new Dictionary<string, object>() {
      { "worldPrefix", worldPrefix },
      { "easyCompletionData", easyCompletionData.ToDictionary() },
      { "normalCompletionData", normalCompletionData.ToDictionary() },
      { "levelDataMap", levelDataMap.ProcessedCopy(
        delegate (string key, LevelSaveDataContainer originalValue) {
          return originalValue.ToDictionary();
        })
      },
    };
	}

  /// <summary>
  /// Plain concatenation with no separator: prefix "W" and level 12 give "W12".
  /// </summary>
  public static string LevelKey(string worldPrefix, int levelNumber) {
    return worldPrefix + levelNumber;
  }

  // Saved data classes

  /// <summary>
  /// Holds information about playing worlds at a given difficulty.
  /// </summary>
  public class CompletionData
  {
    /// <summary>
    /// Has the player ever completed this world?
    /// </summary>
    public bool completed;

    /// <summary>
    /// Ids of ships that completed this world at this difficulty. It is written out as this same
    /// list object.
    /// </summary>
    public List<string> completedShips;

    public CompletionData() {
      completedShips = new List<string>();
    }

    public static CompletionData CreateFromDictionary(Dictionary<string, object> dictionary) {
      CompletionData completionData = new CompletionData();
      JSONHelper.GetBool(ref completionData.completed, "completed", dictionary);
      // Each element is converted with an as-cast, so elements that are not strings become null.
      JSONHelper.GetPrimitiveList<string>(ref completionData.completedShips, "completedShips", obj => obj as string, dictionary);

      return completionData;
    }

    public Dictionary<string, object> ToDictionary() {
      return new Dictionary<string, object>() {
        { "completed", completed },
        { "completedShips", completedShips },
      };
    }
  }

  /// <summary>
  /// Holds information about difficulty-sensitive data for levels.
  /// </summary>
  public class LevelSaveDataContainer
  {
    public LevelSaveData easyData;
    public LevelSaveData normalData;

    /// <summary>
    /// Both difficulties always start with default records, so lookups can read either one without
    /// a null check.
    /// </summary>
    public LevelSaveDataContainer() {
      easyData = new LevelSaveData();
      normalData = new LevelSaveData();
    }

    public static LevelSaveDataContainer CreateFromDictionary (Dictionary<string, object> dictionary) {
      LevelSaveDataContainer levelSaveDataContainer = new LevelSaveDataContainer();

      JSONHelper.GetObject<LevelSaveData>(ref levelSaveDataContainer.easyData, "easyData", LevelSaveData.CreateFromDictionary, dictionary);
      JSONHelper.GetObject<LevelSaveData>(ref levelSaveDataContainer.normalData, "normalData", LevelSaveData.CreateFromDictionary, dictionary);

      return levelSaveDataContainer;
    }

    public Dictionary<string, object> ToDictionary () {
      return new Dictionary<string, object>() {
        { "easyData", easyData.ToDictionary() },
        { "normalData", normalData.ToDictionary() },
      };
    }
  }
}
