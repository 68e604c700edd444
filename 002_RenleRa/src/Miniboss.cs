/*
 * Serializable pairing of a miniboss prefab with the object that marks where it spawns.
 */
using System;
using UnityEngine; 

[Serializable]
public class Miniboss {
	
	public GameObject prefab;
	public GameObject minibossSpawnPoint;
}
