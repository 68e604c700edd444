using UnityEngine;

/// <summary>
/// Raised when a player starts holding the switch button that shows the AI overlay.
/// </summary>
public class PlayerPressedAIOverlayButtonEvent : GameEvent
{
	public GameObject player;

	public PlayerPressedAIOverlayButtonEvent(GameObject player)
	{
		this.player = player;
	}
}
