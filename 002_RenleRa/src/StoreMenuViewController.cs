/*
 * Runs the upgrade store. On Start it derives the player's rank from the most MacGuffins collected
 * in the current save slot, locks or unlocks each upgrade row by that rank, and marks the buttons
 * for upgrades already owned. When the view appears it selects the first usable upgrade button and
 * fills the title, description and image panel, which OnSelect refreshes as the selection moves.
 * Submitting a buyable button opens a confirm modal; on confirm the dismiss handler sets the
 * matching flag in upgradeSaveData, marks the button unlocked and closes the menu.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// View controller representing a prompt for the store menu
/// </summary>
public class StoreMenuViewController : ViewController
{
    /// <summary>
    /// Info panel references that updateUpgradeInfo rewrites for whichever upgrade button is
    /// selected.
    /// </summary>
    public Text rankTitle;
    public Text upgradeTitle;
    public Text upgradeDescription;
    public Image upgradeImage;
    /// <summary>
    /// Each row object must carry an UpgradeRowController; Start reads its unlockAtRank to lock or
    /// unlock the row.
    /// </summary>
    public GameObject[] upgradeRows;
    /// <summary>
    /// Holds the nine upgrade buttons; OnSubmit, setupButtons and the dismiss handler each test or
    /// update them one by one, so adding an upgrade means extending all three.
    /// </summary>
    public UpgradeButtons buttons;

    /// <summary>
    /// Serializable so Unity shows the nested fields in the inspector, where the nine button
    /// references are assigned.
    /// </summary>
    [System.Serializable]
    public class UpgradeButtons
    {
        public UpgradeButtonController turretButton;
        public UpgradeButtonController yamatoButton;
        public UpgradeButtonController shieldButton;
        public UpgradeButtonController engineButton;
        public UpgradeButtonController divorcedShipButton;
        public UpgradeButtonController rotatingShipButton;
        public UpgradeButtonController powerShipButton;
        public UpgradeButtonController beamShipButton;
        public UpgradeButtonController metalShipButton;
    }

    /// <summary>
    /// Set in Start; compared with each row's unlock rank, and cast to int in OnSubmit as the
    /// number of upgrades the player may own.
    /// </summary>
    private UpgradeManager.Rank rank;
    /// <summary>
    /// Selected upgrades from the current slot's global data; setupButtons reads its flags and the
    /// dismiss handler sets them on purchase.
    /// </summary>
    private UpgradeSaveData upgradeSaveData;

    /// <summary>
    /// Start reads the current save slot, so one must be set before this view starts.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        // Rank depends only on the maximum MacGuffin count of the current slot, not on which
        // upgrades are owned.
        rank = UpgradeManager.GetRank(SaveDataManager.SharedInstance.currentSaveSlot.GetMaximumNumberOfMacGuffinsCollected());
        upgradeSaveData = SaveDataManager.SharedInstance.currentSaveSlot.globalData.selectedUpgrades;

        // The enum value is zero-based, so one is added for display; for example, a rank of value
        // 2 is shown as rank 3.
        rankTitle.text = localize("GUI.StoreMenu.RankTitle", ((int)rank + 1).ToString());
        for (int i = 0; i < upgradeRows.Length; i++)
        {
            UpgradeRowController rowController = upgradeRows[i].GetComponent<UpgradeRowController>();
            // Enums compare by underlying value, so a row whose unlockAtRank equals the current
            // rank is unlocked too, as is any lower one.
            if (rowController.unlockAtRank <= rank)
            {
                rowController.UnlockRow();
            }
            else
            {
                rowController.LockRow();
            }
        }

        // Called after upgradeSaveData is assigned, because setupButtons reads its flags.
        setupButtons();
    }

    public override void ViewDidAppear()
    {
        // Turns navigation events back on so controller input can move between the upgrade
        // buttons.
        EventSystem.current.sendNavigationEvents = true;

        GameObject toBeSelected = null;
        // Passing true includes inactive children; the IsActive test below is what excludes them
        // from the preferred pick.
        Selectable[] selectables = gameObject.GetComponentsInChildren<Selectable>(true);

        // Pick the first active, interactable element in the whole menu that isn't cancelable due to pre-requisites
        foreach (Selectable selectable in selectables)
        {
            UpgradeButtonController upgradeController = selectable.GetComponent<UpgradeButtonController>();
            // Assigned before the test, so if no selectable passes, the last one visited stays
            // selected and focus still lands on an element even when every upgrade is owned or
            // locked.
            toBeSelected = selectable.gameObject;
            if (selectable.IsActive() && selectable.IsInteractable() && upgradeController != null && upgradeController.canSubmit)
            {
                break;
            }
        }

        setSelected(toBeSelected);
        // Fills the info panel for the initial selection; later selections update it through
        // OnSelect.
        updateUpgradeInfo(toBeSelected);
    }

    /// <summary>
    /// Method called when the user attempts to submit a menu option
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnSubmit(BaseEventData eventData)
    {
        // This shouldn't be occurring, but check well in case the navigation picks the wrong selectable
        if (upgradeSaveData.GetNumberOfUpgradesUnlocked() >= (int)rank)
        {
            // Reached when the owned count already equals or exceeds the rank value; for example,
            // at rank value 2 with two upgrades owned, every submit only plays the cancel sound
            // and opens no modal, so no purchase can follow.
            Debugger.Log("This shouldn't happen, but in case it does this skips to the end of the function");
            Singleton<GUIAudioManager>.SharedInstance.PlayCancel();
        }
        // OnSubmit handling for Turret Upgrade
        else if (eventData.selectedObject == buttons.turretButton.gameObject)
        {
            // canSubmit chooses between opening the confirm modal and playing the refusal sound;
            // the modal is anchored on the selected button, and the dismiss handler matches
            // eventArgs.buttonSender against the same button objects.
            if (buttons.turretButton.canSubmit)
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();
                // The localized upgrade title is passed as the argument of the choose message.
                showModalTwoButton(eventData.selectedObject, localize("GUI.Upgrade.ChooseUpgradeMessage", localize(buttons.turretButton.upgradeTitleKey)), localize("GUI.Default.Confirm"), localize("GUI.Default.Cancel"));
            }
            else
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayUpgradeCancel();
            }
        }
        // OnSubmit handling for Yamato Upgrade
        else if (eventData.selectedObject == buttons.yamatoButton.gameObject)
        {
            // The remaining branches repeat this pattern, one for each button in UpgradeButtons.
            if (buttons.yamatoButton.canSubmit)
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();
                showModalTwoButton(eventData.selectedObject, localize("GUI.Upgrade.ChooseUpgradeMessage", localize(buttons.yamatoButton.upgradeTitleKey)), localize("GUI.Default.Confirm"), localize("GUI.Default.Cancel"));
            }
            else
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayUpgradeCancel();
            }
        }
        // OnSubmit handling for Shield Upgrade
        else if (eventData.selectedObject == buttons.shieldButton.gameObject)
        {
            if (buttons.shieldButton.canSubmit)
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();
                showModalTwoButton(eventData.selectedObject, localize("GUI.Upgrade.ChooseUpgradeMessage", localize(buttons.shieldButton.upgradeTitleKey)), localize("GUI.Default.Confirm"), localize("GUI.Default.Cancel"));
            }
            else
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayUpgradeCancel();
            }
        }
        // OnSubmit handling for Engine Upgrade
        else if (eventData.selectedObject == buttons.engineButton.gameObject)
        {
            if (buttons.engineButton.canSubmit)
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();
                showModalTwoButton(eventData.selectedObject, localize("GUI.Upgrade.ChooseUpgradeMessage", localize(buttons.engineButton.upgradeTitleKey)), localize("GUI.Default.Confirm"), localize("GUI.Default.Cancel"));
            }
            else
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayUpgradeCancel();
            }
        }
        // OnSubmit handling for Divorced Ship Upgrade
        else if (eventData.selectedObject == buttons.divorcedShipButton.gameObject)
        {
            if (buttons.divorcedShipButton.canSubmit)
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();
                // Ship unlocks use the ship upgrade message key rather than the choose upgrade key
                // used by the first four buttons.
                showModalTwoButton(eventData.selectedObject, localize("GUI.Upgrade.ShipUpgradeMessage", localize(buttons.divorcedShipButton.upgradeTitleKey)), localize("GUI.Default.Confirm"), localize("GUI.Default.Cancel"));
            }
            else
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayUpgradeCancel();
            }
        }
        // OnSubmit handling for Rotating Ship Upgrade
        else if (eventData.selectedObject == buttons.rotatingShipButton.gameObject)
        {
            if (buttons.rotatingShipButton.canSubmit)
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();
                showModalTwoButton(eventData.selectedObject, localize("GUI.Upgrade.ShipUpgradeMessage", localize(buttons.rotatingShipButton.upgradeTitleKey)), localize("GUI.Default.Confirm"), localize("GUI.Default.Cancel"));
            }
            else
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayUpgradeCancel();
            }
        }
        // OnSubmit handling for Power Ship Upgrade
        else if (eventData.selectedObject == buttons.powerShipButton.gameObject)
        {
            if (buttons.powerShipButton.canSubmit)
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();
                showModalTwoButton(eventData.selectedObject, localize("GUI.Upgrade.ShipUpgradeMessage", localize(buttons.powerShipButton.upgradeTitleKey)), localize("GUI.Default.Confirm"), localize("GUI.Default.Cancel"));
            }
            else
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayUpgradeCancel();
            }
        }
        // OnSubmit handling for Beam Ship Upgrade
        else if (eventData.selectedObject == buttons.beamShipButton.gameObject)
        {
            if (buttons.beamShipButton.canSubmit)
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();
                showModalTwoButton(eventData.selectedObject, localize("GUI.Upgrade.ShipUpgradeMessage", localize(buttons.beamShipButton.upgradeTitleKey)), localize("GUI.Default.Confirm"), localize("GUI.Default.Cancel"));
            }
            else
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayUpgradeCancel();
            }
        }
        // OnSubmit handling for Metal Ship Upgrade
        else if (eventData.selectedObject == buttons.metalShipButton.gameObject)
        {
            // A selected object that matches none of the nine buttons falls through every branch
            // and gets no sound and no modal.
            if (buttons.metalShipButton.canSubmit)
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();
                showModalTwoButton(eventData.selectedObject, localize("GUI.Upgrade.ShipUpgradeMessage", localize(buttons.metalShipButton.upgradeTitleKey)), localize("GUI.Default.Confirm"), localize("GUI.Default.Cancel"));
            }
            else
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayUpgradeCancel();
            }
        }
    }

    /// <summary>
    /// Method called when the user selects a menu option
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnSelect(BaseEventData eventData)
    {
        // Keeps the info panel in step with the object that gains selection, which must carry an
        // UpgradeButtonController.
        updateUpgradeInfo(eventData.selectedObject);
    }

    /// <summary>
    /// Method called when the user navigates on the menu screen
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnMove(BaseEventData eventData)
    {
        // The event must be a PlayerAxisEventData, or the cast throws.
        PlayerAxisEventData playerEventData = (PlayerAxisEventData)eventData;

        // A move with no neighbour in that direction is not silent: the selected object gets a
        // jiggle trigger named after the direction, and the refusal sound plays. The neighbour is
        // looked up on the event sender, but the trigger is set on the selected object, which must
        // have an Animator.
        switch (playerEventData.moveDir)
        {
            case MoveDirection.Up:
            {
                Selectable currentSelectable = playerEventData.sender.GetComponent<Selectable>();
                if (currentSelectable != null && currentSelectable.FindSelectableOnUp() != null)
                {
                    Singleton<GUIAudioManager>.SharedInstance.PlayMove();
                }
                else
                {
                    eventData.selectedObject.GetComponent<Animator>().SetTrigger("JiggleUp");
                    Singleton<GUIAudioManager>.SharedInstance.PlayUpgradeCancel();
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
                else
                {
                    eventData.selectedObject.GetComponent<Animator>().SetTrigger("JiggleDown");
                    Singleton<GUIAudioManager>.SharedInstance.PlayUpgradeCancel();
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
                else
                {
                    eventData.selectedObject.GetComponent<Animator>().SetTrigger("JiggleLeft");
                    Singleton<GUIAudioManager>.SharedInstance.PlayUpgradeCancel();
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
                else
                {
                    eventData.selectedObject.GetComponent<Animator>().SetTrigger("JiggleRight");
                    Singleton<GUIAudioManager>.SharedInstance.PlayUpgradeCancel();
                }
                break;
            }
        }
    }

    private void setupButtons()
    {
        // Only switches buttons to unlocked for flags that are already true; a false flag leaves
        // its button in the state it started in.
        if (upgradeSaveData.turrets)
        {
            buttons.turretButton.SetButtonUnlocked();
        }

        if (upgradeSaveData.yamato)
        {
            buttons.yamatoButton.SetButtonUnlocked();
        }

        if (upgradeSaveData.shield)
        {
            buttons.shieldButton.SetButtonUnlocked();
        }

        if (upgradeSaveData.engine)
        {
            buttons.engineButton.SetButtonUnlocked();
        }

        if (upgradeSaveData.divorcedShip)
        {
            buttons.divorcedShipButton.SetButtonUnlocked();
        }

        if (upgradeSaveData.rotatingShip)
        {
            buttons.rotatingShipButton.SetButtonUnlocked();
        }

        if (upgradeSaveData.powerShip)
        {
            buttons.powerShipButton.SetButtonUnlocked();
        }

        if (upgradeSaveData.beamShip)
        {
            buttons.beamShipButton.SetButtonUnlocked();
        }

        if (upgradeSaveData.metalShip)
        {
            buttons.metalShipButton.SetButtonUnlocked();
        }
    }

    private void updateUpgradeInfo(GameObject selectedObject)
    {
        // Every field set here comes from this controller's keys and image.
        UpgradeButtonController upgradeController = selectedObject.GetComponent<UpgradeButtonController>();
        // Ship unlocks get a prefixed title and a suffixed description, each joined with a single
        // space; other types show their localized keys as they are.
        if (upgradeController.upgradeType == UpgradeButtonController.UpgradeType.ShipUnlock)
        {
            upgradeTitle.text = localize("Ship.DisplayName.UnlockShip") + " " + localize(upgradeController.upgradeTitleKey);
            upgradeDescription.text = localize(upgradeController.upgradeDescriptionKey) + " " + localize("Ship.Description.StoreSuffix");
        }
        else
        {
            upgradeTitle.text = localize(upgradeController.upgradeTitleKey);
            upgradeDescription.text = localize(upgradeController.upgradeDescriptionKey);
        }
        // The panel image reuses the sprite already shown on the button.
        upgradeImage.sprite = upgradeController.upgradeImage.sprite;
    }

    /// <summary>
    /// Event handler invoked when a modal is dimissed
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="eventArgs">The event arguments</param>
    protected override void dismissModalEventHandler(GameObject sender, DismissModalEventArgs eventArgs)
    {
        base.dismissModalEventHandler(sender, eventArgs);

        // Any confirm reaches this block; the button that opened the modal decides which flag is
        // set.
        if (eventArgs.buttonCallback == ButtonCallback.Confirm)
        {
            // Purchase Turret Upgrade
            if (eventArgs.buttonSender == buttons.turretButton.gameObject)
            {
                // Setting the flag and unlocking the button together keeps the save data and the
                // displayed state in step.
                upgradeSaveData.turrets = true;
                buttons.turretButton.SetButtonUnlocked();
            }
            // Purchase Yamato Upgrade
            else if (eventArgs.buttonSender == buttons.yamatoButton.gameObject)
            {
                upgradeSaveData.yamato = true;
                buttons.yamatoButton.SetButtonUnlocked();
            }
            // Purchase Shield Upgrade
            else if (eventArgs.buttonSender == buttons.shieldButton.gameObject)
            {
                upgradeSaveData.shield = true;
                buttons.shieldButton.SetButtonUnlocked();
            }
            // Purchase Engine Upgrade
            else if (eventArgs.buttonSender == buttons.engineButton.gameObject)
            {
                upgradeSaveData.engine = true;
                buttons.engineButton.SetButtonUnlocked();
            }
            // Purchase Divorced Ship Upgrade
            else if (eventArgs.buttonSender == buttons.divorcedShipButton.gameObject)
            {
                upgradeSaveData.divorcedShip = true;
                buttons.divorcedShipButton.SetButtonUnlocked();
            }
            // Purchase Rotating Ship Upgrade
            else if (eventArgs.buttonSender == buttons.rotatingShipButton.gameObject)
            {
                upgradeSaveData.rotatingShip = true;
                buttons.rotatingShipButton.SetButtonUnlocked();
            }
            // Purchase Power Ship Upgrade
            else if (eventArgs.buttonSender == buttons.powerShipButton.gameObject)
            {
                upgradeSaveData.powerShip = true;
                buttons.powerShipButton.SetButtonUnlocked();
            }
            // Purchase Beam Ship Upgrade
            else if (eventArgs.buttonSender == buttons.beamShipButton.gameObject)
            {
                upgradeSaveData.beamShip = true;
                buttons.beamShipButton.SetButtonUnlocked();
            }
            // Purchase Metal Ship Upgrade
            else if (eventArgs.buttonSender == buttons.metalShipButton.gameObject)
            {
                upgradeSaveData.metalShip = true;
                buttons.metalShipButton.SetButtonUnlocked();
            }

            // Re-enable CanvasGroup on purchased upgrade to prevent user from taking further action
            eventArgs.buttonSender.GetComponentInChildren<CanvasGroup>().ignoreParentGroups = false;

            // A confirmed choice ends the store visit with a fade out, so at most one purchase is
            // made before the menu closes.
            navigationController.SendCloseMenuEvent(ViewControllerAnimationState.FadeOut);
        }
    }
}
