/*
 * Runs a settings screen. The volume sliders take effect and are recorded at once, while the
 * toggles and the left/right selectors only edit a working SettingsSaveData that is pushed to the
 * engine when Apply is pressed. Setup must run first, and ViewWillAppear then takes a snapshot of
 * the settings and indices. Each frame, the controls are compared with that snapshot to decide
 * whether Apply is enabled and whether leaving needs a discard prompt. Applying shows a confirm
 * modal: confirming makes the new values the snapshot and writes them to disk, and declining
 * restores and re-applies the snapshot.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

public class SettingsMenuViewController : ViewController
{
	public Slider musicLevel;
	public Slider SFXLevel;
	public Toggle fullscreenToggle;
	public Toggle antiAliasingToggle;
	public Toggle vibrationToggle;
	public Button resolutionsButton;
	public Button vSyncButton;
	public Button applyButton;

	/// <summary>
	/// Position in the resolutions list; the other two hold the int values of the VSyncSetting and
	/// TextureQuality enums.
	/// </summary>
	private int resolutionIndex;
	private int vSyncIndex;
	private int textureQualityIndex;

	/// <summary>
	/// Recomputed every frame by ViewControllerUpdate; OnCancel reads it to choose between a
	/// discard prompt and leaving straight away.
	/// </summary>
	private bool hasChanged;
	/// <summary>
	/// Kept so dismissModalEventHandler can tell the discard prompt apart from other modals.
	/// </summary>
	private ModalController cancelModal;

	/// <summary>
	/// Seconds of unscaled time that the applying message stays up before the visual settings are
	/// applied.
	/// </summary>
	static readonly float ApplySettingsDelay = 0.5f;
	/// <summary>
	/// Minimum seconds the saving message stays visible; if the write finishes after 0.2s, a timer
	/// waits the remaining 0.5s.
	/// </summary>
	static readonly float ForcedSaveWaitTime = 0.7f;

	private List<Resolution> resolutions = new List<Resolution>();
	private SettingsSaveData settings;
	/// <summary>
	/// Copy taken in Setup; exit compares against it to decide whether anything must be saved
	/// before popping.
	/// </summary>
	private SettingsSaveData originalSettings;

	/// <summary>
	/// Last confirmed state. ViewControllerUpdate diffs the controls against these fields, and a
	/// declined apply restores them.
	/// </summary>
	private SettingsSaveData cachedSettings;
	private int cachedResolutionIndex;
	private int cachedVSyncIndex;
	private int cachedTextureQualityIndex;

	/// <summary>
	/// Must be called before the view appears, because ViewWillAppear reads settings.
	/// </summary>
	public void Setup(SettingsSaveData settings)
	{
		this.settings = settings;
		originalSettings = settings.CreateCopy();
	}

	public override void ViewWillAppear()
	{
		base.ViewWillAppear();

		resolutions = Screen.resolutions.ToList();
		Resolution savedResolution = new Resolution();
		savedResolution.width = settings.width;
		savedResolution.height = settings.height;
		// A saved size that is not in the list is appended, so IndexOf below always finds it.
		if (!resolutions.Contains(savedResolution))
		{
			resolutions.Add(savedResolution);
		}

		resolutionIndex = resolutions.IndexOf(savedResolution);
		vSyncIndex = (int)settings.vSyncSetting;
		textureQualityIndex = (int)settings.textureQuality;

		// Snapshot of the state on entry; nothing counts as changed until the controls move away
		// from it.
		cachedSettings = settings.CreateCopy();
		cachedResolutionIndex = resolutionIndex;
		cachedVSyncIndex = vSyncIndex;
		cachedTextureQualityIndex = textureQualityIndex;

		updateUI();

		// Paired with the "Show" event in ViewDidDisappear.
		navigationController.SendAnimationMenuEvent("Hide");
	}

	public override void ViewDidDisappear()
	{
		base.ViewDidDisappear();

		navigationController.SendAnimationMenuEvent("Show");
	}

	protected override void ViewControllerUpdate()
	{
		// Anti-aliasing is compared as 2 or 0 because that is how AntiAliasingTogglePressed stores
		// the toggle. Volumes are not compared, since the slider handlers also write them into
		// cachedSettings. Turning fullscreen on and then off again returns to the snapshot and
		// disables Apply.
		if (cachedSettings.fullscreen != fullscreenToggle.isOn ||
			(int)cachedSettings.antiAliasing != (antiAliasingToggle.isOn ? 2 : 0) ||
			cachedResolutionIndex != resolutionIndex ||
			cachedVSyncIndex != vSyncIndex ||
			cachedTextureQualityIndex != textureQualityIndex)
		{
			hasChanged = true;
			applyButton.interactable = true;
		}
		else
		{
			hasChanged = false;
			applyButton.interactable = false;
		}
	}

	public void AntiAliasingTogglePressed(bool value)
	{
		GUIAudioManager.SharedInstance.PlayConfirm();
		// On is stored as 2 and off as 0; updateUI reads it back by comparing against
		// AntiAliasing.Enabled.
		settings.antiAliasing = (SettingsSaveData.AntiAliasing)(value ? 2 : 0);
	}

	public void MusicSliderValueChange(float level)
	{
		GUIAudioManager.SharedInstance.PlayMove();
		AudioManager.SharedInstance.SetMusicLevel(level);

		// Written into both copies so volume never counts as a pending change, and AudioManager
		// hears the new level immediately.
		settings.musicVolume = cachedSettings.musicVolume = level;
	}

	public void SFXSliderValueChange(float level)
	{
		GUIAudioManager.SharedInstance.PlayMove();
		AudioManager.SharedInstance.SetSFXLevel(level);

		settings.sfxVolume = cachedSettings.sfxVolume = level;
	}

	public void ApplyButtonPressed(BaseEventData eventData)
	{
		GUIAudioManager.SharedInstance.PlayConfirm();

		StartCoroutine(applySettings());
	}

	/// <summary>
	/// Waits for doApplySettings to finish completely before asking the player to keep the result.
	/// </summary>
	IEnumerator applySettings()
	{
		//Coroutine can't be yield after modal setup in case there's a privacy modal to display.
		yield return StartCoroutine(doApplySettings(false));

		var confirmModal = showModalTwoButton(null,
			Localizer.SharedInstance.GetStringValue("GUI.Settings.ConfirmApply"),
			Localizer.SharedInstance.GetStringValue("GUI.Default.OK"),
			Localizer.SharedInstance.GetStringValue("GUI.Default.Cancel"));
		confirmModal.DismissModalEvent += dismissApplyModalEventHandler;
	}

	IEnumerator doApplySettings(bool setSelectedOnceComplete)
	{
		applyButton.interactable = false;

        // The texture note is added only when texture quality differs from the snapshot.
        if(settings.textureQuality != cachedSettings.textureQuality)
        {
            showModalMessage
            (
                null,
                string.Format("{0}\n{1}",
                    Localizer.SharedInstance.GetStringValue("GUI.Settings.ApplyingMessage"),
                    Localizer.SharedInstance.GetStringValue("GUI.Settings.ApplyTextureNote"))
            );
        }
        else
        {
            showModalMessage
            (
                null,
                Localizer.SharedInstance.GetStringValue("GUI.Settings.ApplyingMessage")
            );
        }

        // Unscaled time keeps the wait running even when the game's time scale is zero.
        float elapsedTime = 0;
		while (elapsedTime < ApplySettingsDelay)
		{
			yield return null;
			elapsedTime += Time.unscaledDeltaTime;
		}

		SettingsSaveData.ApplyVisualSettings(settings);

		//ISSUE: once changing resolution causes some changes to the window, 
		//it takes another frame or two for the changes to get updated in the window's properties
		//PROBLEM: If this is not done here, there is a possibility that the next time this menu opens,
		//	it will cache the old properties.
		yield return null;
		yield return null;

		// Removes the applying message shown above.
		ModalManager.SharedInstance.DismissCurrentModal(ButtonCallback.None);

		// True only on the revert path, which waits a frame and then gives focus back to the last
		// enabled selectable.
		if (setSelectedOnceComplete)
		{
			yield return null;
			setSelected(UIController.FindLastEnabledSelectable(navigationController.gameObject));
		}
	}

	/// <summary>
	/// Only plays a sound; no setting is written.
	/// </summary>
	public void VibrationButtonPressed(bool value)
	{
		GUIAudioManager.SharedInstance.PlayConfirm();
	}

	public void FullscreenButtonPressed(bool value)
	{
		GUIAudioManager.SharedInstance.PlayConfirm();
		settings.fullscreen = value;
	}

	public void OnCancel(BaseEventData eventData)
	{
		GUIAudioManager.SharedInstance.PlayCancel();

		// With unapplied changes, a confirm on this prompt is handled in dismissModalEventHandler,
		// which then calls exit.
		if (hasChanged)
		{
			cancelModal = showModalTwoButton(
				EventSystem.current.currentSelectedGameObject,
				localize("GUI.Settings.DiscardMessage"),
				localize("GUI.Settings.DiscardConfirm"),
				localize("GUI.Default.Cancel"));
		} 
		else
		{
			exit();
		}
	}

	public void ResolutionsMove(BaseEventData eventData)
	{
		// Assumes the event is a PlayerAxisEventData; any other type makes the cast throw.
		PlayerAxisEventData axisEventData = (PlayerAxisEventData)eventData;
		if (axisEventData.moveDir == MoveDirection.Left)
		{
			// The index is clamped at both ends, and the swipe sound plays only when it actually
			// moves. With 3 entries at index 2, Right leaves it at 2 silently.
			if (resolutionIndex > 0)
			{
				GUIAudioManager.SharedInstance.PlaySwipe();
				resolutionIndex--;
			}
			else
			{
				resolutionIndex = 0;
			}																																																							
		}
		else if (axisEventData.moveDir == MoveDirection.Right)
		{
			if (resolutionIndex < resolutions.Count - 1)
			{
				GUIAudioManager.SharedInstance.PlaySwipe();
				resolutionIndex++;
			}
			else
			{
				resolutionIndex = resolutions.Count - 1;
			}
		}

		setupResolutionButton(resolutionIndex);
		// The chosen size goes into settings only; it takes effect when Apply runs
		// ApplyVisualSettings.
		settings.width = resolutions[resolutionIndex].width;
		settings.height = resolutions[resolutionIndex].height;
	}

	public void VSyncMove(BaseEventData eventData)
	{
		PlayerAxisEventData axisEventData = (PlayerAxisEventData)eventData;
		// The number of enum names bounds the index, which is cast back to the enum below.
		int length = Enum.GetNames(typeof (SettingsSaveData.VSyncSetting)).Length;

		if (axisEventData.moveDir == MoveDirection.Left)
		{
			if (vSyncIndex > 0)
			{
				GUIAudioManager.SharedInstance.PlaySwipe();
				vSyncIndex--;
			}
			else
			{
				vSyncIndex = 0;
			}																																																							
		}
		else if (axisEventData.moveDir == MoveDirection.Right)
		{
			if (vSyncIndex < length - 1)
			{
				GUIAudioManager.SharedInstance.PlaySwipe();
				vSyncIndex++;
			}
			else
			{
				vSyncIndex = length - 1;
			}
		}

		settings.vSyncSetting = (SettingsSaveData.VSyncSetting)vSyncIndex;
		setupVSyncButton(settings.vSyncSetting);
	}

	public void TextureQualityMove(BaseEventData eventData)
	{
		PlayerAxisEventData axisEventData = (PlayerAxisEventData)eventData;
		int length = Enum.GetNames(typeof (SettingsSaveData.TextureQuality)).Length;

		// The directions are reversed compared with the other selectors: Right lowers the index
		// and Left raises it. No label is refreshed here.
		if (axisEventData.moveDir == MoveDirection.Right)
		{
			if (textureQualityIndex > 0)
			{
				GUIAudioManager.SharedInstance.PlaySwipe();
				textureQualityIndex--;
			}
			else
			{
				textureQualityIndex = 0;
			}																																																							
		}
		else if (axisEventData.moveDir == MoveDirection.Left)
		{
			if (textureQualityIndex < length - 1)
			{
				GUIAudioManager.SharedInstance.PlaySwipe();
				textureQualityIndex++;
			}
			else
			{
				textureQualityIndex = length - 1;
			}
		}

		settings.textureQuality = (SettingsSaveData.TextureQuality)textureQualityIndex;
	}

	/// <summary>
	/// Plays the move sound only when the sender has a Selectable neighbour in the pressed
	/// direction.
	/// </summary>
	public void OnMove(BaseEventData eventData)
	{
		PlayerAxisEventData axisEventData = (PlayerAxisEventData)eventData;

		if (axisEventData.moveDir == MoveDirection.Up)
		{
			Selectable s = axisEventData.sender.GetComponent<Selectable>();
			if (s != null && s.FindSelectableOnUp() != null)
			{
				GUIAudioManager.SharedInstance.PlayMove();
			}
		}
		else if (axisEventData.moveDir == MoveDirection.Down)
		{
			Selectable s = axisEventData.sender.GetComponent<Selectable>();
			if (s != null && s.FindSelectableOnDown() != null)
			{
				GUIAudioManager.SharedInstance.PlayMove();
			}
		}
		else if (axisEventData.moveDir == MoveDirection.Left)
		{
			Selectable s = axisEventData.sender.GetComponent<Selectable>();
			if (s != null && s.FindSelectableOnLeft() != null)
			{
				GUIAudioManager.SharedInstance.PlayMove();
			}
		}
		else if (axisEventData.moveDir == MoveDirection.Right)
		{
			Selectable s = axisEventData.sender.GetComponent<Selectable>();
			if (s != null && s.FindSelectableOnRight() != null)
			{
				GUIAudioManager.SharedInstance.PlayMove();
			}
		}
	}

	/// <summary>
	/// Pushes settings into the controls. Texture quality has no control here, so it is not
	/// refreshed.
	/// </summary>
	private void updateUI()
	{
		musicLevel.value = settings.musicVolume;
		SFXLevel.value = settings.sfxVolume;
		fullscreenToggle.isOn = settings.fullscreen;
		antiAliasingToggle.isOn = settings.antiAliasing == SettingsSaveData.AntiAliasing.Enabled;
		setupVSyncButton(settings.vSyncSetting);
		setupResolutionButton(resolutionIndex);
	}

	private void exit()
	{
		// Leaves at once when both audio and the other settings match the values from Setup.
		if (settings.EqualsAudio(originalSettings) &&
		    settings.EqualsOther(originalSettings))
		{
			navigationController.Pop();
		} 
		else
		{
			//Reset to the cached settings, but keep any audio volume changes
			//	made by the player that do not require an explicit apply
			SettingsSaveData savedSettings = cachedSettings.CreateCopy();
			savedSettings.musicVolume = settings.musicVolume;
			savedSettings.sfxVolume = settings.sfxVolume;

			settings = savedSettings;

			// Pops only after the write finishes and the saving message is dismissed.
			save(delegate {
				navigationController.Pop();
			});
		}
	}

	private void setupResolutionButton(int index)
	{
		// Inactive buttons are skipped; an active one shows, for example, "1920 X 1080".
		if (resolutionsButton.IsActive())
		{
			resolutionsButton.gameObject.GetComponentInChildren<Text>().text = resolutions[index].width + " X " + resolutions[index].height;
			setupNavigationArrows(index, 0, resolutions.Count - 1, resolutionsButton);
		}
	}

	private void setupVSyncButton(SettingsSaveData.VSyncSetting vSyncSetting)
	{
		if (vSyncButton.IsActive())
		{
			// The localization key is built from the enum name.
			vSyncButton.gameObject.GetComponentInChildren<Text>().text = localize("GUI.Settings." + vSyncSetting);
			int length = Enum.GetNames(typeof (SettingsSaveData.VSyncSetting)).Length;
			setupNavigationArrows((int)vSyncSetting, 0, length - 1, vSyncButton);
		}
	}

	/// <summary>
	/// The left arrow shows when the index is above leftValue, and the right arrow when it is below
	/// rightValue. For index 0 of 0..2, only the right arrow shows.
	/// </summary>
	private void setupNavigationArrows(int index, int leftValue, int rightValue, Button button)
	{
		if (index > leftValue)
		{
			button.GetComponent<NavigationArrowButtonController>().ShowNavigationArrow(NavigationArrowButtonController.Direction.Left);
		}
		else
		{
			button.GetComponent<NavigationArrowButtonController>().HideNavigationArrow(NavigationArrowButtonController.Direction.Left);
		}
		
		if (index < rightValue)
		{
			button.GetComponent<NavigationArrowButtonController>().ShowNavigationArrow(NavigationArrowButtonController.Direction.Right);
		}
		else
		{
			button.GetComponent<NavigationArrowButtonController>().HideNavigationArrow(NavigationArrowButtonController.Direction.Right);
		}
	}

	/// <summary>
	/// Shows the saving message, writes settings, and runs completionHandler after the message has
	/// been up for at least ForcedSaveWaitTime.
	/// </summary>
	private void save(Action completionHandler)
	{
		showModalMessage(null, Localizer.SharedInstance.GetStringValue("GUI.Settings.Saving"));

		//Implementing a forced loading delay so players can see the message
		DateTime startTimeStamp = DateTime.UtcNow;

		SaveDataManager.SharedInstance.WriteSettingsSaveData(settings, (Exception exception) => {
			TimeSpan timeSpan = DateTime.UtcNow - startTimeStamp;
			float elapsedTime = (float)timeSpan.TotalSeconds;

			Action action = delegate {
				ModalManager.SharedInstance.DismissCurrentModal (ButtonCallback.None);

				// Write errors are shown after the saving message is dismissed, and
				// completionHandler still runs.
				if (exception != null)
				{
					showModalOneButton(null, exception.Message, Localizer.SharedInstance.GetStringValue("GUI.Default.OK"));
				}

				if (completionHandler != null)
				{
					completionHandler();
				}
			};

			if (elapsedTime < ForcedSaveWaitTime)
			{
				CoroutineTimer.RunUnscaledTimer(ForcedSaveWaitTime - elapsedTime, gameObject, action);
			} 
			else
			{
				action();
			}
		});
	}

	/// <summary>
	/// Besides the base handling, only a confirmed discard prompt matters here; the field is
	/// cleared before exit runs.
	/// </summary>
	protected override void dismissModalEventHandler(GameObject sender, DismissModalEventArgs eventArgs)
	{
		base.dismissModalEventHandler(sender, eventArgs);

		if (cancelModal != null && sender == cancelModal.gameObject)
		{
			if (eventArgs.buttonCallback == ButtonCallback.Confirm)
			{
				cancelModal = null;
				exit();
			}
		}
	}

	void dismissApplyModalEventHandler(GameObject sender, DismissModalEventArgs eventArgs)
	{
		// Confirm makes the applied values the new snapshot, saves them, and restores focus a
		// frame after saving.
		if (eventArgs.buttonCallback == ButtonCallback.Confirm)
		{
			cachedSettings = settings.CreateCopy();
			cachedResolutionIndex = resolutionIndex;
			cachedVSyncIndex = vSyncIndex;
			cachedTextureQualityIndex = textureQualityIndex;

			save(delegate {
				StartCoroutine(CoroutineUtilities.WaitForNextFrame(delegate {
					setSelected(UIController.FindLastEnabledSelectable(navigationController.gameObject));
				}));
			});
		}
		else
		{
			// Any other button rolls back to the snapshot, refreshes the controls and re-applies
			// the old visual settings.
			settings = cachedSettings.CreateCopy();
			resolutionIndex = cachedResolutionIndex;
			vSyncIndex = cachedVSyncIndex;
			textureQualityIndex = cachedTextureQualityIndex;
			updateUI();

			StartCoroutine(doApplySettings(true));
		}
	}
}
