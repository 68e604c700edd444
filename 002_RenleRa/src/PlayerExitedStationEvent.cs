using UnityEngine;

/// <summary>
/// Raised when a player leaves a control station.
/// </summary>
public class PlayerExitedStationEvent : GameEvent
{
	public GameObject player;
	public GameObject controlStation;

	public PlayerExitedStationEvent(GameObject player, GameObject controlStation)
	{
		this.player = player;
		this.controlStation = controlStation;
	}
}
