/*
 * Keeps each colour group of a tile's buttons, held under three container transforms, in one
 * shared state. Start subscribes to every ButtonController directly under the containers. When one
 * button changes, the same state is pushed to all buttons of that colour, then a colour-level
 * event is raised for listeners such as doors. ChangeButtonsState is also called directly by
 * TileButtonTrigger. With oneButtonTriggeredAtATime set, triggering one colour forces the other
 * two to NotTriggered.
 */
using UnityEngine;

public class TileButtonHandler : MonoBehaviour
{
	public delegate void ButtonStateChangedEventHandler(ButtonColor color, ButtonState newState);
	/// <summary>
	/// This is a plain delegate field, not an event, so listeners attach with += and -=; assigning
	/// with = would replace every other listener.
	/// </summary>
	public ButtonStateChangedEventHandler ButtonStateChangedEvent;

	public Transform redButtonsContainer;
	public Transform greenButtonsContainer;
	public Transform blueButtonsContainer;

	public bool oneButtonTriggeredAtATime = false;



	private void Start()
	{
		registerButtons(redButtonsContainer);
		registerButtons(greenButtonsContainer);
		registerButtons(blueButtonsContainer);
	}

	private void OnDestroy()
	{
		unregisterButtons(redButtonsContainer);
		unregisterButtons(greenButtonsContainer);
		unregisterButtons(blueButtonsContainer);
	}

	public void ChangeButtonsState(ButtonColor buttonColor, ButtonState state)
	{
		// First, figure out what container of buttons to act on.
		Transform buttonsContainer = buttonsContainerForColor(buttonColor);
		
		// For None or an unassigned container nothing changes and no event fires.
		if (buttonsContainer == null)
		{
			return;
		}

		// Now change the button state of all buttons in the container.
		foreach (Transform button in buttonsContainer)
		{
			// triggerEvent false stops each button from calling back into
			// buttonStateChangedEventHandler and recursing.
			button.GetComponent<ButtonController>().SetButtonState(state, false);
		}

		// And finally fire the event.
		if ( ButtonStateChangedEvent != null )
		{
			ButtonStateChangedEvent(buttonColor, state);
		}
	}

	private void registerButtons(Transform buttonsContainer)
	{
		if (buttonsContainer == null)
		{
			return;
		}

		// Only direct children of the container are registered.
		foreach (Transform button in buttonsContainer)
		{
			ButtonController buttonController = button.GetComponent<ButtonController>();
			if ( buttonController != null )
			{
				buttonController.ButtonStateChangedEvent += buttonStateChangedEventHandler;
			}
		}
	}

	private void unregisterButtons(Transform buttonsContainer)
	{
		if (buttonsContainer == null)
		{
			return;
		}

		foreach (Transform button in buttonsContainer)
		{
			ButtonController buttonController = button.GetComponent<ButtonController>();
			if ( buttonController != null )
			{
				buttonController.ButtonStateChangedEvent -= buttonStateChangedEventHandler;
			}
		}
	}

	private Transform buttonsContainerForColor(ButtonColor color)
	{
		switch (color)
		{
			case ButtonColor.Red:
				return redButtonsContainer;
			case ButtonColor.Green:
				return greenButtonsContainer;
			case ButtonColor.Blue:
				return blueButtonsContainer;
			// None and any unlisted value both map to no container.
			case ButtonColor.None:
				return null;
			default:
				return null;
		}
	}

	private void buttonStateChangedEventHandler(GameObject changedButton, ButtonState newState, ButtonState previousState)
	{
		ButtonController changedButtonController = changedButton.GetComponent<ButtonController>();
		ChangeButtonsState(changedButtonController.buttonColor, newState);

		// Example: Green becomes Triggered, all green buttons follow and the Green event fires.
		// Then red and blue are each set to NotTriggered, and each raises its own NotTriggered
		// event, even if already untriggered, unless its container is unassigned.
		if (oneButtonTriggeredAtATime && newState == ButtonState.Triggered)
		{
			if (changedButtonController.buttonColor != ButtonColor.Red)
			{
				ChangeButtonsState(ButtonColor.Red, ButtonState.NotTriggered);
			}
			if (changedButtonController.buttonColor != ButtonColor.Green)
			{
				ChangeButtonsState(ButtonColor.Green, ButtonState.NotTriggered);
			}
			if (changedButtonController.buttonColor != ButtonColor.Blue)
			{
				ChangeButtonsState(ButtonColor.Blue, ButtonState.NotTriggered);
			}
		}
	}
}
