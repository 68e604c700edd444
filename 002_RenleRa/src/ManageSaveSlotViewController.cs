using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// View controller representing a list of the available save slots and to manage them
/// </summary>
public class ManageSaveSlotViewController : SaveSlotViewController
{
    /// <summary>
    /// Total wait time (in seconds) for deleting a save game from when the "Delete" event is sent to when the event saving is completed
    /// </summary>
    private static readonly float ForcedDeleteSlotWaitTime = 1.0f;

    /// <summary>
    /// The modal displayed when a slot delete action is initiated
    /// </summary>
    private ModalController deleteSaveSlotModal;

    /// <summary>
    /// Every slot press on this screen asks for confirmation before deleting; slotIndex was already
    /// set by the slot-specific handler.
    /// </summary>
    protected override void slotButtonPressed(BaseEventData eventData)
    {
        base.slotButtonPressed(eventData);

        deleteSaveSlotModal = showModalTwoButton(eventData.selectedObject, localize("GUI.SaveScreen.DeleteMessage", (slotIndex + 1).ToString()), localize("GUI.SaveScreen.Delete"), localize("GUI.Default.Cancel"));
    }

    /// <summary>
    /// Event handler invoked when a modal is dimissed
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="eventArgs">The event arguments</param>
    protected override void dismissModalEventHandler(GameObject sender, DismissModalEventArgs eventArgs)
    {
        base.dismissModalEventHandler(sender, eventArgs);

        // The check against the stored modal keeps confirms from any other modal from deleting a
        // slot.
        if (deleteSaveSlotModal != null && sender == deleteSaveSlotModal.gameObject && eventArgs.buttonCallback == ButtonCallback.Confirm)
        {
            // Cleared before deleting so a second dismiss event for the same modal cannot trigger
            // another delete.
            deleteSaveSlotModal = null;

            // Show a temp message while we delete the data
            showModalMessage(null, localize("GUI.SaveScreen.DeletingMessage"));

            // Force a wait time to ensure the modal is shown long enough for the user to register the request was accepted
            deleteSaveSlot();
        }
    }

    /// <summary>
    /// This function will delete a save slot
    /// </summary>
    private void deleteSaveSlot()
    {
        // Record the time stamp when this was invoked so we can also enforce a minimum wait time
        DateTime startTimeStamp = DateTime.UtcNow;

        // Attempt to delete the save slot
        SaveDataManager.SharedInstance.currentLoadedUserSaveData.DeleteSaveSlot(slotIndex);

        // The slot is removed in memory first and then written out; on a write error the in-memory
        // deletion is not undone, and the error text is shown.
        SaveDataManager.SharedInstance.WriteUserSaveData(delegate(Exception exception)
        {
            // If there is an exception, we need to show a modal to tell the user
            if (exception != null)
            {
                Singleton<ModalManager>.SharedInstance.DismissCurrentModal();
                showModalOneButton(null, exception.Message, localize("GUI.Default.OK"));
            }
            else
            {
                // Force the minimum wait time to ensure the modal is shown long enough for the user to register the request was accepted
                TimeSpan deltaTime = (DateTime.UtcNow - startTimeStamp);
                float realTime = (float)deltaTime.TotalSeconds;

                Action forcedDeleteSlotAction = delegate()
                {
                    // We have to dismiss the modal and pop the menu once we're done writing
                    Singleton<ModalManager>.SharedInstance.DismissCurrentModal();
                    navigationController.Pop();
                };

                // Run a coroutine to enforce the minimum wait time if still needed...otherwise simply fire the forcedDeleteSlotAction action
                if (realTime < ForcedDeleteSlotWaitTime)
                {
                    // Keeps the message up for at least one second in total; for example a write
                    // taking 0.3 s waits another 0.7 s before closing.
                    CoroutineTimer.RunTimer(ForcedDeleteSlotWaitTime - realTime, this.gameObject, forcedDeleteSlotAction);
                }
                else
                {
                    forcedDeleteSlotAction();
                }
            }
        });
    }
}
