/*
 * Marks a spawn point with the PlayerNumber assigned to it in the inspector.
 */
using UnityEngine;

public class PlayerSpawnPointController : MonoBehaviour {
	public PlayerNumber Number;
}
