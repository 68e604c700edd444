/*
 * A pod case opens only when both of its two buttons are triggered at the same time. Start
 * activates the left or right pair of button spawners, as buttonSide chooses, and applies
 * powerupMaterial. When each spawner is replaced by a real button, PlaceholderReplaced stores it
 * as top or bottom and subscribes to its state changes. The handler swaps each plane between
 * enabled and disabled materials. Once both buttons are Triggered, it locks them and starts
 * triggerCase, which hides the case, spawns triggeredPrefabs and powerupPrefab, then raises
 * PowerupPodCaseTriggeredEvent.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PowerupPodCaseButtonController : MonoBehaviour, IPlaceholderReplacementNotificationHandler
{
	/// <summary>
	/// Seconds between both buttons locking and the case opening.
	/// </summary>
	private static readonly float WaitTimeAfterTriggering = 0.25f;

	public enum ButtonSide
	{
		None,
		Left,
		Right
	}
	public ButtonSide buttonSide;
	public Material powerupMaterial;
	public GameObject powerupPrefab;

	public Renderer topPlaneRenderer;
	public Renderer bottomPlaneRenderer;
	public Material enabledMaterial;
	public Material disabledMaterial;

	public GameObject podCase;
	public Renderer powerupRenderer;

	[Serializable]
	public class ButtonSpawnerContainer
	{
		public GameObject topButton;
		public GameObject bottomButton;
	}
	public ButtonSpawnerContainer leftButtonSpawners;
	public ButtonSpawnerContainer rightButtonSpawners;

	public GameObject[] triggeredPrefabs;

	public delegate void PowerupPodCaseTriggered(GameObject powerupPodCase, GameObject spawnedPowerup);
	/// <summary>
	/// Subscribers receive this case's object and the powerup instance it spawned.
	/// </summary>
	public event PowerupPodCaseTriggered PowerupPodCaseTriggeredEvent;

	/// <summary>
	/// Filled only by PlaceholderReplaced; the state handler matches buttons against these.
	/// </summary>
	private GameObject topButton;
	private GameObject bottomButton;

	void Start()
	{
		// Stays null when buttonSide is None, since only Left and Right choose a spawner pair.
		ButtonSpawnerContainer buttonSpawners = null;
		if (buttonSide == ButtonSide.Left)
		{
			buttonSpawners = leftButtonSpawners;
		}
		else if (buttonSide == ButtonSide.Right)
		{
			buttonSpawners = rightButtonSpawners;
		}

		buttonSpawners.topButton.SetActive(true);
		buttonSpawners.bottomButton.SetActive(true);

		powerupRenderer.material = powerupMaterial;
	}

	IEnumerator triggerCase()
	{
		yield return new WaitForSeconds(WaitTimeAfterTriggering);

		podCase.SetActive(false);
		Vector3 spawnPoint = transform.GetComponent<Transform>().position;

		foreach (GameObject prefab in triggeredPrefabs)
		{
			// Each prefab uses the case's position and rotation, while the powerup below uses the
			// same position with identity rotation.
			Instantiate(prefab, spawnPoint, transform.GetComponent<Transform>().rotation);
		}

		GameObject powerup = Instantiate(powerupPrefab, spawnPoint, Quaternion.identity) as GameObject;
		// The null check covers the case with no subscribers.
		if (PowerupPodCaseTriggeredEvent != null)
		{
			PowerupPodCaseTriggeredEvent(gameObject, powerup);
		}
    }

    public void PlaceholderReplaced(GameObject placeholder, GameObject replacement)
    {
        // Both sides' spawners are checked, so the top/bottom role is found whichever side was
        // activated.
        if (placeholder == leftButtonSpawners.topButton || placeholder == rightButtonSpawners.topButton)
        {
			topButton = replacement;

			// give button extra resetTimerIfHitWhileTriggered
			ButtonController topButtonController = topButton.GetComponent<ButtonController>();
			topButtonController.resetTimerIfHitWhileTriggered = true;
        }
        else if (placeholder == leftButtonSpawners.bottomButton || placeholder == rightButtonSpawners.bottomButton)
        {
			bottomButton = replacement;

			// give button extra resetTimerIfHitWhileTriggered
			ButtonController bottomButtonController = bottomButton.GetComponent<ButtonController>();
			bottomButtonController.resetTimerIfHitWhileTriggered = true;
        }

		// Subscribes whichever branch matched; the handler changes planes only for the stored top
		// and bottom buttons.
		replacement.GetComponent<ButtonController>().ButtonStateChangedEvent += buttonStateChangedEventHandler;
    }

	private void buttonStateChangedEventHandler(GameObject button, ButtonState newState, ButtonState previousState)
	{
		if (newState == ButtonState.Triggered)
		{
			if (button == topButton)
			{
				topPlaneRenderer.sharedMaterial = enabledMaterial;
			}
			else if (button == bottomButton)
			{
				bottomPlaneRenderer.sharedMaterial = enabledMaterial;
			}

			// States are read directly from both controllers, so this passes only while both are
			// Triggered at once.
			if (topButton.GetComponent<ButtonController>().buttonState == ButtonState.Triggered &&
				bottomButton.GetComponent<ButtonController>().buttonState == ButtonState.Triggered)
			{
				// top button trigger
				ButtonController topButtonController = topButton.GetComponent<ButtonController>();
				// Unsubscribing first keeps the forced state changes below from re-entering this
				// handler and starting the coroutine again.
				topButtonController.ButtonStateChangedEvent -= buttonStateChangedEventHandler;
				// An infinite duration keeps the triggered timer from running out, so the button
				// stays Triggered after the reset below.
				topButtonController.triggeredTimer.TimerDuration = Mathf.Infinity;
				topButtonController.SetButtonState(ButtonState.NotTriggered, false);
				topButtonController.SetButtonState(ButtonState.Triggered, false);

				// bottom button trigger
				ButtonController bottomButtonController = bottomButton.GetComponent<ButtonController>();
				bottomButtonController.ButtonStateChangedEvent -= buttonStateChangedEventHandler;
				bottomButtonController.triggeredTimer.TimerDuration = Mathf.Infinity;
				bottomButtonController.SetButtonState(ButtonState.NotTriggered, false);
				bottomButtonController.SetButtonState(ButtonState.Triggered, false);

				// open the case
				StartCoroutine(triggerCase());
			}
		}
		else if (newState == ButtonState.NotTriggered)
		{
			// A button leaving Triggered switches its plane back to the disabled material.
			if (button == topButton)
			{
				topPlaneRenderer.sharedMaterial = disabledMaterial;
			}
			else if (button == bottomButton)
			{
				bottomPlaneRenderer.sharedMaterial = disabledMaterial;
			}
		}
	}
}
