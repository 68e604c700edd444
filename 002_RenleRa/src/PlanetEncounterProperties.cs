/*
 * Holds designer data for a planet encounter: sets of waves keyed by the number of MacGuffins,
 * where each wave gives a range of enemy counts and the enemy prefabs to use. Its weight is
 * exposed through IWeighted.
 */
using UnityEngine;

public class PlanetEncounterProperties : MonoBehaviour, IWeighted {
    [System.Serializable]
    public class PlanetEncounterWavesContainer {
        public int numberOfMacGuffins;
        public PlanetEncounterWave[] waves;
    }

    [System.Serializable]
    public class PlanetEncounterWave {
        public Rangei numberOfEnemiesToSpawn;
        public GameObject[] enemyPrefabs;
    }

    public PlanetEncounterWavesContainer[] planetEncounterWaves;
    public float weight = 1.0f;

    public float weightValue {
        get { return weight; }
    }

    /// <summary>
    /// Returns the first container whose MacGuffin count matches exactly, or null when none does.
    /// </summary>
    public PlanetEncounterWavesContainer GetPlanetEncounterWavesContainer(int numberOfMacGuffins) {
        foreach (PlanetEncounterWavesContainer container in planetEncounterWaves) {
            if (container.numberOfMacGuffins == numberOfMacGuffins) {
                return container;
            }
        }
        return null;
    }
}
