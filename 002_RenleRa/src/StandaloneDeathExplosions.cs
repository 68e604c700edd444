/*
 * Holds a list of DeathExplosion entries set in the inspector; it has no behaviour of its own.
 */
using UnityEngine;

public class StandaloneDeathExplosions : MonoBehaviour {
	public DeathExplosion[] deathExplosions;
}
