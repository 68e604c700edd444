/*
 * Serializable data listing explosions, each with a location, a rotation flag, prefabs and a
 * delay.
 */
using UnityEngine;
using System;

[Serializable]
public class DeathExplosion {
	public Vector3 location;
	public bool inheritRotation;
	public GameObject[] explosions;
	public float delay;
}

[Serializable]
public class DamageProperties {
	public DeathExplosion[] deathExplosions;
}
