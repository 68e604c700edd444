/*
 * On Windows, macOS and Linux, loads the saved settings when bootstrap is about to start and
 * applies them in a coroutine. It also holds bootstrap back until that is done. The handler adds a
 * completion check to the BootstrapController first, then asks SaveDataManager for the settings,
 * and the load callback starts the coroutine. The check returns applicationComplete, which turns
 * true only after the settings are applied and a few more frames have passed. On any other
 * platform nothing is registered, so bootstrap does not wait for this component.
 */
using System.Collections;

using UnityEngine;

public class ApplySettings : MonoBehaviour
{
	/// <summary>
	/// Read by the bootstrap completion check every frame, and set only on the coroutine's last
	/// line.
	/// </summary>
	private bool applicationComplete = false;

	/// <summary>
	/// Each wait is one yield return null, so the coroutine spends three frames before applying and
	/// three more after.
	/// </summary>
	private static readonly int NumberOfFramesToWaitBeforeApplying = 3;
	private static readonly int NumberOfFramesToWaitAfterApplying = 3;

	// Utility Methods

	void OnEnable()
	{
		EventManager.SharedInstance.AddListener<BootstrapStartWillExecuteEvent>(bootstrapStartWillExecuteEventHandler);
	}

	void OnDisable()
	{
		EventManager.SharedInstance.RemoveListener<BootstrapStartWillExecuteEvent>(bootstrapStartWillExecuteEventHandler);
	}

	/// <summary>
	/// Steps run in a fixed order: idle frames, then visual, audio and other settings, then the
	/// cInput values, then idle frames again, and only then the completion flag.
	/// </summary>
	private IEnumerator applySettings(SettingsSaveData settings)
	{
		for (int i = 0; i < NumberOfFramesToWaitBeforeApplying; i++) { yield return null; }

		// Apply Visual Settings

		SettingsSaveData.ApplyVisualSettings(settings);

		// Apply Audio Settings

		SettingsSaveData.ApplyAudioSettings(settings);

		// Apply Other Settings

		SettingsSaveData.ApplyOtherSettings(settings);

		// Passes the saved cInput float, int and string values to the wrapper after the other
		// settings have been applied.
		cInputUtilities.PlayerPrefsWrapper.Initialize(settings.cInputFloats, settings.cInputInts, settings.cInputStrings);

		for (int i = 0; i < NumberOfFramesToWaitAfterApplying; i++) { yield return null; }

		applicationComplete = true;
	}


	// Event Handlers

	private void bootstrapStartWillExecuteEventHandler(BootstrapStartWillExecuteEvent e)
	{
		// Only these desktop players and editors take part, and every other platform skips the
		// whole block.
		if (Application.platform == RuntimePlatform.WindowsPlayer
		    || Application.platform == RuntimePlatform.WindowsEditor
		    || Application.platform == RuntimePlatform.OSXEditor
		    || Application.platform == RuntimePlatform.OSXPlayer
		    || Application.platform == RuntimePlatform.LinuxPlayer)
		{
			// Added before the load starts, so the bootstrap's per-frame check reads false at
			// least until the callback's coroutine finishes, however late the callback arrives.
			e.bootstrapController.BootstrapCompletionCheck += bootstrapCompletionCheckHandler;

			SaveDataManager.SharedInstance.LoadSettingsSaveData(
				(settings, exception) =>
				{
					// A failed load still goes on: it logs a warning and uses a new
					// SettingsSaveData, so the coroutine always runs and the check can still pass.
					if (exception != null)
					{
						Debugger.LogWarningAlways("Error loading settings, loading defaults instead: " + exception.Message);
						settings = new SettingsSaveData();
					}

					StartCoroutine(applySettings(settings));
				}
			);
		}
	}

	private bool bootstrapCompletionCheckHandler()
	{
		return applicationComplete;
	}
}
