/*
 * Serializable data for the campaign: a world has a prefix used for lookups and analytics level
 * labels, a display name key, a background prefab and an ordered array of levels, and each level
 * has a subtitle key and a details prefab.
 */
using UnityEngine;

[System.Serializable]
public class World {

    public string prefix;
    public string displayNameKey;
    public GameObject backgroundPrefab;
    public Level[] levels;

    public World(string prefix, string displayNameKey, GameObject backgroundPrefab, Level[] levels)
    {
        this.prefix = prefix;
        this.displayNameKey = displayNameKey;
        this.backgroundPrefab = backgroundPrefab;
        this.levels = levels;
    }
}

[System.Serializable]
public class Level
{
    public string levelSubtitleKey;
    public GameObject levelDetailsPrefab;

    public Level(string levelSubtitleKey, GameObject levelDetailsPrefab)
    {
        this.levelSubtitleKey = levelSubtitleKey;
        this.levelDetailsPrefab = levelDetailsPrefab;
    }
}
