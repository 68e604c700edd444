/*
 * Event data that tags UI events with a player number. Axis events default to Player1 and carry a
 * sender; base events default to PlayerAll.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerAxisEventData : AxisEventData {
	public PlayerNumber playerNumber;
	public GameObject sender;

	public PlayerAxisEventData(EventSystem eventSystem) : base(eventSystem) {
		playerNumber = PlayerNumber.Player1;
	}
}

public class PlayerEventData : BaseEventData {
	public PlayerNumber playerNumber;

	public PlayerEventData(EventSystem eventSystem) : base(eventSystem) {
		playerNumber = PlayerNumber.PlayerAll;
	}
}
