/*
 * The in-level pause menu. When it appears, it localizes its texts and, in the tutorial world,
 * shows either the skip-tutorial or the quit-to-campaign button depending on whether the tutorial
 * is complete. Resume and cancel both unpause audio and close the menu with a scale-out. Restart,
 * skip tutorial and the two quit options each open a two-button confirmation and store the
 * returned modal. dismissModalEventHandler compares the dismissed sender against those stored
 * modals to know which prompt was confirmed. It then clears that reference, stops GUI music,
 * unpauses audio, closes the menu and starts the new scene.
 */
using UnityEngine;
using System;

using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PauseMenuViewController : ViewController {

    public GameObject optionsMenuViewControllerPrefab;

    public GameObject changeDifficultyViewControllerPrefab;

    public Button restartLevelButton;

    public Button tutorialButton;

    public Button quitToCampaignButton;

    /// <summary>
    /// This and the next three fields are set when their confirmation opens. They are cleared only
    /// when that confirmation is dismissed with Confirm. Opening the same prompt again overwrites
    /// the reference.
    /// </summary>
    private ModalController restartLevelModal;

    private ModalController quitToTitleModal;

    private ModalController skipTutorialModal;

    private ModalController quitToCampaignModal;

    public override void ViewWillAppear() {
        foreach (LocalizeText text in this.GetComponentsInChildren<LocalizeText>()) {
            text.Localize();
        }

        // Finds the level object by the "CampaignLevel" tag. If none exists, GetComponent on null
        // throws.
        CampaignLevelController controller = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();

        if (controller.launchOptions.world == Singleton<GameManager>.SharedInstance.worldManager.tutorialWorld) {
            // In the tutorial world, exactly one of the two buttons is active: skip tutorial while
            // the tutorial is incomplete, quit to campaign once it is complete.
            tutorialButton.gameObject.SetActive(!SaveDataManager.SharedInstance.currentSaveSlot.globalData.tutorialComplete);
            quitToCampaignButton.gameObject.SetActive(SaveDataManager.SharedInstance.currentSaveSlot.globalData.tutorialComplete);

        } else {
            // Outside the tutorial world, only the tutorial button is hidden. The quit-to-campaign
            // button keeps whatever active state it already has.
            tutorialButton.gameObject.SetActive(false);
        }

        // The base appear runs last, after the button visibility has been decided.
        base.ViewWillAppear();
    }

    /// <summary>
    /// Does the same as OnCancel: unpauses music and sound, then closes with a scale-out.
    /// </summary>
    public void ResumeButtonPressed(BaseEventData eventData) {
        Singleton<GUIAudioManager>.SharedInstance.PlayUnpause();
        Singleton<AudioManager>.SharedInstance.UnpauseMusicAndSound();

        this.navigationController.SendCloseMenuEvent(ViewControllerAnimationState.ScaleOut);
    }

    public void ChangeDifficultyButtonPressed(BaseEventData eventData) {
        GUIAudioManager.SharedInstance.PlayConfirm();
        this.navigationController.Push(this.changeDifficultyViewControllerPrefab);
    }

    public void OptionButtonPressed(BaseEventData eventData) {
        GUIAudioManager.SharedInstance.PlayConfirm();
        this.navigationController.Push(this.optionsMenuViewControllerPrefab);
    }

    public void AchievementsButtonPressed(BaseEventData eventData) {
        GUIAudioManager.SharedInstance.PlayConfirm();

        // The achievements overlay opens only when Steam is initialized. Otherwise the press only
        // plays the sound.
        if (SteamManager.Initialized) {
            Steamworks.SteamFriends.ActivateGameOverlay("Achievements");
        }
    }

    public void SkipTutorialButtonPressed(BaseEventData eventData) {
        GUIAudioManager.SharedInstance.PlayConfirm();

        // The modal is kept so the dismiss handler can recognise a Confirm on this prompt.
        this.skipTutorialModal = this.showModalTwoButton(eventData.selectedObject, this.localize("GUI.PauseMenu.SkipTutorialMessage"), this.localize("GUI.PauseMenu.SkipTutorialConfirm"), this.localize("GUI.Default.Cancel"));
    }

    public void RestartLevelButtonPressed(BaseEventData eventData) {
        GUIAudioManager.SharedInstance.PlayConfirm();

        // The prompt text is the restart message and the progress warning, joined by a newline.
        this.restartLevelModal = this.showModalTwoButton(eventData.selectedObject, this.localize("GUI.PauseMenu.RestartLevelMessage") + System.Environment.NewLine + this.localize("GUI.PauseMenu.ProgressWarningMessage"), this.localize("GUI.PauseMenu.RestartLevelConfirm"), this.localize("GUI.Default.Cancel"));
    }

    public void QuitToCampaignButtonPressed(BaseEventData eventData) {
        GUIAudioManager.SharedInstance.PlayConfirm();

        this.quitToCampaignModal = this.showModalTwoButton(eventData.selectedObject, this.localize("GUI.PauseMenu.QuitToTitleMessage") + System.Environment.NewLine + this.localize("GUI.PauseMenu.ProgressWarningMessage"), this.localize("GUI.PauseMenu.QuitToTitleConfirm"), this.localize("GUI.Default.Cancel"));
    }

    public void QuitToTitleButtonPressed(BaseEventData eventData) {
        GUIAudioManager.SharedInstance.PlayConfirm();

        this.quitToTitleModal = this.showModalTwoButton(eventData.selectedObject, this.localize("GUI.PauseMenu.QuitToTitleMessage") + System.Environment.NewLine + this.localize("GUI.PauseMenu.ProgressWarningMessage"), this.localize("GUI.PauseMenu.QuitToTitleConfirm"), this.localize("GUI.Default.Cancel"));
    }

    public void OnCancel(BaseEventData eventData) {
        Singleton<GUIAudioManager>.SharedInstance.PlayUnpause();
        Singleton<AudioManager>.SharedInstance.UnpauseMusicAndSound();

        this.navigationController.SendCloseMenuEvent(ViewControllerAnimationState.ScaleOut);
    }
    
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
    /// Makes the restart button non-interactable. Nothing in this class re-enables it.
    /// </summary>
    public void DisableRestartButton() {
        this.restartLevelButton.interactable = false;
    }

    /// <summary>
    /// Each block matches the sender against one stored modal and acts only on Confirm. Any other
    /// button callback falls through with no effect beyond the base handler.
    /// </summary>
    protected override void dismissModalEventHandler(GameObject sender, DismissModalEventArgs eventArgs) {
        base.dismissModalEventHandler(sender, eventArgs);

        if (this.quitToTitleModal != null && sender == this.quitToTitleModal.gameObject && eventArgs.buttonCallback == ButtonCallback.Confirm) {
            // The reference is cleared before acting, so the same dismissal cannot trigger the
            // action again.
            this.quitToTitleModal = null;

            GUIAudioManager.SharedInstance.StopMusic();
            // Audio is unpaused before leaving, so the next scene does not start with paused music
            // and sound.
            Singleton<AudioManager>.SharedInstance.UnpauseMusicAndSound();

            this.navigationController.SendCloseMenuEvent(ViewControllerAnimationState.ScaleOut);
            Singleton<GameManager>.SharedInstance.StartTitleScreen();
        }

        if (this.restartLevelModal != null && sender == this.restartLevelModal.gameObject && eventArgs.buttonCallback == ButtonCallback.Confirm) {
            this.restartLevelModal = null;

            GUIAudioManager.SharedInstance.StopMusic();
            Singleton<AudioManager>.SharedInstance.UnpauseMusicAndSound();

            this.navigationController.SendCloseMenuEvent(ViewControllerAnimationState.ScaleOut);

            CampaignLevelController controller = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();
            // The restart reuses the current level's launch options, level number and load
            // properties taken from the level controller.
            Singleton<GameManager>.SharedInstance.RestartCurrentLevel(controller.launchOptions, controller.currentLevelNumber, controller.levelLoadProperties, 0.0f, false);
        }

        if (this.skipTutorialModal != null && sender == this.skipTutorialModal.gameObject && eventArgs.buttonCallback == ButtonCallback.Confirm) {
            this.skipTutorialModal = null;

            // The flag is set in memory before the asynchronous write, so the saved data records
            // the tutorial as complete. The fade and menu change below go ahead without waiting
            // for the write.
            SaveDataManager.SharedInstance.currentSaveSlot.globalData.tutorialComplete = true;

            SaveDataManager.SharedInstance.WriteUserSaveData(delegate(Exception exception) {
                if (exception != null) {
                    // On a write failure, the current modal is dismissed first and then the error
                    // message is shown.
                    Singleton<ModalManager>.SharedInstance.DismissCurrentModal(ButtonCallback.None);
                    this.showModalOneButton(null, exception.Message, this.localize("GUI.Default.OK"));
                }
            });

            GUIAudioManager.SharedInstance.StopMusic();
            Singleton<AudioManager>.SharedInstance.UnpauseMusicAndSound();

            this.navigationController.SendCloseMenuEvent(ViewControllerAnimationState.ScaleOut);

            Singleton<GameManager>.SharedInstance.FadeOutToScreen(delegate() {
                // The campaign select menu opens only after the fade-out completes, with world
                // number 1 and Normal difficulty.
                Singleton<GameManager>.SharedInstance.StartCampaignSelectMenu(true, 1, GameDifficulty.Normal, false, false);
            });
        }

        if (this.quitToCampaignModal != null && sender == this.quitToCampaignModal.gameObject && eventArgs.buttonCallback == ButtonCallback.Confirm) {
            this.quitToCampaignModal = null;

            GUIAudioManager.SharedInstance.StopMusic();
            Singleton<AudioManager>.SharedInstance.UnpauseMusicAndSound();

            this.navigationController.SendCloseMenuEvent(ViewControllerAnimationState.ScaleOut);

            CampaignLevelController controller = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();

            // World numbers are one-based. A world at array index 2 gives 3, and a world missing
            // from the array gives -1 + 1 = 0.
            int worldNumber = Array.IndexOf(Singleton<GameManager>.SharedInstance.worldManager.worlds, controller.launchOptions.world) + 1;

            Singleton<GameManager>.SharedInstance.StartCampaignSelectMenu(true, worldNumber, controller.launchOptions.difficulty, false, false);
        }
    }
}
