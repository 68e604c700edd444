/*
 * Holds a level's inspector-assigned fauna group objects and three objects whose components
 * describe encounter options, and hands them out on request. GetFaunaGroup maps an enum value to
 * one field of faunaGroups. The Random methods read every WaveEncounterProperties or
 * PlanetEncounterProperties component on the matching object and draw one with
 * RandomWeightedValue.
 */
using UnityEngine;
using System;

public class BiomeController : MonoBehaviour {

    [Serializable]
    public class FaunaGroups {
        public GameObject skyAFaunaGroup;
        public GameObject skyBFaunaGroup;
        public GameObject terrainAFaunaGroup;
        public GameObject terrainBFaunaGroup;

        public GameObject customAFaunaGroup;
        public GameObject customBFaunaGroup;
    }

    /// <summary>
    /// Values are grouped in hundreds, but GetFaunaGroup switches on the named members, so only
    /// these six values resolve.
    /// </summary>
    public enum FaunaGroupType {
        SkyA = 0,
        SkyB = 1,
        TerrainA = 100,
        TerrainB = 101,
        CustomA = 200,
        CustomB = 201,
    }

    public FaunaGroups faunaGroups;

    public GameObject arenaWavePropertiesObject;
    public GameObject jailWavePropertiesObject;
    public GameObject planetWavePropertiesObject;

    /// <summary>
    /// Any other integer cast to FaunaGroupType falls to default and yields null, as does a field
    /// left unassigned.
    /// </summary>
    public GameObject GetFaunaGroup(FaunaGroupType faunaGroupType) {
        switch (faunaGroupType) {
            case FaunaGroupType.SkyA:
                return faunaGroups.skyAFaunaGroup;
            case FaunaGroupType.SkyB:
                return faunaGroups.skyBFaunaGroup;
            case FaunaGroupType.TerrainA:
                return faunaGroups.terrainAFaunaGroup;
            case FaunaGroupType.TerrainB:
                return faunaGroups.terrainBFaunaGroup;
            case FaunaGroupType.CustomA:
                return faunaGroups.customAFaunaGroup;
            case FaunaGroupType.CustomB:
                return faunaGroups.customBFaunaGroup;
            default:
                return null;
        }
    }

    WaveEncounterProperties _arenaWaveEncounterProperties;
    /// <summary>
    /// GetComponents runs on every call, so components added to or removed from the object at
    /// runtime are part of the next draw.
    /// </summary>
    public WaveEncounterProperties RandomArenaWaveEncounterProperties() {
        return arenaWavePropertiesObject.GetComponents<WaveEncounterProperties>().RandomWeightedValue();
    }

    WaveEncounterProperties _jailWaveEncounterProperties;
    public WaveEncounterProperties RandomJailWaveEncounterProperties() {
        return jailWavePropertiesObject.GetComponents<WaveEncounterProperties>().RandomWeightedValue();
    }

    PlanetEncounterProperties _planetEncounterProperties;
    public PlanetEncounterProperties RandomPlanetEncounterProperties() {
        return planetWavePropertiesObject.GetComponents<PlanetEncounterProperties>().RandomWeightedValue();
    }

}
