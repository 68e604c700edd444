/*
 * An options menu. Its controls, settings and language entries each load the saved settings behind
 * a "Loading" modal. If loading succeeds, the matching submenu is pushed and handed those settings
 * through its Setup. If it fails, the exception message is shown and nothing is pushed.
 * loadSettingsData keeps the loading modal up for at least ForcedModalWaitTime and dismisses it
 * before calling back. Credits closes the menu, fades out and then starts the credits.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OptionsMenuViewController : ViewController {

    /// <summary>
    /// These three prefabs are only pushed after a successful settings load, and their controllers
    /// are looked up by type on the new object.
    /// </summary>
    public GameObject controlsMenuViewControllerPrefab;

    public GameObject settingsMenuViewControllerPrefab;

    public GameObject languageMenuViewControllerPrefab;
    
    public GameObject controlsXboxOneMenuViewControllerPrefab;

    public GameObject controlsPS4MenuViewControllerPrefab;
    
    /// <summary>
    /// The minimum number of seconds the "Loading" modal stays visible before the callback runs.
    /// </summary>
    private static readonly float ForcedModalWaitTime = 0.8f;

    /// <summary>
    /// The fade-out length in seconds before the credits start.
    /// </summary>
    private static readonly float FadeDuration = 0.5f;

    public override void ViewWillAppear() {
        base.ViewWillAppear();

        // Every LocalizeText child is re-localized each time the view appears. Text shown on
        // return therefore reflects the current language, for example after coming back from the
        // language menu.
        foreach (LocalizeText text in this.GetComponentsInChildren<LocalizeText>()) {
            text.Localize();
        }
    }

    /// <summary>
    /// This only plays the confirm sound.
    /// </summary>
    public void HowToPlayButtonPressed(BaseEventData eventData) {
        GUIAudioManager.SharedInstance.PlayConfirm();
    }

    public void ControlsButtonPressed(BaseEventData eventData) {
        GUIAudioManager.SharedInstance.PlayConfirm();

        // On a load error the message is shown and the method returns, leaving this menu in place.
        this.loadSettingsData(delegate(SettingsSaveData settings, Exception exception) {
            if (exception != null) {
                this.showModalOneButton(null, exception.Message, Localizer.SharedInstance.GetStringValue("GUI.Default.OK"));
                return;
            }

            // The setup callback passes the loaded settings to the new ControlsMenuViewController.
            // Its OnCancel depends on them to save.
            this.navigationController.Push(this.controlsMenuViewControllerPrefab, delegate(GameObject controlsMenu) {
                controlsMenu.GetComponent<ControlsMenuViewController>().Setup(settings);
            });
        });
    }

    public void SettingsButtonPressed(BaseEventData eventData) {
        GUIAudioManager.SharedInstance.PlayConfirm();

        this.loadSettingsData(delegate(SettingsSaveData settings, Exception exception) {
            if (exception != null) {
                this.showModalOneButton(null, exception.Message, Localizer.SharedInstance.GetStringValue("GUI.Default.OK"));
                return;
            }

            this.navigationController.Push(this.settingsMenuViewControllerPrefab, delegate(GameObject settingsMenu) {
                settingsMenu.GetComponent<SettingsMenuViewController>().Setup(settings);
            });
        });
    }

    public void LanguageButtonPressed(BaseEventData eventData) {
        GUIAudioManager.SharedInstance.PlayConfirm();

        this.loadSettingsData(delegate(SettingsSaveData settings, Exception exception) {
            if (exception != null) {
                this.showModalOneButton(null, exception.Message, Localizer.SharedInstance.GetStringValue("GUI.Default.OK"));
                return;
            }

            this.navigationController.Push(this.languageMenuViewControllerPrefab, delegate(GameObject languageMenu) {
                languageMenu.GetComponent<ChangeLanguageViewController>().Setup(settings);
            });
        });
    }

    public void CreditsButtonPressed(BaseEventData eventData) {
        GUIAudioManager.SharedInstance.PlayConfirm();

        // The menu is closed first. The credits then start only in the completion callback, once
        // the fade of FadeDuration seconds has finished.
        this.navigationController.SendCloseMenuEvent(ViewControllerAnimationState.FadeOut);

        Singleton<GameManager>.SharedInstance.FadeOutToScreen(OptionsMenuViewController.FadeDuration, false, true, delegate() {
            Singleton<GameManager>.SharedInstance.StartCredits(false);
        });
    }

    /// <summary>
    /// Pops with the navigation controller's default transition.
    /// </summary>
    public void OnCancel(BaseEventData eventData) {
        GUIAudioManager.SharedInstance.PlayCancel();

        this.navigationController.Pop();
    }

    /// <summary>
    /// Casts to PlayerAxisEventData, which throws for other event types. The move sound plays only
    /// when a neighbour Selectable exists in that direction.
    /// </summary>
    public void OnMove(BaseEventData eventData) {
        var axisEventData = (PlayerAxisEventData)eventData;

        if (axisEventData.moveDir == MoveDirection.Up) {
            Selectable selectedObject = axisEventData.sender.GetComponent<Selectable>();
            if (selectedObject != null && selectedObject.FindSelectableOnUp() != null) {
                GUIAudioManager.SharedInstance.PlayMove();
            }
        }
        else if (axisEventData.moveDir == MoveDirection.Down) {
            Selectable selectedObject = axisEventData.sender.GetComponent<Selectable>();
            if (selectedObject != null && selectedObject.FindSelectableOnDown() != null) {
                GUIAudioManager.SharedInstance.PlayMove();
            }
        }
        else if (axisEventData.moveDir == MoveDirection.Left) {
            Selectable selectedObject = axisEventData.sender.GetComponent<Selectable>();
            if (selectedObject != null && selectedObject.FindSelectableOnLeft() != null) {
                GUIAudioManager.SharedInstance.PlayMove();
            }
        }
        else if (axisEventData.moveDir == MoveDirection.Right) {
            Selectable selectedObject = axisEventData.sender.GetComponent<Selectable>();
            if (selectedObject != null && selectedObject.FindSelectableOnRight() != null) {
                GUIAudioManager.SharedInstance.PlayMove();
            }
        }
    }

    /// <summary>
    /// Shows the loading modal, starts an asynchronous load and measures how long it takes. It then
    /// dismisses the modal before passing the settings and exception to completionHandler. Because
    /// of that order, an error modal shown by the handler is not immediately dismissed.
    /// </summary>
    private void loadSettingsData(Action<SettingsSaveData, Exception> completionHandler) {
        this.showModalMessage(null, Localizer.SharedInstance.GetStringValue("GUI.Settings.Loading"));

        DateTime startTimeStamp = DateTime.UtcNow;

        // The settings and exception are forwarded unchanged. Callers decide what a non-null
        // exception means.
        SaveDataManager.SharedInstance.LoadSettingsSaveData(delegate(SettingsSaveData settings, Exception exception) {
            TimeSpan duration = DateTime.UtcNow - startTimeStamp;
            float durationInSeconds = (float)duration.TotalSeconds;

            Action finishHandler = () => {
                Singleton<ModalManager>.SharedInstance.DismissCurrentModal(ButtonCallback.None);
                completionHandler.Invoke(settings, exception);
            };

            // For example, a load taking 0.3 s schedules the finish 0.5 s later on an unscaled
            // timer. A load taking 1.0 s finishes at once.
            if (durationInSeconds < OptionsMenuViewController.ForcedModalWaitTime) {
                CoroutineTimer.RunUnscaledTimer(OptionsMenuViewController.ForcedModalWaitTime - durationInSeconds, this.gameObject, finishHandler);
            } else {
                finishHandler.Invoke();
            }
        });
    }
}
