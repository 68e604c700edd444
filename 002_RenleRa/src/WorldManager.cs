/*
 * Holds the configured worlds, searches them by prefix and adds up how many MacGuffins a world or
 * the whole game can hold. The attract-mode and tutorial worlds are not part of the search or the
 * totals.
 */
using UnityEngine;

public class WorldManager : MonoBehaviour
{
    #region World Prefixes

    public static readonly string UrsaMajorPrefix = "UrsaMajor";
    public static readonly string CetusPrefix = "Cetus";
    public static readonly string OrionPrefix = "Orion";
    public static readonly string KingCepheusPrefix = "KingCepheus";

    #endregion

    #region Exposed Properties

    public World attractModeWorld;
    public World tutorialWorld;
    public World[] worlds;

    #endregion

    #region Public Methods

    /// <summary>
    /// Linear search by exact prefix; returns the first match or null.
    /// </summary>
    public World GetWorldByPrefix(string prefix)
    {
        for (int i = 0; i < worlds.Length; i++)
        {
            if (worlds[i].prefix == prefix)
            {
                return worlds[i];
            }
        }

        return null;
    }

    public int MaximumNumberOfMacGuffinsAvailableInWorld(World world)
    {
        // Counts one level fewer than the array holds: 5 levels at a per-level maximum of 3 give
        // 12.
        return (world.levels.Length - 1) * MacGuffinDistribution.MaximumNumberOfMacGuffinsPerLevel;
    }

    public int MaximumNumberOfMacGuffinsAvailableInGame()
    {
        int count = 0;
        foreach (World world in worlds)
        {
            count += MaximumNumberOfMacGuffinsAvailableInWorld(world);
        }

        return count;
    }

    #endregion
}
