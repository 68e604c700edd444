/*
 * Lets the player pick a difficulty for a campaign world, then either start the campaign at level
 * 1 or open the level-select screen. The choice lives in difficultyIndex, an int cast to and from
 * GameDifficulty. Left and right moves on the difficulty button step it within
 * DefaultGameDifficulty's bounds, and setupDifficultyButton redraws the label, description and
 * arrows from it. The description and arrows show only while the difficulty button is selected.
 * Both confirm handlers push the next view and hand it the world, difficulty and stage.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CampaignOptionsViewController : HubViewController {

    public GameObject shipSelectViewControllerPrefab;
    public GameObject campaignLevelSelectViewControllerPrefab;

    /// <summary>
    /// Compared with the sender to decide whether the description and arrows are shown.
    /// </summary>
    public GameObject difficultyButton;
    /// <summary>
    /// Made non-interactable in Start until level 1 of the world is completed.
    /// </summary>
    public Button selectLevelButton;

    public NavigationArrowButtonController difficultyArrowController;
    public Text difficultyButtonText;
    public Text difficultyMessage;

    public World selectedWorld {
        get;
        set;
    }
    /// <summary>
    /// Integer value of a GameDifficulty; setupDifficultyButton maps 0 to Normal, 1 to Hard and -1
    /// to Easy.
    /// </summary>
    int difficultyIndex;
    /// <summary>
    /// Write-only: seeds difficultyIndex with the enum's integer value.
    /// </summary>
    public GameDifficulty defaultDifficulty {
        set {
            this.difficultyIndex = (int)value;
        } 
    }

    protected override void Start() {
        base.Start();

        // selectedWorld must be set before Start; the world's save data decides whether level
        // select can be reached.
        WorldSaveData worldSaveData = SaveDataManager.SharedInstance.currentSaveSlot.campaignData.GetWorldData(this.selectedWorld.prefix, false);
        if (!worldSaveData.IsLevelCompleted(1)) {
            this.selectLevelButton.interactable = false;
        }
    }

    public override void ViewWillAppear() {
        base.ViewWillAppear();
        // A null sender does not match an assigned difficultyButton, so the view appears with the
        // description transparent and both arrows hidden, while the label still shows the current
        // difficulty.
        this.setupDifficultyButton(null);
    }

    public void PlayCampaignButtonPressed(BaseEventData eventData) {
        Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();
        GameObject shipSelectViewControllerGO = this.navigationController.Push(this.shipSelectViewControllerPrefab);
        ShipSelectViewController shipSelectViewController = shipSelectViewControllerGO.GetComponent<ShipSelectViewController>();
        // Always starts at level 1, with the difficulty as currently picked here.
        shipSelectViewController.selectedDifficulty = (GameDifficulty)this.difficultyIndex;
        shipSelectViewController.selectedWorld = this.selectedWorld;
        shipSelectViewController.selectedStartLevelNumber = 1;
        shipSelectViewController.stage = this.stage;
    }

    public void StartLevelButtonPressed(BaseEventData eventData) {
        Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();
        // No start level is passed; the level-select screen takes it from the button pressed
        // there.
        GameObject campaignLevelSelectViewControllerGO = this.navigationController.Push(this.campaignLevelSelectViewControllerPrefab);
        CampaignLevelSelectViewController campaignLevelSelectViewController = campaignLevelSelectViewControllerGO.GetComponent<CampaignLevelSelectViewController>();
        campaignLevelSelectViewController.selectedDifficulty = (GameDifficulty)this.difficultyIndex;
        campaignLevelSelectViewController.selectedWorld = this.selectedWorld;
        campaignLevelSelectViewController.stage = this.stage;
    }

    public void OnCancel(BaseEventData eventData) {
        PlayerEventData playerEventData = (PlayerEventData)eventData;
        // Only Player1 or PlayerAll may back out; cancel input from other players is ignored.
        if (playerEventData.playerNumber == PlayerNumber.Player1 || playerEventData.playerNumber == PlayerNumber.PlayerAll) {
            Singleton<GUIAudioManager>.SharedInstance.PlayCancel();
            this.navigationController.Pop();
        }
    }

    public void OnSelect(BaseEventData eventData) {
        // Uses the event's selected object, so the description and arrows follow focus onto and
        // off the difficulty button.
        this.setupDifficultyButton(eventData.selectedObject);
    }

    public void OnDifficultyMove(BaseEventData eventData) {
        PlayerAxisEventData axisEventData = (PlayerAxisEventData)eventData;

        if (axisEventData.moveDir == UnityEngine.EventSystems.MoveDirection.Left) {
            // Moving left at the bound is absorbed with no sound, and an index below MinIndex is
            // pulled up to it. Example: at MinIndex+1 a left move plays the swipe and reaches
            // MinIndex; the next left move only reassigns MinIndex.
            if (this.difficultyIndex > DefaultGameDifficulty.MinIndex) {
                Singleton<GUIAudioManager>.SharedInstance.PlaySwipe();
                this.difficultyIndex--;
            }
            else {
                this.difficultyIndex = DefaultGameDifficulty.MinIndex;
            }
        }
        else if (axisEventData.moveDir == UnityEngine.EventSystems.MoveDirection.Right) {
            // Same rule on the right with MaxIndex: from Normal (0), a right move reaches Hard (1)
            // if MaxIndex allows it.
            if (this.difficultyIndex < DefaultGameDifficulty.MaxIndex) {
                Singleton<GUIAudioManager>.SharedInstance.PlaySwipe();
                this.difficultyIndex++;
            }
            else {
                this.difficultyIndex = DefaultGameDifficulty.MaxIndex;
            }
        }

        // Redraws after every move, changed or not.
        this.setupDifficultyButton(eventData.selectedObject);
    }

    public void OnMove(BaseEventData eventData) {
        PlayerAxisEventData axisEventData = (PlayerAxisEventData)eventData;

        // The move sound plays only if a Selectable lies that way from the sender.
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

    private void setupDifficultyButton(GameObject sender) {
        Color messageColor = this.difficultyMessage.color;

        if (sender == this.difficultyButton) {
            // Only alpha changes and the text stays active, so the message keeps its colour and
            // layout while it is hidden.
            this.difficultyMessage.color = new Color(messageColor.r, messageColor.g, messageColor.b, 1f);
            
            // An arrow shows only if another difficulty lies that way: at MinIndex the left arrow
            // hides, and at MaxIndex the right one.
            if (this.difficultyIndex > DefaultGameDifficulty.MinIndex) {
                this.difficultyArrowController.ShowNavigationArrow(NavigationArrowButtonController.Direction.Left);
            }
            else {
                this.difficultyArrowController.HideNavigationArrow(NavigationArrowButtonController.Direction.Left);
            }
            if (this.difficultyIndex < DefaultGameDifficulty.MaxIndex) {
                this.difficultyArrowController.ShowNavigationArrow(NavigationArrowButtonController.Direction.Right);
            }
            else {
                this.difficultyArrowController.HideNavigationArrow(NavigationArrowButtonController.Direction.Right);
            }
        }
        else {
            this.difficultyMessage.color = new Color(messageColor.r, messageColor.g, messageColor.b, 0f);
            this.difficultyArrowController.HideNavigationArrow(NavigationArrowButtonController.Direction.Both);
        }

        // Indices other than 0, 1 and -1 leave the label and message text unchanged.
        if (this.difficultyIndex == 0) {
            this.difficultyButtonText.text = this.localize("GUI.SelectDifficulty.Normal");
            this.difficultyMessage.text = this.localize("GUI.SelectDifficulty.NormalMessage");
        }
        else if (this.difficultyIndex == 1) {
            this.difficultyButtonText.text = this.localize("GUI.SelectDifficulty.Hard");
            this.difficultyMessage.text = this.localize("GUI.SelectDifficulty.HardMessage");
        }
        else if (this.difficultyIndex == -1) {
            this.difficultyButtonText.text = this.localize("GUI.SelectDifficulty.Easy");
            this.difficultyMessage.text = this.localize("GUI.SelectDifficulty.EasyMessage");
        }
    }
}
