/*
 * Picks a biome prefab from the inspector-filled biomes array with RandomWeightedValue, which
 * reads each container's weight through its IWeighted weightValue.
 */
using UnityEngine;
using System;

public class BiomeChooser : MonoBehaviour {

    [Serializable]
    public class BiomeContainer : IWeighted {
        public float weight;
        public GameObject biome;

        public float weightValue {
            get {
                return weight;
            }
        }
    }

    public BiomeContainer[] biomes;

    public GameObject ChooseBiome() {
        return biomes.RandomWeightedValue().biome;
    }
}
