using UnityEngine;

/// <summary>
/// Raised when a player takes a control station.
/// </summary>
public class PlayerEnteredStationEvent : GameEvent
{
	public GameObject player;
	public GameObject controlStation;

	public PlayerEnteredStationEvent(GameObject player, GameObject controlStation)
	{
		this.player = player;
		this.controlStation = controlStation;
	}
}
