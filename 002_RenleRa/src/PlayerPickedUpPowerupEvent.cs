using UnityEngine;

/// <summary>
/// Raised when a player picks up a crystal powerup.
/// </summary>
public class PlayerPickedUpPowerupEvent : GameEvent
{
	public GameObject player;
	public GameObject powerup;

	public PlayerPickedUpPowerupEvent(GameObject player, GameObject powerup)
	{
		this.player = player;
		this.powerup = powerup;
	}
}
