using UnityEngine;

/// <summary>
/// Raised when a player lets go of a crystal powerup.
/// </summary>
public class PlayerDroppedPowerupEvent : GameEvent
{
	public GameObject player;
	public GameObject powerup;

	public PlayerDroppedPowerupEvent(GameObject player, GameObject powerup)
	{
		this.player = player;
		this.powerup = powerup;
	}
}
