/*
 * Serializable player slot record. Its index and playerModels are not serialized.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerOnStage {
	public int index {get; set;}
	public PlayerNumber playerNumber;
	public GameObject playerSlide;
	[NonSerialized] public List<GameObject> playerModels = new List<GameObject>();
}
