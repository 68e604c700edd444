/*
 * Fills a world's level-select screen from the current save slot and sends the chosen level on to
 * ship selection. ViewWillAppear turns on the stage's computer screen. For each level button it
 * then works out whether the level is unlocked and sets the title, collectible count,
 * Normal-difficulty times and, on the last button, the world-complete gear icon. The press
 * handlers check the unlocked flag stored on each button before pushing the ship-select view with
 * this screen's world, difficulty, stage and level number. ViewDidDisappear turns the computer
 * screen off again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CampaignLevelSelectViewController : HubViewController {

    /// <summary>
    /// Prefab pushed onto the navigation stack when an unlocked level is chosen; it must carry a
    /// ShipSelectViewController.
    /// </summary>
    public GameObject shipSelectViewControllerPrefab;

    /// <summary>
    /// Button i stands for level i+1, and selectedWorld.levels is indexed with the same i, so it
    /// needs at least as many entries as this array.
    /// </summary>
    public CampaignLevelButtonController[] campaignLevelButtonControllers;
    /// <summary>
    /// Read in ViewWillAppear, so the pushing controller must assign it before the view appears.
    /// </summary>
    public World selectedWorld {
        get;
        set;
    }
    /// <summary>
    /// Not used when filling the buttons; it is only handed on to ship selection.
    /// </summary>
    public GameDifficulty selectedDifficulty {
        get;
        set;
    }

    public override void ViewWillAppear() {
        base.ViewWillAppear();

        CampaignWorldStageController stageController = this.stage.GetComponent<CampaignWorldStageController>();
        stageController.SetComputerScreenVisible(true);

        for (int i = 0; i < this.campaignLevelButtonControllers.Length; i++) {
            WorldSaveData worldSaveData = SaveDataManager.SharedInstance.currentSaveSlot.campaignData.GetWorldData(this.selectedWorld.prefix, false);
            CampaignLevelButtonController button = this.campaignLevelButtonControllers[i];
            // Button 0 (level 1) and button 1 (level 2) both follow whether level 1 is completed.
            // From button 2 on, button i follows level i, so button 3 (level 4) needs level 3
            // completed.
            bool unlocked = worldSaveData.IsLevelCompleted(i > 0 ? i : 1);
            button.SetLevelTitle(i+1, localize(this.selectedWorld.levels[i].levelSubtitleKey), unlocked);

            if (unlocked) {
                // Times come from the Normal-difficulty record whatever selectedDifficulty holds;
                // a null record leaves the times at their -1 defaults.
                LevelSaveData levelSaveData = worldSaveData.GetLevelSaveData(i+1, GameDifficulty.Normal);
                int numberOfMacGuffinsCollectedInLevel = worldSaveData.GetMaximumNumberOfMacGuffinsCollectedInLevel(i+1);
                int bossPoints = 0;

                float fastestTimeNormal = -1f;
                float bestTimeHard = -1f;
                float fastestTimeAllMacguffinsNormal = -1f;
                float bestTimeAllMacguffinsHard = -1f;

                if (levelSaveData != null) {
                    fastestTimeNormal = (float)levelSaveData.minimumCompletionTime;
                    fastestTimeAllMacguffinsNormal = (float)levelSaveData.minimumCompletionTimeAllMacGuffins;    
                }

                button.SetFriends(numberOfMacGuffinsCollectedInLevel, bossPoints);
                button.SetTimes(fastestTimeNormal, bestTimeHard, fastestTimeAllMacguffinsNormal, bestTimeAllMacguffinsHard);
            }

            // Compared by reference with the array's final element, so only the last button gets
            // the world-complete gear state.
            if (this.campaignLevelButtonControllers[i] == this.campaignLevelButtonControllers.Last()) {
                button.SetGearIcon(worldSaveData.IsWorldCompleted());
            }

            // Stored for locked buttons too, so the press handlers can reject them with the
            // cancel-style sound.
            this.campaignLevelButtonControllers[i].unlocked = unlocked;
        }
    }

    public override void ViewDidDisappear() {
        // Hides the computer screen before the base teardown, undoing what ViewWillAppear switched
        // on.
        CampaignWorldStageController stageController = this.stage.GetComponent<CampaignWorldStageController>();
        stageController.SetComputerScreenVisible(false);

        base.ViewDidDisappear();
    }

    public void OnCancel(BaseEventData eventData) {
        Singleton<GUIAudioManager>.SharedInstance.PlayCancel();
        this.navigationController.Pop();
    }

    public void OnMove(BaseEventData eventData) {
        // The cast throws InvalidCastException if the event is not a PlayerAxisEventData.
        PlayerAxisEventData axisEventData = (PlayerAxisEventData)eventData;

        // The move sound plays only when the sender has a Selectable neighbour in that direction,
        // so pushing against an edge stays silent.
        if (axisEventData.moveDir == UnityEngine.EventSystems.MoveDirection.Up) {
            Selectable selectable = axisEventData.sender.GetComponent<Selectable>();
            if (selectable != null && selectable.FindSelectableOnUp() != null) {
                Singleton<GUIAudioManager>.SharedInstance.PlayMove();
            }
        }
        else if (axisEventData.moveDir == UnityEngine.EventSystems.MoveDirection.Down) {
            Selectable selectable = axisEventData.sender.GetComponent<Selectable>();
            if (selectable != null && selectable.FindSelectableOnDown() != null) {
                Singleton<GUIAudioManager>.SharedInstance.PlayMove();
            }
        }
        else if (axisEventData.moveDir == UnityEngine.EventSystems.MoveDirection.Left) {
            Selectable selectable = axisEventData.sender.GetComponent<Selectable>();
            if (selectable != null && selectable.FindSelectableOnLeft() != null) {
                Singleton<GUIAudioManager>.SharedInstance.PlayMove();
            }
        }
        else if (axisEventData.moveDir == UnityEngine.EventSystems.MoveDirection.Right) {
            Selectable selectable = axisEventData.sender.GetComponent<Selectable>();
            if (selectable != null && selectable.FindSelectableOnRight() != null) {
                Singleton<GUIAudioManager>.SharedInstance.PlayMove();
            }
        }
    }

    public void Level1ButtonPressed(BaseEventData eventData) {
        // Each handler maps button index N-1 to level N: index 0 here is level 1.
        if (this.campaignLevelButtonControllers[0].unlocked) {
            this.levelButtonPressed(1);
        }
        else {
            Singleton<GUIAudioManager>.SharedInstance.PlayUpgradeCancel();
        }
    }

    public void Level2ButtonPressed(BaseEventData eventData) {
        if (this.campaignLevelButtonControllers[1].unlocked) {
            this.levelButtonPressed(2);
        }
        else {
            Singleton<GUIAudioManager>.SharedInstance.PlayUpgradeCancel();
        }
    }

    public void Level3ButtonPressed(BaseEventData eventData) {
        if (this.campaignLevelButtonControllers[2].unlocked) {
            this.levelButtonPressed(3);
        }
        else {
            Singleton<GUIAudioManager>.SharedInstance.PlayUpgradeCancel();
        }
    }

    public void Level4ButtonPressed(BaseEventData eventData) {
        if (this.campaignLevelButtonControllers[3].unlocked) {
            this.levelButtonPressed(4);
        }
        else {
            Singleton<GUIAudioManager>.SharedInstance.PlayUpgradeCancel();
        }
    }

    public void Level5ButtonPressed(BaseEventData eventData) {
        if (this.campaignLevelButtonControllers[4].unlocked) {
            this.levelButtonPressed(5);
        }
        else {
            Singleton<GUIAudioManager>.SharedInstance.PlayUpgradeCancel();
        }
    }

    // #### PRIVATE METHODS ####

    // ### NAVIGATION FUNCTIONALITY ###

    private void levelButtonPressed(int level) {
        // The ship-select view is pushed first and only then given difficulty, world, start level
        // and stage, so those values exist only after Push returns.
        Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();
        GameObject shipSelectViewControllerGO = this.navigationController.Push(this.shipSelectViewControllerPrefab);
        ShipSelectViewController shipSelectViewController = shipSelectViewControllerGO.GetComponent<ShipSelectViewController>();
        shipSelectViewController.selectedDifficulty = this.selectedDifficulty;
        shipSelectViewController.selectedWorld = this.selectedWorld;
        shipSelectViewController.selectedStartLevelNumber = level;
        shipSelectViewController.stage = this.stage;
    }
}
