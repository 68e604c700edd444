/*
 * Serializable settings for an asteroid field: its prefab, asteroid count and orbit speed.
 */
using UnityEngine;

[System.Serializable]
public class AsteroidFieldProperties
{
    public GameObject asteroidPrefab;
    public int numberOfAsteroids = 10;
    public float orbitSpeed = -0.1f;
}
