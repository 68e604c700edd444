using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// View controller representing a list of the available save slots to select from
/// </summary>
public class SelectSaveSlotViewController : SaveSlotViewController
{
    public GameObject manageSaveStateViewControllerPrefab;

    /// <summary>
    /// Total wait time (in seconds) for new save data to when the save data event has been saved
    /// </summary>
    private static readonly float ForcedCreateSlotWaitTime = 1.0f;

    // Set the active save slot to the one selected and navigate forward
    protected override void slotButtonPressed(BaseEventData eventData)
    {
        base.slotButtonPressed(eventData);

        // The slot is set as current before it is created, so it is already current when creation
        // fails.
        SaveDataManager.SharedInstance.SetCurrentSaveSlot(slotIndex);

        // If the save slot is not currently in use, we need to create it
        if (SaveDataManager.SharedInstance.currentLoadedUserSaveData.GetSaveSlot(slotIndex) == null)
        {
            showModalMessage(eventData.selectedObject, localize("GUI.SaveScreen.CreatingSlotMessage"));

            // Record the time stamp when this was invoked so we can also enforce a minimum wait time
            DateTime startTimeStamp = DateTime.UtcNow;

            // Attempt to create the save slot
            SaveDataManager.SharedInstance.currentLoadedUserSaveData.CreateSaveSlot(slotIndex);

            // Creation is written to disk before moving on; on an error the modal is replaced by
            // the message and this view stays open.
            SaveDataManager.SharedInstance.WriteUserSaveData(delegate(Exception exception)
            {
                // If there is an exception, we need to show a modal to tell the user
                if (exception != null)
                {
                    Singleton<ModalManager>.SharedInstance.DismissCurrentModal();
                    showModalOneButton(eventData.selectedObject, exception.Message, localize("GUI.Default.OK"));
                }
                else
                {
                    // Force the minimum wait time to ensure the modal is shown long enough for the user to register the request was accepted
                    TimeSpan deltaTime = (DateTime.UtcNow - startTimeStamp);
                    float realTime = (float)deltaTime.TotalSeconds;

                    Action forcedCreateSlotAction = delegate()
                    {
                        // We have to dismiss the modal and pop the menu once we're done writing
                        Singleton<ModalManager>.SharedInstance.DismissCurrentModal();
                        navigationController.SendCloseMenuEvent(ViewControllerAnimationState.FadeOut);
                        Singleton<GameManager>.SharedInstance.StartCharacterSelectMenu();
                    };

                    // Run a coroutine to enforce the minimum wait time if still needed...otherwise simply fire the forcedCreateSlotAction action
                    if (realTime < ForcedCreateSlotWaitTime)
                    {
                        // Holds the creating message up for at least one second; for example a 0.2
                        // s write waits another 0.8 s.
                        CoroutineTimer.RunTimer(ForcedCreateSlotWaitTime - realTime, this.gameObject, forcedCreateSlotAction);
                    }
                    else
                    {
                        forcedCreateSlotAction();
                    }
                }
            });
        }
        else
        {
            // An existing slot skips creation and goes straight to character selection.
            navigationController.SendCloseMenuEvent(ViewControllerAnimationState.FadeOut);
            Singleton<GameManager>.SharedInstance.StartCharacterSelectMenu();
        }
    }

    public void ManageSavesButtonPressed(BaseEventData eventData)
    {
        Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();
        navigationController.Push(manageSaveStateViewControllerPrefab);
    }
}
