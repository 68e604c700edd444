/*
 * Opens a debug menu when either player holds switch, fire, jump and back together for half a
 * second. On Windows, macOS and Linux players this only works if the CommandLineArg flag was
 * passed; other platforms skip that check. ShowDebug adds a navigation controller, pushes the
 * debug view and hands it the prefabs. CloseDebug destroys the controller, so holding the
 * combination can open the menu again.
 */
using UnityEngine;
using OldGui;

public class DebugController : MonoBehaviour
{
	public GameObject guiSkinContainerPrefab;
	public GameObject fpsCounterPrefab;
	public GameObject presentPrefab;
	public GameObject crowbarPrefab;
	public GameObject mapBottlePrefab;
    public GameObject macGuffinPrefab;

	static readonly float ShowTimerLength = 0.5f;
	static readonly string CommandLineArg = "-lovetester";

	OldGui.NavigationController navigationController;

	float timer;
	bool enabledViaCommandLine;

	void Start()
	{
		if (Application.platform == RuntimePlatform.WindowsPlayer
		    || Application.platform == RuntimePlatform.OSXPlayer
			|| Application.platform == RuntimePlatform.LinuxPlayer)
		{
			foreach (string arg in System.Environment.GetCommandLineArgs())
			{
				// The argument is lower-cased first, so the flag matches in any letter case.
				if (arg.ToLowerInvariant() == CommandLineArg)
				{
					enabledViaCommandLine = true;
					break;
				}
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (Application.platform == RuntimePlatform.WindowsPlayer
			|| Application.platform == RuntimePlatform.OSXPlayer
			|| Application.platform == RuntimePlatform.LinuxPlayer)
		{
			if (!enabledViaCommandLine)
				return;
		}

		if (navigationController == null)
		{
			if (buttonCheck(PlayerNumber.Player1) || buttonCheck(PlayerNumber.Player2))
			{
				// Time builds up only over consecutive frames with the combination held; at 60
				// frames per second it opens after about 30 frames.
				timer += Time.deltaTime;

				if (timer >= ShowTimerLength)
					ShowDebug();
			}
			else
				timer = 0;
		}
		else
			timer = 0;
	}

	public void ShowDebug()
	{
		navigationController = gameObject.AddComponent<OldGui.NavigationController>();
		navigationController.SetupGUISkin(guiSkinContainerPrefab);
		
		DebugViewController debugViewController = navigationController.Push<DebugViewController>();
		debugViewController.fpsCounterPrefab = fpsCounterPrefab;
		debugViewController.presentPrefab = presentPrefab;
		debugViewController.mapBottlePrefab = mapBottlePrefab;
		debugViewController.crowbarPrefab = crowbarPrefab;
        debugViewController.macGuffinPrefab = macGuffinPrefab;
	}

	public void CloseDebug()
	{
		Destroy(navigationController);
		navigationController = null;
	}

	bool buttonCheck(PlayerNumber playerNumber)
	{
		// All four buttons must be held; && stops at the first one that is up.
		return	Controls.GetButton(PlayerManager.ControlString(playerNumber, Controls.ControlsSwitchBaseName, false)) &&
			Controls.GetButton(PlayerManager.ControlString(playerNumber, Controls.ControlFireBaseName, false)) &&
			Controls.GetButton(PlayerManager.ControlString(playerNumber, Controls.ControlJumpBaseName, false)) &&
			Controls.GetButton(PlayerManager.ControlString(playerNumber, Controls.ControlBackBaseName, false));
	}
}
