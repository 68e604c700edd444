/*
 * Stores three files under one directory chosen per platform: the user save data (the save slots)
 * and the settings, both as UTF-8 JSON through MiniJSON, and a statistics log that is appended
 * line by line. A shared instance, created on first access, holds the loaded user data and the
 * index of the selected slot. Slot access yields null until data is loaded and a slot is chosen.
 * The load, write and delete methods call their completion handler synchronously, with null on
 * success or the exception. Loading a missing file creates and writes defaults. After user data
 * loads, upgrade flags in slots 0–2 are brought up to the rank their MacGuffin totals require.
 * User data writes and deletes are bracketed by began/ended writing events.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

using UnityEngine;

public class SaveDataManager
{
  // Constants

  private static readonly string WindowsPersonalSubfolder = "LoversInADangerousSpacetime";
  /// <summary>
  /// Unlike the other two subfolders, this one is combined with HOME rather than with a documents
  /// or data folder.
  /// </summary>
  private static readonly string OSXPersonalSubfolder = "Library/Application Support/LoversInADangerousSpacetime";
  private static readonly string LinuxPersonalSubfolder = "LoversInADangerousSpacetime";

  private static readonly string UserSaveDataFilename = "save.dat";
  private static readonly string SettingsSaveDataFilename = "settings.dat";
  private static readonly string StatisticsLogFilename = "statistics_log.dat";

  /// <summary>
  /// This is a byte count, compared against FileInfo.Length. When the log is over it, the file is
  /// deleted before the next line is appended.
  /// </summary>
  private static readonly int MaximumStatisticsLogSize = 5000000;

  // Instance vars

  private static SaveDataManager _sharedInstance;
  /// <summary>
  /// Computed on the first access of saveDirectoryPath. It stays null on platforms the getter does
  /// not handle, and then every load, write and delete reports "Error getting save directory".
  /// </summary>
  private static string _saveDirectoryPath;

  /// <summary>
  /// Null until a load succeeds, and again after UnloadUserSaveData or after a load whose data
  /// fails to deserialize.
  /// </summary>
  public UserSaveData currentLoadedUserSaveData { get; private set; }

  /// <summary>
  /// -1 means no slot is selected. SetCurrentSaveSlot accepts only 0 to 2.
  /// </summary>
  private int currentSaveSlotIndex = -1;
  public SaveSlot currentSaveSlot {
    get {
      if (currentLoadedUserSaveData == null
      || currentSaveSlotIndex < 0) {
        return null;
      }
      SaveSlot result = currentLoadedUserSaveData.GetSaveSlot(currentSaveSlotIndex);
      if (result == null) {
        // If the loaded data has no slot at this index, reading the property asks it to create
        // one. The new slot only reaches disk on a later WriteUserSaveData.
        result = currentLoadedUserSaveData.CreateSaveSlot(currentSaveSlotIndex);
      }
      return result;
    }
  }

  // Lifecycle

  void loadUserSaveData(Action<Exception> completionHandler) {

    if (saveDirectoryPath == null) {
      completionHandler(new Exception("Error getting save directory"));
      return;
    }

    // saveDirectoryPath may also create the directory as a side effect.
    string savePath = Path.Combine(saveDirectoryPath, UserSaveDataFilename);

    // Create new savedata file if didn't exist
    if (!File.Exists(savePath)) {
      // The default data is assigned before the write, so it stays loaded even if the write fails.
      // The handler then receives the write's exception.
      currentLoadedUserSaveData = new UserSaveData();
      WriteUserSaveData((Exception exception) => {
        completionHandler(exception);
      });
      return;
    }

    // Load existing savedata file
    try {
      byte[] dataBytes = File.ReadAllBytes(savePath);
      string dataString = Encoding.UTF8.GetString(dataBytes);
      // If the JSON root is not an object, the as-cast gives null, and that null is passed to
      // CreateFromDictionary.
      Dictionary<string, object> dataDictionary = MiniJSON.Json.Deserialize(dataString) as Dictionary<string, object>;

      currentLoadedUserSaveData = UserSaveData.CreateFromDictionary(dataDictionary);
      // On this path the previously loaded data has already been replaced by null, so nothing
      // stays loaded.
      if (currentLoadedUserSaveData == null) {
        completionHandler(new Exception("Unable to deserialize save data"));
        return;
      }

      completionHandler(null);
    }
    catch (Exception exception) {
      // If reading or parsing throws, the field keeps the value it had before this call.
      completionHandler(exception);
    }
  }

  void writeUserSaveData(Action<Exception> completionHandler) {

    if (currentLoadedUserSaveData == null) {
      completionHandler(new Exception("No save data loaded"));
      return;
    }

    if (saveDirectoryPath == null) {
      completionHandler(new Exception("Error getting save directory"));
      return;
    }

    string savePath = Path.Combine(saveDirectoryPath, UserSaveDataFilename);

    try {
      // Every exit after this point raises UserDataEndedWritingEvent once: on a serialization
      // failure, on success, or from the catch block. Listeners therefore always see the began
      // event paired with an ended event.
      EventManager.SharedInstance.Raise(new UserDataBeganWritingEvent());

      Dictionary<string, object> dataDictionary = currentLoadedUserSaveData.ToDictionary();
      string dataString = MiniJSON.Json.Serialize(dataDictionary);

      if (dataString == null) {
        EventManager.SharedInstance.Raise(new UserDataEndedWritingEvent());
        completionHandler(new Exception("Unable to serialize save data"));
        return;
      }
      byte[] dataBytes = Encoding.UTF8.GetBytes(dataString);

      // WriteAllBytes replaces the whole file rather than appending.
      File.WriteAllBytes(savePath, dataBytes);

      EventManager.SharedInstance.Raise(new UserDataEndedWritingEvent());

      completionHandler(null);

    }
    catch (Exception exception) {
      EventManager.SharedInstance.Raise(new UserDataEndedWritingEvent());
      completionHandler(exception);
    }
  }

  void deleteUserSaveData(Action<Exception> completionHandler) {

    // Save data is being removed, so unload it from memory
    UnloadUserSaveData();
    if (saveDirectoryPath == null) {
      completionHandler(new Exception("Error getting save directory"));
      return;
    }

    string savePath = Path.Combine(saveDirectoryPath, UserSaveDataFilename);

    // A missing file counts as success, and no writing events are raised.
    if (File.Exists(savePath)) {
      try {
        EventManager.SharedInstance.Raise(new UserDataBeganWritingEvent());
        File.Delete(savePath);

        EventManager.SharedInstance.Raise(new UserDataEndedWritingEvent());
        completionHandler(null);
      }
      catch (Exception exception) {
        EventManager.SharedInstance.Raise(new UserDataEndedWritingEvent());
        completionHandler(exception);
      }
    }
    else {
      completionHandler(null);
    }
  }

  void loadSettingsSaveData(Action<SettingsSaveData, Exception> completionHandler) {

    if (saveDirectoryPath == null) {
      // The settings loader always hands back a usable SettingsSaveData, falling back to defaults
      // on any failure, along with the error.
      completionHandler(new SettingsSaveData(), new Exception("Error getting settings save directory"));
      return;
    }

    string savePath = Path.Combine(saveDirectoryPath, SettingsSaveDataFilename);

    // Create new savedata file if didn't exist
    if (!File.Exists(savePath)) {
      SettingsSaveData settings = new SettingsSaveData();
      // The handler gets the same default object that was written, plus any write exception.
      WriteSettingsSaveData(settings, (Exception exception) => {
        completionHandler(settings, exception);
      });
      return;
    }

    // Load existing savedata file
    try {
      byte[] dataBytes = File.ReadAllBytes(savePath);
      string dataString = Encoding.UTF8.GetString(dataBytes);
      Dictionary<string, object> dataDictionary = MiniJSON.Json.Deserialize(dataString) as Dictionary<string, object>;

      SettingsSaveData settings = SettingsSaveData.CreateFromDictionary(dataDictionary);
      if (settings == null) {
        completionHandler(new SettingsSaveData(), new Exception("Unable to deserialize settings data"));
        return;
      }

      completionHandler(settings, null);
    }
    catch (Exception exception) {
      completionHandler(new SettingsSaveData(), exception);
    }
  }

  /// <summary>
  /// Unlike the user data writes, settings writes raise no writing events.
  /// </summary>
  void writeSettingsSaveData(SettingsSaveData settings, Action<Exception> completionHandler) {

    if (settings == null) {
      completionHandler(new Exception("No settings data loaded"));
      return;
    }

    if (saveDirectoryPath == null) {
      completionHandler(new Exception("Error getting settings save directory"));
      return;
    }

    string savePath = Path.Combine(saveDirectoryPath, SettingsSaveDataFilename);

    try {
      Dictionary<string, object> dataDictionary = settings.ToDictionary();
      string dataString = MiniJSON.Json.Serialize(dataDictionary);

      if (dataString == null) {
        completionHandler(new Exception("Unable to serialize settings data"));
        return;
      }
      byte[] dataBytes = Encoding.UTF8.GetBytes(dataString);

      File.WriteAllBytes(savePath, dataBytes);

      completionHandler(null);
    }
    catch (Exception exception) {
      completionHandler(exception);
    }
  }

  void deleteSettingsSaveData(Action<Exception> completionHandler) {

    if (saveDirectoryPath == null) {
      completionHandler(new Exception("Error getting settings save directory"));
      return;
    }

    string savePath = Path.Combine(saveDirectoryPath, SettingsSaveDataFilename);

    if (File.Exists(savePath)) {
      try {
        File.Delete(savePath);
        completionHandler(null);
      }
      catch (Exception exception) {
        completionHandler(exception);
      }
    }
    else {
      completionHandler(null);
    }
  }

  // Set directory path on first access only, so the app doesn't have to always check if the directory exists;
  // it's assumed the app is the only thing writing to this directory
  public static string saveDirectoryPath
  {
    get 
    {
      // The platform path is resolved once and cached. On Linux, if XDG_DATA_HOME is unset and
      // HOME is /home/u, the result is /home/u/.local/share/ followed by the subfolder.
      if (_saveDirectoryPath == null) {
      
        if (Application.platform == RuntimePlatform.OSXPlayer
        ||  Application.platform == RuntimePlatform.OSXEditor) {
          _saveDirectoryPath = Path.Combine(Environment.GetEnvironmentVariable("HOME"), OSXPersonalSubfolder);        
        }

        else if ((Application.platform == RuntimePlatform.WindowsPlayer
          ||      Application.platform == RuntimePlatform.WindowsEditor)) {
          _saveDirectoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), WindowsPersonalSubfolder);        
        }

        else if (Application.platform == RuntimePlatform.LinuxPlayer) {
          string XDG_DATA_HOME = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
          // XDG Base Directory Specification: if this environment variable is empty, default to ~/.local/share/
          if (string.IsNullOrEmpty(XDG_DATA_HOME)) {
            XDG_DATA_HOME = Path.Combine(Environment.GetEnvironmentVariable("HOME"), ".local/share");
          }
          _saveDirectoryPath = Path.Combine(XDG_DATA_HOME, LinuxPersonalSubfolder);
        }
      }
        
      // If the savedata folder doesn't exist, create it
      if (_saveDirectoryPath != null && !Directory.Exists(_saveDirectoryPath)) {
        Directory.CreateDirectory(_saveDirectoryPath);
      }

      return _saveDirectoryPath;
    }
  }

  /// <summary>
  /// Returns the raw file text without parsing it, "No file found" when the file is absent, and
  /// rethrows read errors.
  /// </summary>
  public static string DEBUG_GetFormattedUserSaveData() {
    if (saveDirectoryPath == null) {
      throw new Exception("No save directory path");
    }

    string savePath = Path.Combine(saveDirectoryPath, UserSaveDataFilename);

    if (File.Exists(savePath)) {
      try {
        byte[] dataBytes = File.ReadAllBytes(savePath);
        string dataString = Encoding.UTF8.GetString(dataBytes);
        return dataString;
      }
      catch (Exception exception) {
        throw exception;
      }
    }

    return "No file found";
  }

  public static string DEBUG_GetFormattedSettingsSaveData() {
    if (saveDirectoryPath == null) {
      throw new Exception("No save directory path");
    }

    string savePath = Path.Combine(saveDirectoryPath, SettingsSaveDataFilename);

    if (File.Exists(savePath)) {
      try {
        byte[] dataBytes = File.ReadAllBytes(savePath);
        string dataString = Encoding.UTF8.GetString(dataBytes);
        return dataString;
      }
      catch (Exception exception) {
        throw exception;
      }
    }

    return "No file found";
  }

  /// <summary>
  /// Replaces the in-memory data only. It touches neither the disk nor the selected slot index.
  /// </summary>
  public void DEBUG_ForceSetUserSaveData(UserSaveData userSaveData) {
    this.currentLoadedUserSaveData = userSaveData;
  }

  public static SaveDataManager SharedInstance
  {
    get
    {
      if (_sharedInstance == null) {
        _sharedInstance = new SaveDataManager();
      }
      return _sharedInstance;
    }
  }

  public void CleanUp() {
  }

  // Public methods

  public void LoadUserSaveData(Action<Exception> completionHandler) {
    // Load in from file
    loadUserSaveData((Exception exception) => {
      // When loading fails, slot validation is skipped and the error goes straight to the caller.
      if (exception != null) {
        completionHandler(exception);
        return;
      }

      // The repairs happen in memory only. They persist only when the caller later writes the user
      // data.
      if (currentLoadedUserSaveData != null) {
        validateSaveSlot(currentLoadedUserSaveData.GetSaveSlot(0));
        validateSaveSlot(currentLoadedUserSaveData.GetSaveSlot(1));
        validateSaveSlot(currentLoadedUserSaveData.GetSaveSlot(2));
      }

      completionHandler(exception);
      return;

    });
  }

  /// <summary>
  /// Raises the number of unlocked upgrades to the rank's integer value for the slot's MacGuffin
  /// total, enabling missing flags in a fixed order: turrets, yamato, shield, engine, divorcedShip,
  /// rotatingShip, powerShip, metalShip, beamShip. Example: with turrets and shield set (two
  /// unlocked) and a rank value of 4, the first pass sets yamato and the second sets engine.
  /// </summary>
  void validateSaveSlot(SaveSlot saveSlot) {
    // Resolve any issues with save data integrity (this can happen with older versions of the game
    // where the max number of mac guffins that can be collected was lower)

    if (saveSlot == null) {
      return;
    }

    // selectedUpgrades is modified in place on the slot.
    UpgradeSaveData upgradeSaveData = saveSlot.globalData.selectedUpgrades;
    int numberOfUpgrades = upgradeSaveData.GetNumberOfUpgradesUnlocked();
    UpgradeManager.Rank requiredNumberOfUpgrades = UpgradeManager.GetRank(saveSlot.GetMaximumNumberOfMacGuffinsCollected());

    while (numberOfUpgrades < (int)requiredNumberOfUpgrades) {
      if (!upgradeSaveData.turrets) {
        upgradeSaveData.turrets = true;
      }
      else if (!upgradeSaveData.yamato) {
        upgradeSaveData.yamato = true;
      }
      else if (!upgradeSaveData.shield) {
        upgradeSaveData.shield = true;
      }
      else if (!upgradeSaveData.engine) {
        upgradeSaveData.engine = true;
      }
      else if (!upgradeSaveData.divorcedShip) {
        upgradeSaveData.divorcedShip = true;
      }
      else if (!upgradeSaveData.rotatingShip) {
        upgradeSaveData.rotatingShip = true;
      }
      else if (!upgradeSaveData.powerShip) {
        upgradeSaveData.powerShip = true;
      }
      else if (!upgradeSaveData.metalShip) {
        upgradeSaveData.metalShip = true;
      }
      else if (!upgradeSaveData.beamShip) {
        upgradeSaveData.beamShip = true;
      }
      // The count is recomputed from the flags after each change rather than incremented.
      numberOfUpgrades = upgradeSaveData.GetNumberOfUpgradesUnlocked();
    }
  }

  public void WriteUserSaveData(Action<Exception> completionHandler) {
    writeUserSaveData(completionHandler);
  }

  public void DeleteUserSaveData(Action<Exception> completionHandler) {
    deleteUserSaveData(completionHandler);
  }

  /// <summary>
  /// Removes the save data from memory, intended to be used after the user has switched to another save slot.
  /// </summary>
  public void UnloadUserSaveData() {
    // The slot index is reset as well, so currentSaveSlot returns null afterwards.
    UnsetCurrentSaveSlot();
    currentLoadedUserSaveData = null;
  }

  public void SetCurrentSaveSlot(int index) {
    // This range matches the three slots that LoadUserSaveData validates.
    if (index < 0 || index > 2) {
      throw new ArgumentException("Save slot index must be between 0 and 2");
    }
    currentSaveSlotIndex = index;
  }

  public void UnsetCurrentSaveSlot() {
    currentSaveSlotIndex = -1;
  }

  public void LoadSettingsSaveData(Action<SettingsSaveData, Exception> completionHandler) {
    loadSettingsSaveData(completionHandler);
  }

  public void WriteSettingsSaveData(SettingsSaveData settings, Action<Exception> completionHandler) {
    writeSettingsSaveData(settings, completionHandler);
  }

  public void DeleteSettingsSaveData(Action<Exception> completionHandler) {
    deleteSettingsSaveData(completionHandler);
  }

  /// <summary>
  /// Static, so it works without the shared instance. The size check runs before the append, so the
  /// file can exceed the limit by one entry. Errors are only logged, and the handler is always
  /// given null.
  /// </summary>
  public static void SaveStatisticsLog(string logString, Action<Exception> completionHandler) {

    string savePath = Path.Combine(saveDirectoryPath, StatisticsLogFilename);

    // If file is oversized, delete it and start from scratch
    if (File.Exists(savePath)) {
      FileInfo statisticsInfo = new FileInfo(savePath);
      if (statisticsInfo.Length > MaximumStatisticsLogSize) {
        try {
          statisticsInfo.Delete();
        }
        catch (Exception exception) {
          Debugger.LogWarningAlways("Error deleting oversized statistics log: " + exception);
        }
      }
    }

    try {
      File.AppendAllText(savePath, logString + Environment.NewLine);
    }
    catch (Exception exception) {
      Debugger.LogErrorAlways("Error writing statistics log: " + exception);
    }

    if (completionHandler != null) {
      completionHandler(null);
    }
  }
}
