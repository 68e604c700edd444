using UnityEngine;

/// <summary>
/// Raised when a player lets go of the switch button and the AI overlay hides.
/// </summary>
public class PlayerReleasedAIOverlayButtonEvent : GameEvent
{
	public GameObject player;

	public PlayerReleasedAIOverlayButtonEvent(GameObject player)
	{
		this.player = player;
	}
}
