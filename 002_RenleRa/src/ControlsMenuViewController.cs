/*
 * A menu that pushes one of three binding screens. On cancel it saves all cInput values into the
 * settings object and then pops. Setup must supply the settings before OnCancel runs. OnCancel
 * shows a "Saving" modal and snapshots the PlayerPrefs-backed float, int and string values into
 * those settings. It then writes them asynchronously and keeps the modal up for at least
 * ForcedSaveWaitTime before closing.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ControlsMenuViewController : ViewController {

    public GameObject controller1PViewControllerPrefab;

    public GameObject controller2PViewControllerPrefab;
    
    public GameObject controllerSavantViewControllerPrefab;

    /// <summary>
    /// This is only assigned by Setup. If it is still null when OnCancel runs, the snapshot
    /// assignments throw NullReferenceException.
    /// </summary>
    private SettingsSaveData settings;

    /// <summary>
    /// The minimum number of seconds the "Saving" modal stays on screen. For example, a save
    /// finishing in 0.2 s waits a further 0.5 s.
    /// </summary>
    private static readonly float ForcedSaveWaitTime = 0.7f;

    public void Setup(SettingsSaveData settings) {
        this.settings = settings;
    }

    public void Controls1PButtonPressed(BaseEventData eventData) {
        GUIAudioManager.SharedInstance.PlayConfirm();
        
        this.navigationController.Push(this.controller1PViewControllerPrefab);
    }

    public void Controls2PButtonPressed(BaseEventData eventData) {
        GUIAudioManager.SharedInstance.PlayConfirm();
        
        this.navigationController.Push(this.controller2PViewControllerPrefab);
    }
    
    public void ControlsSavantButtonPressed(BaseEventData eventData) {
        GUIAudioManager.SharedInstance.PlayConfirm();
        
        this.navigationController.Push(this.controllerSavantViewControllerPrefab);
    }

    public void OnCancel(BaseEventData eventData) {
        GUIAudioManager.SharedInstance.PlayCancel();

        this.showModalMessage(null, Localizer.SharedInstance.GetStringValue("GUI.Settings.Saving"));
        // Copies the current cInput values into the settings before writing, so the bindings
        // edited in the pushed screens are what gets persisted.
        this.settings.cInputFloats = cInputUtilities.PlayerPrefsWrapper.FloatValues();
        this.settings.cInputInts = cInputUtilities.PlayerPrefsWrapper.IntValues();
        this.settings.cInputStrings = cInputUtilities.PlayerPrefsWrapper.StringValues();

        // Taken before the write starts, so the callback can measure how long saving actually
        // took.
        DateTime startTimeStamp = DateTime.UtcNow;

        SaveDataManager.SharedInstance.WriteSettingsSaveData(this.settings, delegate(Exception exception) {
            TimeSpan duration = DateTime.UtcNow - startTimeStamp;
            float durationInSeconds = (float)duration.TotalSeconds;

            // Dismisses the saving modal before showing any error, so the error modal is not the
            // one dismissed. The view pops whether or not the write failed.
            Action finishHandler = () => {
                Singleton<ModalManager>.SharedInstance.DismissCurrentModal(ButtonCallback.None);

                if (exception != null) {
                    this.showModalOneButton(null, exception.Message, Localizer.SharedInstance.GetStringValue("GUI.Default.OK"));
                }

                this.navigationController.Pop();
            };

            // If the save took less than the minimum, the remainder is waited out on an unscaled
            // timer attached to this object. Otherwise the handler finishes at once.
            if (durationInSeconds < ControlsMenuViewController.ForcedSaveWaitTime) {
                CoroutineTimer.RunUnscaledTimer(ControlsMenuViewController.ForcedSaveWaitTime - durationInSeconds, this.gameObject, finishHandler);
            } else {
                finishHandler.Invoke();
            }
        });
    }

    /// <summary>
    /// Casts to PlayerAxisEventData, which throws for other event types. The move sound plays only
    /// when a neighbour exists in the pressed direction.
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
}
