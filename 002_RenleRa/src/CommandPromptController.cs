/*
 * Shows either keyboard or gamepad button prompts for one player, depending on whether enough
 * joysticks are reported. It also writes that player's current keyboard bindings into the keyboard
 * prompt labels. The refresh runs on enable and then every frame while the parent CanvasGroup is
 * visible. Each refresh sets the mode, updates the labels in keyboard mode, and activates only the
 * current mode's prompt objects.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CommandPromptController : MonoBehaviour
{
	public enum CommandPromptMode
	{
		None,
		Keyboard,
		Gamepad
	}

	[Serializable]
	public class KeyboardControls
	{
		public GameObject selectKey;
		public GameObject backKey;
		public GameObject fireKey;
		public GameObject switchKey;
	}

	[Serializable]
	public class GamepadControls
	{
		public GameObject selectKey;
		public GameObject backKey;
		public GameObject fireKey;
		public GameObject switchKey;
	}

	public PlayerNumber playerNumber;
	public KeyboardControls keyboard;
	public GamepadControls gamepad;

	/// <summary>
	/// Starts as None but becomes Keyboard or Gamepad on the first refresh, since every refresh
	/// assigns one of those two.
	/// </summary>
	private CommandPromptMode currentMode;
	private CanvasGroup canvasGroup;

	void Start()
	{
		// The CanvasGroup found here gates the per-frame refresh in Update.
		canvasGroup = GetComponentInParent<CanvasGroup>();
	}

	void OnEnable()
	{
		refreshCommandPrompt();
	}

	void Update()
	{
		// Only check for input type while command prompt is visible
		if (canvasGroup.alpha > 0)
		{
			refreshCommandPrompt();
		}
	}

	private void refreshCommandPrompt()
	{
		var joystickNames = Input.GetJoystickNames ();

		// A player whose enum value is n needs at least n + 1 reported joystick names to get
		// gamepad prompts; otherwise it falls back to keyboard.
		if (joystickNames.Length >= (int)playerNumber + 1)
		{
			currentMode = CommandPromptMode.Gamepad;
		}
		else
		{
			currentMode = CommandPromptMode.Keyboard;
			// Labels are written before the objects are toggled, and only active keys are written.
			// So after switching from gamepad, the keyboard labels update on the next refresh once
			// the keys are active.
			setKeyboardControls();
		}

		keySetActive(keyboard.selectKey, currentMode == CommandPromptMode.Keyboard);
		keySetActive(keyboard.backKey, currentMode == CommandPromptMode.Keyboard);
		keySetActive(keyboard.fireKey, currentMode == CommandPromptMode.Keyboard);
		keySetActive(keyboard.switchKey, currentMode == CommandPromptMode.Keyboard);

		keySetActive(gamepad.selectKey, currentMode == CommandPromptMode.Gamepad);
		keySetActive(gamepad.backKey, currentMode == CommandPromptMode.Gamepad);
		keySetActive(gamepad.fireKey, currentMode == CommandPromptMode.Gamepad);
		keySetActive(gamepad.switchKey, currentMode == CommandPromptMode.Gamepad);
	}

	private void setKeyboardControls()
	{
		if (playerNumber == PlayerNumber.Player1)
		{
			if (GameObjectUtilities.NotNullAndActive(keyboard.selectKey))
			{
				// Player one's labels read the menu actions, while player two's read its own 2P
				// actions. Each shows the binding text returned for that action name.
				keyboard.selectKey.GetComponentInChildren<Text>().text = cInput.GetText("Submit Menu", 1);
			}

			if (GameObjectUtilities.NotNullAndActive(keyboard.backKey))
			{
				keyboard.backKey.GetComponentInChildren<Text>().text = cInput.GetText("Cancel Menu", 1);
			}

			if (GameObjectUtilities.NotNullAndActive(keyboard.switchKey))
			{
				keyboard.switchKey.GetComponentInChildren<Text>().text = cInput.GetText("1P Switch", 1);
			}

			if (GameObjectUtilities.NotNullAndActive(keyboard.fireKey))
			{
				keyboard.fireKey.GetComponentInChildren<Text>().text = cInput.GetText("1P Fire", 1);
			}
		}
		else if (playerNumber == PlayerNumber.Player2)
		{
			if (GameObjectUtilities.NotNullAndActive(keyboard.selectKey))
			{
				keyboard.selectKey.GetComponentInChildren<Text>().text = cInput.GetText("2P Jump", 1);
			}

			if (GameObjectUtilities.NotNullAndActive(keyboard.backKey))
			{
				keyboard.backKey.GetComponentInChildren<Text>().text = cInput.GetText("2P Back", 1);
			}

			if (GameObjectUtilities.NotNullAndActive(keyboard.switchKey))
			{
				keyboard.switchKey.GetComponentInChildren<Text>().text = cInput.GetText("2P Switch", 1);
			}

			if (GameObjectUtilities.NotNullAndActive(keyboard.fireKey))
			{
				keyboard.fireKey.GetComponentInChildren<Text>().text = cInput.GetText("2P Fire", 1);
			}
		}
	}

	private void keySetActive(GameObject key, bool active)
	{
		// SetActive is called only when the state differs, which keeps the every-frame refresh
		// cheap. Null slots are skipped.
		if (key != null && key.activeSelf != active)
		{
			key.SetActive(active);
		}
	}
}
