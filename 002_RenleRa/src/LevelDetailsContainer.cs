/*
 * Groups per-level settings into serializable nested classes that are edited in the inspector.
 * Most of them are plain flags, key lists and clip lists. PowerupProperties also hands out powerup
 * prefabs, most special first, and uses up their counts as it goes. Its GenerateCopy method builds
 * separate containers so that handing out from a copy leaves the source counts unchanged.
 */
using UnityEngine;
using System;

/// <summary>
/// Stores level properties intended to be passed into a level controller on campaign level controller creation.
/// </summary>
public class LevelDetailsContainer : MonoBehaviour
{
    [Serializable]
    public class StartupProperties
    {
        public bool showWarpSafeRoom = true;
        public bool showShipWarpIn = true;
        public bool removeSpawnersNearStart = true;
    }

    [Serializable]
    public class HudProperties
    {
        public bool showMapBubble = false;
        public bool showFriendsCounter = true;
        public bool showMinimap = true;
    }

    [Serializable]
    public class PowerupProperties
    {
        public bool firstMapMarkerShowsClosestMacGuffin = false;

        [Serializable]
        public class PowerupPropertyContainer
        {
            public int specialness;
            public int numberAvailable;
            public GameObject prefab;
        }

        public PowerupPropertyContainer[] powerups;

        /// <summary>
        /// Builds a new container for each entry, so decrementing numberAvailable on the copy
        /// leaves the source untouched; prefab references are shared.
        /// firstMapMarkerShowsClosestMacGuffin is not copied and stays at its default of false.
        /// </summary>
        public static PowerupProperties GenerateCopy(PowerupProperties otherPowerupProperties)
        {
            PowerupProperties copy = new PowerupProperties();
            copy.powerups = new PowerupPropertyContainer[otherPowerupProperties.powerups.Length];
            for (int i = 0; i < otherPowerupProperties.powerups.Length; i++)
            {
                PowerupPropertyContainer otherContainer = otherPowerupProperties.powerups[i];
                PowerupPropertyContainer copiedContainer = new PowerupPropertyContainer();
                copiedContainer.specialness = otherContainer.specialness;
                copiedContainer.numberAvailable = otherContainer.numberAvailable;
                copiedContainer.prefab = otherContainer.prefab;
                copy.powerups[i] = copiedContainer;
            }
            return copy;
        }

        /// <summary>
        /// Per instance, so the powerups array is sorted on the first pop only and stays in that
        /// order afterwards.
        /// </summary>
        bool sorted = false;

        public GameObject PopPowerupPrefab()
        {
            if (!sorted)
            {
                // Sorts the array in place by specialness, highest first; for example, 1, 5, 3
                // becomes 5, 3, 1. Array.Sort is not stable, so entries with equal specialness can
                // swap places.
                Array.Sort(powerups, delegate(PowerupPropertyContainer container1, PowerupPropertyContainer container2) {
                    return container2.specialness.CompareTo(container1.specialness);
                });
                sorted = true;
            }

            GameObject prefab = null;

            // Takes the first container that still has stock and decrements its count. The result
            // is null once every count has reached zero.
            foreach (PowerupPropertyContainer container in powerups)
            {
                if (container.numberAvailable > 0)
                {
                    prefab = container.prefab;
                    container.numberAvailable--;
                    break;
                }
            }

            return prefab;
        }
    }
    [Serializable]
    public class MissionTextProperties
    {
        public string[] introLinesKeys;
        public string[] outroLinesKeys;
        public bool showLevelName = true;
    }

    [Serializable]
    public class MusicProperties
    {
        public AudioClip[] possibleTracks;
    }

    [Serializable]
    public class JailProperties
    {
        public bool floatingJailsHaveSoccerShields = false;
    }

    public StartupProperties startupProperties;
    public HudProperties hudProperties;
    public PowerupProperties powerupProperties;
    public MissionTextProperties missionTextProperties;
    public MusicProperties musicProperties;
    public JailProperties jailProperties;
}
