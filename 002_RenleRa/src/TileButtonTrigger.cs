/*
 * Drives the parent TileButtonHandler from the ship's hit sphere. Entering sets one list of
 * colours to Triggered and another to NotTriggered, and exiting does the same with its own two
 * lists. Trigger lists run before untrigger lists, so a colour in both ends NotTriggered. With
 * triggerOnce, enter and exit each act only the first time, tracked separately.
 */
using UnityEngine;

public class TileButtonTrigger : MonoBehaviour
{
	public bool triggerOnce = true;
	
	public ButtonColor[] buttonsToTriggerOnTriggerEnter;
	public ButtonColor[] buttonsToUntriggerOnTriggerEnter;
	
	public ButtonColor[] buttonsToTriggerOnTriggerExit;
	public ButtonColor[] buttonsToUntriggerOnTriggerExit;

	private bool triggerEnterCalled;
	private bool triggerExitCalled;

	private TileButtonHandler tileButtonHandler;

	private void Start()
	{
		// Only the direct parent is searched, unlike TileButtonListener, which also tries the
		// grandparent.
		tileButtonHandler = transform.parent.GetComponent<TileButtonHandler>();
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("ShipHitSphere"))
		{			
			if (triggerOnce && triggerEnterCalled)
			{
				return;
			}

			foreach (var buttonColor in buttonsToTriggerOnTriggerEnter)
			{
				tileButtonHandler.ChangeButtonsState(buttonColor, ButtonState.Triggered);
			}
			foreach (var buttonColor in buttonsToUntriggerOnTriggerEnter)
			{
				tileButtonHandler.ChangeButtonsState(buttonColor, ButtonState.NotTriggered);
			}

			triggerEnterCalled = true;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("ShipHitSphere"))
		{
			if (triggerOnce && triggerExitCalled)
			{
				return;
			}

			foreach (var buttonColor in buttonsToTriggerOnTriggerExit)
			{
				tileButtonHandler.ChangeButtonsState(buttonColor, ButtonState.Triggered);
			}
			foreach (var buttonColor in buttonsToUntriggerOnTriggerExit)
			{
				tileButtonHandler.ChangeButtonsState(buttonColor, ButtonState.NotTriggered);
			}

			triggerExitCalled = true;
		}
	}
}
