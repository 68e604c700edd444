/*
 * Lets a player choose Normal or Hard difficulty for a campaign whose world and ship are assigned
 * to selectedWorld and selectedShip before submit. Highlighting a button swaps the localized
 * message, and submitting builds CampaignLaunchOptions at start level 1 and starts the game, first
 * clearing and saving any resume data. Cancel pops back through the navigation controller, and
 * moves play a sound only when there is a selectable to move to.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SelectDifficultyViewController : ViewController
{
    public Text DifficultyMessage;

    /// <summary>
    /// Must be assigned before submit; it goes straight into CampaignLaunchOptions.
    /// </summary>
    public World selectedWorld { get; set; }

    public Ship selectedShip { get; set; }

    protected override void Start ()
    {
        base.Start();
        // The Normal message is shown on start, before any highlight changes it.
        DifficultyMessage.text = localize("GUI.SelectDifficulty.NormalMessage");
    }

    public void OnSelectNormalDifficulty () {
        DifficultyMessage.text = localize("GUI.SelectDifficulty.NormalMessage");
    }

    public void OnSelectHardDifficulty () {
        DifficultyMessage.text = localize("GUI.SelectDifficulty.HardMessage");
    }

    public void OnSubmitNormalDifficulty (BaseEventData eventData)
    {
        submitDifficulty(GameDifficulty.Normal);
    }

    public void OnSubmitHardDifficulty (BaseEventData eventData)
    {
        submitDifficulty(GameDifficulty.Hard);
    }

    public void OnCancel (BaseEventData eventData) {
        Singleton<GUIAudioManager>.SharedInstance.PlayCancel();
        navigationController.Pop();
    }

    public void OnMove (BaseEventData eventData) {
        // Moves from Player2 are ignored; the others play the move sound only when the sender's
        // Selectable has a neighbour in that direction, so pushing against an edge stays silent.
        PlayerAxisEventData playerEventData = (PlayerAxisEventData)eventData;

        if (playerEventData.playerNumber == PlayerNumber.Player2) {
            return;
        }

        if (playerEventData.moveDir == MoveDirection.Up) {
            Selectable selectable = playerEventData.sender.GetComponent<Selectable>();
            if (selectable != null && selectable.FindSelectableOnUp() != null) {
                Singleton<GUIAudioManager>.SharedInstance.PlayMove();
            }
        } else if (playerEventData.moveDir == MoveDirection.Down) {
            Selectable selectable = playerEventData.sender.GetComponent<Selectable>();
            if (selectable != null && selectable.FindSelectableOnDown() != null) {
                Singleton<GUIAudioManager>.SharedInstance.PlayMove();
            }
        } else if (playerEventData.moveDir == MoveDirection.Left) {
            Selectable selectable = playerEventData.sender.GetComponent<Selectable>();
            if (selectable != null && selectable.FindSelectableOnLeft() != null) {
                Singleton<GUIAudioManager>.SharedInstance.PlayMove();
            }
        } else if (playerEventData.moveDir == MoveDirection.Right) {
            Selectable selectable = playerEventData.sender.GetComponent<Selectable>();
            if (selectable != null && selectable.FindSelectableOnRight() != null) {
                Singleton<GUIAudioManager>.SharedInstance.PlayMove();
            }
        }
    }

    /// <summary>
    /// Navigation is turned off first so no further input reaches this menu while the game starts.
    /// </summary>
    private void submitDifficulty (GameDifficulty difficulty) {
        Singleton<GUIAudioManager>.SharedInstance.PlayLaunchMission();
        EventSystem.current.sendNavigationEvents = false;

        CampaignLaunchOptions campaignLaunchOptions = new CampaignLaunchOptions(
            selectedWorld, selectedShip, difficulty, 1
        );
        // Starting a new run discards saved resume data; the game starts only in the write
        // callback, and still starts after a failed write, which is just logged.
        if (SaveDataManager.SharedInstance.currentSaveSlot.globalData.resumeData != null)
        {
            SaveDataManager.SharedInstance.currentSaveSlot.globalData.resumeData = null;
            SaveDataManager.SharedInstance.WriteUserSaveData(delegate(Exception exception){
                if (exception != null) {
                    Debugger.Log("Error saving data: " + exception.Message);
                }

                Singleton<GameManager>.SharedInstance.StartGame(campaignLaunchOptions);
            });
        } else {
            Singleton<GameManager>.SharedInstance.StartGame(campaignLaunchOptions);
        }
    }

    protected override void dismissModalEventHandler (GameObject sender, DismissModalEventArgs eventArgs)
    {
        base.dismissModalEventHandler(sender, eventArgs);
    }
}
