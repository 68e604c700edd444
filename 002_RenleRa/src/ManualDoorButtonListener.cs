/*
 * Ties one button to a set of doors and sibling buttons. When the button raises a state change,
 * Triggered opens every door and NotTriggered closes them all. Each sibling is then set to the
 * same state with triggerEvent false, so siblings show the change without raising their own events
 * or re-entering this handler. Start resolves the controller arrays from the configured objects.
 */
using UnityEngine;

public class ManualDoorButtonListener : MonoBehaviour
{
	public GameObject[] doors;
	public GameObject[] siblingButtons;
	
	private DoorController[] doorControllers;
	private ButtonController[] siblingButtonControllers;

	private void OnEnable()
	{
		GetComponent<ButtonController>().ButtonStateChangedEvent += buttonStateChangedEventHandler;
	}

	private void OnDisable()
	{
		GetComponent<ButtonController>().ButtonStateChangedEvent -= buttonStateChangedEventHandler;
	}

	private void Start()
	{
		doorControllers = new DoorController[doors.Length];
		for (int i = 0; i < doors.Length; i++)
		{
			doorControllers[i] = doors[i].GetComponent<DoorController>();
		}

		siblingButtonControllers = new ButtonController[siblingButtons.Length];
		for (int i = 0; i < siblingButtons.Length; i++)
		{
			siblingButtonControllers[i] = siblingButtons[i].GetComponent<ButtonController>();
		}
	}

	private void buttonStateChangedEventHandler(GameObject button, ButtonState newState, ButtonState previousState)
	{
		if (newState == ButtonState.Triggered)
		{
			foreach (var door in doorControllers)
			{
				door.Open(true);
			}
			foreach (var button2 in siblingButtonControllers)
			{
				button2.SetButtonState(newState, false);
			}
		}
		else if (newState == ButtonState.NotTriggered)
		{
			foreach (var door in doorControllers)
			{
				door.Close(true);
			}
			foreach (var button2 in siblingButtonControllers)
			{
				button2.SetButtonState(newState, false);
			}
		}
	}
}
