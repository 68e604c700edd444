/*
 * Shows three save slot buttons filled from the currently loaded user save data, and records which
 * slot was pressed so subclasses can act on it. ViewWillAppear rebuilds every button through
 * setupButtons each time the view is shown, so a slot created or deleted elsewhere appears updated
 * on return. Each of the three public slot handlers stores a zero-based index in slotIndex before
 * calling the virtual slotButtonPressed. Overrides such as the select and manage controllers
 * therefore read the right slot after calling the base, which only plays the confirm sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// View controller representing a list of the available save slots
/// </summary>
public class SaveSlotViewController : ViewController
{
    /// <summary>
    /// Must hold at least three buttons, indexed 0 to 2 to match the slot indices, each with a
    /// SaveSlotButtonController; setupButtons indexes up to 2 without a length check.
    /// </summary>
    public Button[] slots;

    /// <summary>
    /// Zero-based slot number, 0, 1 or 2, set by the last slot handler; it keeps its previous value
    /// until another slot is pressed.
    /// </summary>
    protected int slotIndex;

    protected void setupButtons()
    {
        // The slot count is fixed at three here and in the three press handlers.
        for (int i = 0; i < 3; i++)
        {
            SaveSlot saveSlot = SaveDataManager.SharedInstance.currentLoadedUserSaveData.GetSaveSlot(i);
            // A null slot has never been created, so its button is set up in the empty state.
            if(saveSlot == null)
            {
                slots[i].GetComponent<SaveSlotButtonController>().SetupButton(true);
            }
            else
            {
                int numberOfMacGuffints = saveSlot.GetMaximumNumberOfMacGuffinsCollected();
                int numberOfWorldsCompleted = saveSlot.GetTotalNumberOfWorldsCompleted();
                int numberOfShipBadgesEarned = saveSlot.GetTotalNumberOfShipBadgesEarned();
                // GameManager derives the completion value from the same three counts shown on the
                // button.
                slots[i].GetComponent<SaveSlotButtonController>().SetupButton(numberOfMacGuffints, numberOfWorldsCompleted, numberOfShipBadgesEarned, Singleton<GameManager>.SharedInstance.CalculateCompletion(numberOfMacGuffints, numberOfWorldsCompleted, numberOfShipBadgesEarned), false);
            }
        }
    }

    public override void ViewWillAppear()
    {
        base.ViewWillAppear();

        setupButtons();
    }

    public void SlotOneButtonPressed(BaseEventData eventData)
    {
        slotIndex = 0;
        slotButtonPressed(eventData);
    }

    public void SlotTwoButtonPressed(BaseEventData eventData)
    {
        slotIndex = 1;
        slotButtonPressed(eventData);
    }

    public void SlotThreeButtonPressed(BaseEventData eventData)
    {
        slotIndex = 2;
        slotButtonPressed(eventData);
    }

    protected virtual void slotButtonPressed(BaseEventData eventData)
    {
        Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();
    }

    public virtual void OnCancel(BaseEventData eventData)
    {
        Singleton<GUIAudioManager>.SharedInstance.PlayCancel();
        navigationController.Pop();
    }

    public void OnMove(BaseEventData eventData)
    {
        // The event must be a PlayerAxisEventData, or the cast throws.
        PlayerAxisEventData playerEventData = (PlayerAxisEventData)eventData;

        // Each direction plays the move sound only when a neighbouring selectable exists that way,
        // so pushing against an edge is silent; any other direction matches no case and does
        // nothing.
        switch (playerEventData.moveDir)
        {
            case MoveDirection.Up:
                {
                    Selectable currentSelectable = playerEventData.sender.GetComponent<Selectable>();
                    if (currentSelectable != null && currentSelectable.FindSelectableOnUp() != null)
                    {
                        Singleton<GUIAudioManager>.SharedInstance.PlayMove();
                    }
                    break;
                }
            case MoveDirection.Down:
                {
                    Selectable currentSelectable = playerEventData.sender.GetComponent<Selectable>();
                    if (currentSelectable != null && currentSelectable.FindSelectableOnDown() != null)
                    {
                        Singleton<GUIAudioManager>.SharedInstance.PlayMove();
                    }
                    break;
                }
            case MoveDirection.Left:
                {
                    Selectable currentSelectable = playerEventData.sender.GetComponent<Selectable>();
                    if (currentSelectable != null && currentSelectable.FindSelectableOnLeft() != null)
                    {
                        Singleton<GUIAudioManager>.SharedInstance.PlayMove();
                    }
                    break;
                }
            case MoveDirection.Right:
                {
                    Selectable currentSelectable = playerEventData.sender.GetComponent<Selectable>();
                    if (currentSelectable != null && currentSelectable.FindSelectableOnRight() != null)
                    {
                        Singleton<GUIAudioManager>.SharedInstance.PlayMove();
                    }
                    break;
                }
        }
    }
}
