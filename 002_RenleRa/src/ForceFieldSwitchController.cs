/*
 * Declares two events with no payload and a force field that alternates which player it lets
 * through. When the allowed player's checker object leaves the trigger, the field raises
 * ForceFieldWillSwitchEvent and then ForceFieldDidSwitchEvent. Every enabled
 * ForceFieldSwitchController handles the first event by flipping its allowedPlayer between Player1
 * and Player2.
 */
using UnityEngine;

public class ForceFieldWillSwitchEvent : GameEvent {}
public class ForceFieldDidSwitchEvent : GameEvent {}

public class ForceFieldSwitchController : ForceFieldController {
	
	protected override void Start () {
		base.Start();
	}
	
	void OnEnable()
	{
		// Listen for force field switch notification
		EventManager.SharedInstance.AddListener<ForceFieldWillSwitchEvent>(forceFieldWillSwitchEventHandler);
	}
	
	void OnDisable()
	{
		// Deregister for events
		EventManager.SharedInstance.RemoveListener<ForceFieldWillSwitchEvent>(forceFieldWillSwitchEventHandler);
	}
	
	// Listen for force field switch
	
	private void forceFieldWillSwitchEventHandler (ForceFieldWillSwitchEvent e) {
		// Any value other than Player1 switches to Player1.
		if (allowedPlayer == PlayerNumber.Player1) {
			SetAllowedPlayer(PlayerNumber.Player2);
		}
		else {
			SetAllowedPlayer(PlayerNumber.Player1);
		}
	}
	
	void OnTriggerExit (Collider other) {
		if (other.CompareTag("PlayerChecker")) {

			// The checker collider's ForceFieldHandler points at the player, whose
			// PlayerController supplies the number that is compared.
			PlayerNumber number = other.GetComponent<ForceFieldHandler>().player.GetComponent<PlayerController>().Number;
			if (number == allowedPlayer) {
				EventManager.SharedInstance.Raise(new ForceFieldWillSwitchEvent());
				EventManager.SharedInstance.Raise(new ForceFieldDidSwitchEvent());
			}
		}
	}
}
