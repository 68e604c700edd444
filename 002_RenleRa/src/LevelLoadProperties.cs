/*
 * Holds a level's ship health and lists of powerup, present, crystal, crowbar-present and crowbar
 * placements, and converts them to and from nested string-keyed dictionaries. Each nested mapping
 * class has a private parameterless constructor used only by its own CreateFromDictionary, which
 * fills the fields key by key through JSONHelper, and a ToDictionary that writes the same keys
 * back. The outer CreateFromDictionary builds an instance with empty lists and hands it to
 * ApplyDictionaryValues. The campaign subclass runs the base ApplyDictionaryValues first and then
 * reads its own four keys, and its ToDictionary extends the base dictionary in the same way.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelLoadProperties {

  public float shipHealth;
  public List<PowerupMapping> powerups;
  public List<PresentMapping> presents;
  public List<CrystalMapping> crystals;
  public List<PresentMapping> crowbarPresents;
  public List<CrowbarMapping> crowbars;

  /// <summary>
  /// Every list starts empty rather than null, so the Add methods and ToDictionary work on a fresh
  /// instance; ApplyDictionaryValues receives the lists by ref and so may replace them.
  /// </summary>
  public LevelLoadProperties() {
    powerups = new List<PowerupMapping>();
    presents = new List<PresentMapping>();
    crystals = new List<CrystalMapping>();
    crowbarPresents = new List<PresentMapping>();
    crowbars = new List<CrowbarMapping>();
  }

  /// <summary>
  /// Associates a control station ID with a crystal grouping; GetTotalNumberOfSocketedGems counts
  /// the non-None crystals across these.
  /// </summary>
  public class PowerupMapping {
    public ControlStation.UniqueControlID controlID;
    public CrystalGrouping crystalGrouping;

    /// <summary>
    /// Private so that only CreateFromDictionary builds an instance with unset fields, which it
    /// then fills key by key.
    /// </summary>
    private PowerupMapping() {}
    public PowerupMapping(ControlStation.UniqueControlID controlID, CrystalGrouping crystalGrouping) {
      this.controlID = controlID;
      this.crystalGrouping = crystalGrouping;
    }

    public static PowerupMapping CreateFromDictionary(Dictionary<string, object> dictionary) {
      PowerupMapping powerupMapping = new PowerupMapping();
      // The enum travels as its int value, matching the (int) cast in ToDictionary.
      powerupMapping.controlID = (ControlStation.UniqueControlID)JSONHelper.GetInt32("controlID", dictionary, 0);
      // crystalGrouping is passed by ref so that JSONHelper can assign the object that
      // CrystalGrouping.CreateFromDictionary builds from the nested dictionary.
      JSONHelper.GetObject<CrystalGrouping>(ref powerupMapping.crystalGrouping, "crystalGrouping", CrystalGrouping.CreateFromDictionary, dictionary);
      return powerupMapping;
    }

    public Dictionary<string, object> ToDictionary() {
      Dictionary<string, object> dictionary = new Dictionary<string, object>();
      dictionary.Add("controlID", (int)controlID);
      // The grouping nests as its own dictionary; a null crystalGrouping throws
      // NullReferenceException here.
      dictionary.Add("crystalGrouping", crystalGrouping.ToDictionary());
      return dictionary;
    }
  }

  /// <summary>
  /// Used for both the presents and crowbarPresents lists: a target player and a world position.
  /// </summary>
  public class PresentMapping {
    public PlayerNumber targetPlayerNumber;
    public Vector3 position;

    private PresentMapping() {}
    public PresentMapping(PlayerNumber targetPlayerNumber, Vector3 position) {
      this.targetPlayerNumber = targetPlayerNumber;
      this.position = position;
    }

    public static PresentMapping CreateFromDictionary(Dictionary<string, object> dictionary) {
      PresentMapping presentMapping = new PresentMapping();
      presentMapping.targetPlayerNumber = (PlayerNumber)JSONHelper.GetInt32("targetPlayerNumber", dictionary, -1);
      // position is a struct field passed by ref, so the Vector3 that Vector3Serialization
      // produces is written straight into this instance.
      JSONHelper.GetObject<Vector3>(ref presentMapping.position, "position", Vector3Serialization.CreateFromDictionary, dictionary);
      return presentMapping;
    }

    public Dictionary<string, object> ToDictionary() {
      Dictionary<string, object> dictionary = new Dictionary<string, object>();
      dictionary.Add("targetPlayerNumber", (int)targetPlayerNumber);
      // The Vector3 nests as a dictionary through Vector3Serialization, which is the form
      // CreateFromDictionary reads back.
      dictionary.Add("position", Vector3Serialization.ToDictionary(position));
      return dictionary;
    }
  }

  public class CrystalMapping {
    public Vector3 position;
    public CrystalType crystalType;

    private CrystalMapping() { }
    public CrystalMapping(Vector3 position, CrystalType crystalType) {
      this.position = position;
      this.crystalType = crystalType;
    }

    public static CrystalMapping CreateFromDictionary(Dictionary<string, object> dictionary) {
      CrystalMapping crystalMapping = new CrystalMapping();
      JSONHelper.GetObject<Vector3>(ref crystalMapping.position, "position", Vector3Serialization.CreateFromDictionary, dictionary);
      crystalMapping.crystalType = (CrystalType)JSONHelper.GetInt32("crystalType", dictionary, 1);
      return crystalMapping;
    }

    public Dictionary<string, object> ToDictionary() {
      Dictionary<string, object> dictionary = new Dictionary<string, object>();
      dictionary.Add("position", Vector3Serialization.ToDictionary(position));
      dictionary.Add("crystalType", (int)crystalType);
      return dictionary;
    }
  }

  /// <summary>
  /// Only a position; GetTotalNumberOfCrowbarPresentsAndCrowbars counts these together with
  /// crowbarPresents.
  /// </summary>
  public class CrowbarMapping {
    public Vector3 position;

    private CrowbarMapping() { }
    public CrowbarMapping(Vector3 position) {
      this.position = position;
    }

    public static CrowbarMapping CreateFromDictionary(Dictionary<string, object> dictionary) {
      CrowbarMapping crowbarCrystalMapping = new CrowbarMapping();
      JSONHelper.GetObject<Vector3>(ref crowbarCrystalMapping.position, "position", Vector3Serialization.CreateFromDictionary, dictionary);
      return crowbarCrystalMapping;
    }

    public Dictionary<string, object> ToDictionary() {
      Dictionary<string, object> dictionary = new Dictionary<string, object>();
      dictionary.Add("position", Vector3Serialization.ToDictionary(position));
      return dictionary;
    }
  }

  /// <summary>
  /// Starts from the constructor so the lists begin empty, then fills the fields through
  /// ApplyDictionaryValues, which the subclass reuses.
  /// </summary>
  public static LevelLoadProperties CreateFromDictionary(Dictionary<string, object> dictionary) {
    LevelLoadProperties loadProperties = new LevelLoadProperties();
    ApplyDictionaryValues(loadProperties, dictionary);
    return loadProperties;
  }

  /// <summary>
  /// Protected static so the campaign subclass can run it on its own instance before it reads its
  /// extra keys. presents and crowbarPresents share PresentMapping.CreateFromDictionary under
  /// different keys.
  /// </summary>
  protected static void ApplyDictionaryValues(LevelLoadProperties loadProperties, Dictionary<string, object> dictionary) {
    JSONHelper.GetFloat(ref loadProperties.shipHealth, "shipHealth", dictionary);
    JSONHelper.GetObjectList<LevelLoadProperties.PowerupMapping>(ref loadProperties.powerups, "powerups", LevelLoadProperties.PowerupMapping.CreateFromDictionary, dictionary);
    JSONHelper.GetObjectList<LevelLoadProperties.PresentMapping>(ref loadProperties.presents, "presents", LevelLoadProperties.PresentMapping.CreateFromDictionary, dictionary);
    JSONHelper.GetObjectList<LevelLoadProperties.CrystalMapping>(ref loadProperties.crystals, "crystals", LevelLoadProperties.CrystalMapping.CreateFromDictionary, dictionary);
    JSONHelper.GetObjectList<LevelLoadProperties.PresentMapping>(ref loadProperties.crowbarPresents, "crowbarPresents", LevelLoadProperties.PresentMapping.CreateFromDictionary, dictionary);
    JSONHelper.GetObjectList<LevelLoadProperties.CrowbarMapping>(ref loadProperties.crowbars, "crowbars", LevelLoadProperties.CrowbarMapping.CreateFromDictionary, dictionary);
  }

  /// <summary>
  /// Virtual so the campaign subclass can add keys to the same dictionary. Each list maps its
  /// elements to their ToDictionary results through ProcessedCopy, under the same keys that
  /// ApplyDictionaryValues reads.
  /// </summary>
  public virtual Dictionary<string, object> ToDictionary() {
    return new Dictionary<string, object>() {
      { "shipHealth", shipHealth },
      { "powerups", powerups.ProcessedCopy((LevelLoadProperties.PowerupMapping mapping) => { return mapping.ToDictionary(); }) },
      { "presents", presents.ProcessedCopy((LevelLoadProperties.PresentMapping mapping) => { return mapping.ToDictionary(); }) },
      { "crystals", crystals.ProcessedCopy((LevelLoadProperties.CrystalMapping mapping) => { return mapping.ToDictionary(); }) },
      { "crowbarPresents", crowbarPresents.ProcessedCopy((LevelLoadProperties.PresentMapping mapping) => { return mapping.ToDictionary(); }) },
      { "crowbars", crowbars.ProcessedCopy((LevelLoadProperties.CrowbarMapping mapping) => { return mapping.ToDictionary(); }) },
    };
  }

  /// <summary>
  /// The Add methods append a new mapping with no duplicate check; AddPresent and AddCrowbarPresent
  /// build the same type but fill separate lists.
  /// </summary>
  public void AddPowerup(ControlStation.UniqueControlID uniqueControlID, CrystalGrouping crystalGrouping) {
    powerups.Add(new LevelLoadProperties.PowerupMapping(uniqueControlID, crystalGrouping));
  }

  public void AddPresent(PlayerNumber targetPlayerNumber, Vector3 position) {
    presents.Add(new LevelLoadProperties.PresentMapping(targetPlayerNumber, position));
  }

  public void AddCrystal(Vector3 position, CrystalType crystalType) {
    crystals.Add(new LevelLoadProperties.CrystalMapping(position, crystalType));
  }

  public void AddCrowbarPresent(PlayerNumber targetPlayerNumber, Vector3 position) {
    crowbarPresents.Add(new LevelLoadProperties.PresentMapping(targetPlayerNumber, position));
  }

  public void AddCrowbar(Vector3 position) {
    crowbars.Add(new LevelLoadProperties.CrowbarMapping(position));
  }

  /// <summary>
  /// Each grouping adds 0, 1 or 2, so groupings (A, None) and (B, C) give 3; an override grouping
  /// counts 2 because Override is not None. A null crystalGrouping on any entry throws.
  /// </summary>
  public int GetTotalNumberOfSocketedGems() {
    if (powerups == null)
      return 0;

    int num = 0;
    foreach (PowerupMapping powerup in powerups) {
      if (powerup.crystalGrouping.frontCrystalType != CrystalType.None)
        num++;
      if (powerup.crystalGrouping.backCrystalType != CrystalType.None)
        num++;
    }
    return num;
  }

  /// <summary>
  /// A null list adds 0; 2 crowbar presents and 3 crowbars return 5.
  /// </summary>
  public int GetTotalNumberOfCrowbarPresentsAndCrowbars() {
    int num = 0;
    if (crowbarPresents != null)
      num += crowbarPresents.Count;
    if (crowbars != null)
      num += crowbars.Count;
    return num;
  }
}

/// <summary>
/// Adds per-world campaign counters to the level data, stored in the same dictionary after the base
/// keys.
/// </summary>
public class CampaignLevelLoadProperties : LevelLoadProperties {
  public int numberOfMacGuffinsAcquiredInWorld;
  public double elapsedTimeInWorld;
  public int totalEnemiesDestroyed;
  public bool crystalSocketed;

  /// <summary>
  /// new hides the base factory, so calls through this type return a CampaignLevelLoadProperties
  /// while calls through LevelLoadProperties still reach the base one.
  /// </summary>
  public static new CampaignLevelLoadProperties CreateFromDictionary(Dictionary<string, object> dictionary) {
    CampaignLevelLoadProperties loadProperties = new CampaignLevelLoadProperties();
    // Overload resolution picks the CampaignLevelLoadProperties version below, which also reads
    // the base keys.
    ApplyDictionaryValues(loadProperties, dictionary);
    return loadProperties;
  }

  protected static void ApplyDictionaryValues(CampaignLevelLoadProperties loadProperties, Dictionary<string, object> dictionary) {
    // Named with the base class so the call does not resolve back to this overload; it fills the
    // shared keys on the same instance first.
    LevelLoadProperties.ApplyDictionaryValues(loadProperties, dictionary);
    JSONHelper.GetInt32(ref loadProperties.numberOfMacGuffinsAcquiredInWorld, "numberOfMacGuffinsAcquiredInWorld", dictionary);
    JSONHelper.GetDouble(ref loadProperties.elapsedTimeInWorld, "elapsedTimeInWorld", dictionary);
    JSONHelper.GetInt32(ref loadProperties.totalEnemiesDestroyed, "totalEnemiesDestroyed", dictionary);
    JSONHelper.GetBool(ref loadProperties.crystalSocketed, "crystalSocketed", dictionary);
  }

  public override Dictionary<string, object> ToDictionary() {
    // base.ToDictionary builds a new dictionary each call. Add throws if a key already exists, so
    // these names must stay distinct from the base keys.
    Dictionary<string, object> dictionary = base.ToDictionary();
    dictionary.Add("numberOfMacGuffinsAcquiredInWorld", numberOfMacGuffinsAcquiredInWorld);
    dictionary.Add("elapsedTimeInWorld", elapsedTimeInWorld);
    dictionary.Add("totalEnemiesDestroyed", totalEnemiesDestroyed);
    dictionary.Add("crystalSocketed", crystalSocketed);
    return dictionary;
  }
}
