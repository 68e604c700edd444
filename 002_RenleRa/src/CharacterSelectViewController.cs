/*
 * Drives a two-slot character select screen where each CharacterSelectController moves forward
 * through its selection states on submit and back on cancel. OnSubmit, OnCancel and OnMove look up
 * the slot for the sending player and run the matching transition, then updateReadyState refreshes
 * the continue and one-player prompts. Skins are shown and cycled through the
 * CharacterStageController cached when stage is set, and confirmed picks are stored in the shared
 * PlayerSkinManager. While only one player has joined, Player1 can go on from Ready to pick a CPU
 * skin in Player2's slot through the OnePlayerSelect and OnePlayerReady states. Once the picks are
 * ready, handleCharactersSelected raises the chosen skins and routes to the intro, tutorial or
 * campaign menu.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CharacterSelectViewController : HubViewController
{
    public GameObject commandPromptOverlaySingleLayout = null;

    public GameObject commandPromptOverlayDoubleLayout = null;

    public GameObject continuePrompt = null;

    public GameObject onePlayerPrompt = null;

    /// <summary>
    /// Each entry is found by its playerNumber in getCharacterSelectController; Player2's entry
    /// also serves as the CPU slot in a one-player game.
    /// </summary>
    public CharacterSelectController[] characterSelectControllers = new CharacterSelectController[2];

    /// <summary>
    /// Delay passed to CoroutineTimer.RunTimer before OnTransitionAnimationFinished runs when the
    /// view appears.
    /// </summary>
    private static readonly float FadeUpTimer = 0.7f;

    /// <summary>
    /// Count of joined players: raised when a slot goes from Start to Select and lowered when it
    /// goes back; exactly 1 makes isOnePlayerGame true.
    /// </summary>
    private int numberOfPlayers { get; set; }

    /// <summary>
    /// Cached by the stage setter; every skin display and selection call goes through it, so stage
    /// must be set before input arrives.
    /// </summary>
    private CharacterStageController characterStageController;

    private PlayerSkinManager playerSkinManager;

    void OnEnable () { }

    void OnDisable () { }

    protected override void Start ()
    {
        base.Start();
        // Every slot starts out showing its player number title.
        foreach (CharacterSelectController characterSelectController in characterSelectControllers) {
            characterSelectController.ShowPlayerTitleNumber();
        }
        // The skin manager is taken from the PlayerManager singleton's object, and earlier
        // selections are cleared before any slot confirms a skin.
        playerSkinManager = Singleton<PlayerManager>.SharedInstance.GetComponent<PlayerSkinManager>();
        playerSkinManager.ClearSelectedPlayerSkins();
    }

    public override void ViewWillAppear ()
    {
        base.ViewWillAppear();
        CoroutineTimer.RunTimer(FadeUpTimer, gameObject, OnTransitionAnimationFinished);

        // With more than one joystick name reported the single-layout prompt overlay is shown;
        // otherwise the double layout is used.
        if (Input.GetJoystickNames().Length > 1)
        {
            commandPromptOverlaySingleLayout.SetActive(true);
            commandPromptOverlayDoubleLayout.SetActive(false);
        }
        else
        {
            commandPromptOverlaySingleLayout.SetActive(false);
            commandPromptOverlayDoubleLayout.SetActive(true);
        }
    }
    public override void ViewWillDisappear ()
    {
        base.ViewWillDisappear();
        // Waits one frame before calling OnTransitionAnimationFinished, rather than the timed
        // delay used on appear.
        StartCoroutine(CoroutineUtilities.WaitForNextFrame(OnTransitionAnimationFinished));
    }

    public override GameObject stage {
        get {
            return _stage;
        }
        set {
            _stage = value;
            // Caches the stage's CharacterStageController on each assignment; the handlers use
            // this cached reference.
            characterStageController = _stage.GetComponent<CharacterStageController>();
        }
    }

    /// <summary>
    /// Joins a player: counts them, opens the slot, shows the user skins on the stage and fills the
    /// name label after those skins are shown.
    /// </summary>
    private void startToSelectTransition(CharacterSelectController characterSelectController)
    {
        numberOfPlayers++;
        Singleton<GUIAudioManager>.SharedInstance.PlayCharacterDoorOpen();
        characterSelectController.SetupSelectState();
        characterSelectController.ShowNavArrows();
        characterSelectController.GoToNextSelectionMenuState();
        characterStageController.ShowPlayerSkinsOfPlayerType(characterSelectController.playerNumber, PlayerType.User);
        characterSelectController.playerSkinName.GetComponent<Text>().text = characterStageController.GetPlayerSkinName(
            characterSelectController.playerNumber, PlayerType.User
        );
    }

    /// <summary>
    /// Confirms the shown skin. If SelectPlayer returns null the slot stays where it is and only
    /// the cancel sound plays; otherwise the slot advances and the skin is stored in
    /// PlayerSkinManager, where handleCharactersSelected later reads it.
    /// </summary>
    private void selectToReadyTransition(CharacterSelectController characterSelectController)
    {
        PlayerSkin playerSkin = characterStageController.SelectPlayer(
            characterSelectController.playerNumber, PlayerType.User
        );
        if (playerSkin != null)
        {
            if (characterSelectController.playerNumber == PlayerNumber.Player1)
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayCharacterPlayer1Confirm();
            }
            else if (characterSelectController.playerNumber == PlayerNumber.Player2)
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayCharacterPlayer2Confirm();
            }
            characterSelectController.GoToNextSelectionMenuState();
            playerSkinManager.SelectPlayerSkin(playerSkin, characterSelectController.playerNumber);
            characterSelectController.HideNavArrows();
        }
        else
        {
            Singleton<GUIAudioManager>.SharedInstance.PlayUpgradeCancel();
        }
    }

    /// <summary>
    /// Reverse of startToSelectTransition: the player leaves, so numberOfPlayers drops and the slot
    /// returns to its start look with its number title.
    /// </summary>
    private void selectToStartTransition(CharacterSelectController characterSelectController)
    {
        numberOfPlayers--;
        Singleton<GUIAudioManager>.SharedInstance.PlayCharacterDoorClose();
        characterSelectController.HideNavArrows();
        characterSelectController.SetupStartState();
        characterSelectController.ShowPlayerTitleNumber();
        characterSelectController.GoToPreviousSelectionMenuState();
    }

    /// <summary>
    /// Undoes the pick on the stage and shows the arrows again so the player can keep browsing.
    /// </summary>
    private void readyToSelectTransition(CharacterSelectController characterSelectController)
    {
        Singleton<GUIAudioManager>.SharedInstance.PlayCancel();
        characterSelectController.ShowNavArrows();
        characterStageController.DeSelectPlayer(
            characterSelectController.playerNumber, PlayerType.User
        );
        characterSelectController.GoToPreviousSelectionMenuState();
    }

    public void OnSubmit (BaseEventData eventData)
    {
        // The cast assumes the input module sends PlayerEventData; a player with no mapped slot is
        // ignored.
        PlayerEventData playerEventData = (PlayerEventData)eventData;

        CharacterSelectController characterSelectController = getCharacterSelectController(playerEventData.playerNumber);
        if (characterSelectController == null) {
            return;
        }
        // Player2's slot, which the one-player branches drive as the CPU pick.
        CharacterSelectController cpuSelectController = getCharacterSelectController(PlayerNumber.Player2);

        if (characterSelectController.currentSelectionMenuState == SelectionMenuState.Start) {
            startToSelectTransition(characterSelectController);
            updateReadyState();
        } else if (characterSelectController.currentSelectionMenuState == SelectionMenuState.Select)
        {
            selectToReadyTransition(characterSelectController);
            updateReadyState();
        } else if (characterSelectController.currentSelectionMenuState == SelectionMenuState.Ready)
        {
            // Only Player1 can continue from Ready. With every slot Ready a two-player game
            // starts; with one joined player, Player1's state moves on and Player2's slot opens as
            // a CPU pick. Example: Player2 still in Select means numberOfPlayers is 2 and not all
            // slots are Ready, so neither branch runs.
            if (characterSelectController.playerNumber == PlayerNumber.Player1 && isTwoPlayerSelectionReadyToContinue())
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();
                // Turning off navigation events stops further move, submit and cancel input from
                // the EventSystem while the next screen starts.
                EventSystem.current.sendNavigationEvents = false;
                GameStateManager.SharedInstance.currentGameMode = GameMode.Mode2P;
                handleCharactersSelected();
            } else if (characterSelectController.playerNumber == PlayerNumber.Player1 && isOnePlayerGame())
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayCharacterDoorOpen();
                characterSelectController.GoToNextSelectionMenuState();
                cpuSelectController.SetupSelectState();
                cpuSelectController.ShowNavArrows();
                characterStageController.ShowPlayerSkinsOfPlayerType(cpuSelectController.playerNumber, PlayerType.CPU);
                cpuSelectController.playerSkinName.GetComponent<Text>().text = characterStageController.GetPlayerSkinName(
                    cpuSelectController.playerNumber, PlayerType.CPU
                );
                cpuSelectController.ShowPlayerTitleCPU();
                ControllerInputModule controllerInputModule = EventSystem.current.currentInputModule as ControllerInputModule;
                // Sets the input module's active player to the submitter; the OnePlayerSelect
                // cancel branch resets it. The cast assumes the current module is a
                // ControllerInputModule.
                controllerInputModule.activePlayerNumber = characterSelectController.playerNumber;
            }
        } else if (characterSelectController.currentSelectionMenuState == SelectionMenuState.OnePlayerSelect)
        {
            Singleton<GUIAudioManager>.SharedInstance.PlayCharacterPlayer2Confirm();
            // Player1's submit confirms the CPU skin shown in Player2's slot.
            PlayerSkin playerSkin = characterStageController.SelectPlayer(
                cpuSelectController.playerNumber, PlayerType.CPU
            );
            playerSkinManager.SelectPlayerSkin(playerSkin, cpuSelectController.playerNumber);
            cpuSelectController.HideNavArrows();
            characterSelectController.GoToNextSelectionMenuState();
        } else if (characterSelectController.currentSelectionMenuState == SelectionMenuState.OnePlayerReady)
        {
            Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();
            EventSystem.current.sendNavigationEvents = false;
            GameStateManager.SharedInstance.currentGameMode = GameMode.Mode1P;
            handleCharactersSelected();
        }
        // Runs after every branch so the prompts match the final state, including the one-player
        // states.
        updateReadyState();
    }
    public void OnCancel (BaseEventData eventData)
    {
        PlayerEventData playerEventData = (PlayerEventData)eventData;

        CharacterSelectController characterSelectController = getCharacterSelectController(playerEventData.playerNumber);
        if (characterSelectController == null) {
            return;
        }
        CharacterSelectController cpuSelectController = getCharacterSelectController(PlayerNumber.Player2);

        if (characterSelectController.currentSelectionMenuState == SelectionMenuState.Start) {
            // Leaving for the title screen needs every slot back in Start, so one player's cancel
            // cannot pull the other out mid-pick.
            if (isReadyToGoBackToTitleScreen()) {
                Singleton<GUIAudioManager>.SharedInstance.PlayCancel();
                EventSystem.current.sendNavigationEvents = false;
                Singleton<GameManager>.SharedInstance.StartTitleScreen();
            }
        } else if (characterSelectController.currentSelectionMenuState == SelectionMenuState.Select)
        {
            selectToStartTransition(characterSelectController);
            updateReadyState();
        } else if (characterSelectController.currentSelectionMenuState == SelectionMenuState.Ready)
        {
            readyToSelectTransition(characterSelectController);
            updateReadyState();
        } else if (characterSelectController.currentSelectionMenuState == SelectionMenuState.OnePlayerSelect)
        {
            // Backs out of the CPU pick: Player1's state steps back and Player2's slot returns to
            // its start look.
            characterSelectController.GoToPreviousSelectionMenuState();
            Singleton<GUIAudioManager>.SharedInstance.PlayCharacterDoorClose();
            cpuSelectController.HideNavArrows();
            cpuSelectController.SetupStartState();
            cpuSelectController.ShowPlayerTitleNumber();
            ControllerInputModule controllerInputModule = EventSystem.current.currentInputModule as ControllerInputModule;
            controllerInputModule.ResetActivePlayerNumber();
        } else if (characterSelectController.currentSelectionMenuState == SelectionMenuState.OnePlayerReady)
        {
            Singleton<GUIAudioManager>.SharedInstance.PlayCancel();
            cpuSelectController.ShowNavArrows();
            // Undoes the CPU pick on the stage while Player1's state steps back, so moves cycle
            // the CPU skins again.
            characterStageController.DeSelectPlayer(
                cpuSelectController.playerNumber, PlayerType.CPU
            );
            characterSelectController.GoToPreviousSelectionMenuState();
        }
        updateReadyState();
    }
    public void OnMove (BaseEventData eventData) {
        PlayerAxisEventData playerEventData = (PlayerAxisEventData)eventData;

        // PlayerAll and PlayerNone are dropped here, although getCharacterSelectController would
        // map PlayerAll to Player1.
        if (playerEventData.playerNumber == PlayerNumber.PlayerAll || playerEventData.playerNumber == PlayerNumber.PlayerNone) {
            return;
        }

        CharacterSelectController characterSelectController = getCharacterSelectController(playerEventData.playerNumber);
        CharacterSelectController cpuSelectController = getCharacterSelectController(PlayerNumber.Player2);

        // Left calls NextSkin and Right calls PreviousSkin, and the name label is refreshed after
        // each change.
        if (characterSelectController.currentSelectionMenuState == SelectionMenuState.Select) {
            if (playerEventData.moveDir == MoveDirection.Left) {
                Singleton<GUIAudioManager>.SharedInstance.PlayCharacterSwipe();
                characterStageController.NextSkin(characterSelectController.playerNumber, PlayerType.User);
                characterSelectController.playerSkinName.GetComponent<Text>().text = characterStageController.GetPlayerSkinName(
                    characterSelectController.playerNumber, PlayerType.User
                );
            } else if (playerEventData.moveDir == MoveDirection.Right) {
                Singleton<GUIAudioManager>.SharedInstance.PlayCharacterSwipe();
                characterStageController.PreviousSkin(characterSelectController.playerNumber, PlayerType.User);
                characterSelectController.playerSkinName.GetComponent<Text>().text = characterStageController.GetPlayerSkinName(
                    characterSelectController.playerNumber, PlayerType.User
                );
            }
        } else if (characterSelectController.currentSelectionMenuState == SelectionMenuState.OnePlayerSelect)
        {
            // In OnePlayerSelect the mover's input cycles the CPU skins in Player2's slot instead
            // of its own.
            if (playerEventData.moveDir == MoveDirection.Left) {
                Singleton<GUIAudioManager>.SharedInstance.PlayCharacterSwipe();
                characterStageController.NextSkin(cpuSelectController.playerNumber, PlayerType.CPU);
                cpuSelectController.playerSkinName.GetComponent<Text>().text = characterStageController.GetPlayerSkinName(
                    cpuSelectController.playerNumber, PlayerType.CPU
                );
            } else if (playerEventData.moveDir == MoveDirection.Right) {
                Singleton<GUIAudioManager>.SharedInstance.PlayCharacterSwipe();
                characterStageController.PreviousSkin(cpuSelectController.playerNumber, PlayerType.CPU);
                cpuSelectController.playerSkinName.GetComponent<Text>().text = characterStageController.GetPlayerSkinName(
                    cpuSelectController.playerNumber, PlayerType.CPU
                );
            }
        }
    }

    /// <summary>
    /// Returns the first slot whose playerNumber matches; PlayerAll falls back to the Player1 slot,
    /// and any other unmatched number, such as PlayerNone, gives null.
    /// </summary>
    private CharacterSelectController getCharacterSelectController (PlayerNumber playerNumber) {
        foreach (CharacterSelectController characterSelectController in characterSelectControllers) {
            if (characterSelectController.playerNumber == playerNumber) {
                return characterSelectController;
            } else if (playerNumber == PlayerNumber.PlayerAll && characterSelectController.playerNumber == PlayerNumber.Player1) {
                // We don't have a controller mapped for PlayerAll so default to Player1
                return characterSelectController;
            }
        }
        return null;
    }

    /// <summary>
    /// True only when every slot is in Start; an empty array also gives true.
    /// </summary>
    private bool isReadyToGoBackToTitleScreen ()
    {
        foreach (CharacterSelectController characterSelectController in characterSelectControllers) {
            if (characterSelectController.currentSelectionMenuState != SelectionMenuState.Start) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True only when every slot is in Ready; with the two default slots both players must have
    /// confirmed.
    /// </summary>
    private bool isTwoPlayerSelectionReadyToContinue ()
    {
        foreach (CharacterSelectController characterSelectController in characterSelectControllers) {
            if (characterSelectController.currentSelectionMenuState != SelectionMenuState.Ready) {
                return false;
            }
        }
        return true;
    }

    private bool isOnePlayerGame () {
        return numberOfPlayers == 1;
    }

    /// <summary>
    /// Player1 maps to Player2 and any other value, including PlayerAll, maps to Player1.
    /// </summary>
    private PlayerNumber otherPlayerNumber (PlayerNumber playerNumber)
    {
        if (playerNumber == PlayerNumber.Player1) {
            return PlayerNumber.Player2;
        } else {
            return PlayerNumber.Player1;
        }
    }

    /// <summary>
    /// Both prompts are hidden first so at most one shows. Continue shows when every slot is Ready
    /// or Player1 is in OnePlayerReady; the one-player prompt shows when Player1 is Ready and one
    /// player joined. Example: Player1 Ready, Player2 still in Start, numberOfPlayers 1, so the
    /// one-player prompt shows.
    /// </summary>
    private void updateReadyState () {
        continuePrompt.SetActive(false);
        onePlayerPrompt.SetActive(false);

        if (
            isTwoPlayerSelectionReadyToContinue() ||
                getCharacterSelectController(PlayerNumber.Player1).currentSelectionMenuState == SelectionMenuState.OnePlayerReady
        ) {
            continuePrompt.SetActive(true);
            onePlayerPrompt.SetActive(false);
        } else if (
            getCharacterSelectController(PlayerNumber.Player1).currentSelectionMenuState == SelectionMenuState.Ready &&
                isOnePlayerGame()
        ) {
            continuePrompt.SetActive(false);
            onePlayerPrompt.SetActive(true);
        }
    }

    private void handleCharactersSelected ()
    {
        // Raised with both slots' stored skins; in a one-player game Player2's skin is the CPU
        // pick. The last two arguments are passed as null.
        EventManager.SharedInstance.Raise(new CharacterSkinsSelectedEvent(
            playerSkinManager.GetSelectedPlayerSkin(PlayerNumber.Player1),
            playerSkinManager.GetSelectedPlayerSkin(PlayerNumber.Player2), null, null
        ));
        // Before the tutorial is complete, a save without the intro goes to the intro cutscene and
        // otherwise to level 1 of the tutorial world with the first ship on Normal; after it, the
        // campaign select menu opens.
        if (!SaveDataManager.SharedInstance.currentSaveSlot.globalData.tutorialComplete) {
            if (!SaveDataManager.SharedInstance.currentSaveSlot.globalData.introCutsceneComplete) {
                Singleton<GameManager>.SharedInstance.StartIntroCutscene();
            } else {
                CampaignLaunchOptions campaignLaunchOptions = new CampaignLaunchOptions(
                    Singleton<GameManager>.SharedInstance.worldManager.tutorialWorld,
                    Singleton<GameManager>.SharedInstance.shipManager.ships[0],
                    GameDifficulty.Normal,
                    1
                );
                Singleton<GameManager>.SharedInstance.StartCampaignLevel(campaignLaunchOptions, 1);
            }
        } else {
            Singleton<GameManager>.SharedInstance.StartCampaignSelectMenu(false, 1, GameDifficulty.Normal, true, false);
        }
    }

    /// <summary>
    /// Forwards to the base handler with no handling specific to this screen.
    /// </summary>
    protected override void dismissModalEventHandler (GameObject sender, DismissModalEventArgs eventArgs)
    {
        base.dismissModalEventHandler(sender, eventArgs);
    }
}
