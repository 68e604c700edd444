/*
 * Tests that take character select and campaign select from key presses through to the start of a
 * level. `boot` comes first in each test: it reaches the title screen, hooks scene building for
 * "Level", starts collecting error logs and skin events, and puts a fresh save in slot 0. It
 * returns that slot so a test can set flags before any menu reads them. `press` and `waitForScene`
 * then step the engine frame by frame. The results are read from the launch options on
 * CampaignLevelController, the recorded skin event and the reloaded save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Character select and campaign select, driven by the players' keys up to a level's start. The
/// "Level" scene is stood in by its campaign level controller alone, which records the launch.
/// </summary>
public class SelectTests
{
	// Player 1 and player 2 keys as ControlsInit binds them.
	private const KeyCode Submit1 = KeyCode.Space, Cancel1 = KeyCode.B, Submit2 = KeyCode.LeftShift;
	/// <summary>
	/// `LevelsInWorld + 1` gives a level number one past the world's end for the invalid-resume
	/// case.
	/// </summary>
	private const int LevelsInWorld = 5;

	/// <summary>
	/// Filled by the log handler in `boot` with the text of Error and Exception messages.
	/// </summary>
	private readonly List<string> errors = new List<string>();
	/// <summary>
	/// Holds the most recent CharacterSkinsSelectedEvent, so tests can see which skins were picked.
	/// </summary>
	private CharacterSkinsSelectedEvent skinsSelected;

	private SaveSlot boot()
	{
		Assert.True(Game.BootToTitleScreen());
		// The previous builder is kept, so every scene except "Level" still builds as before.
		Action<string> build = EngineLoop.SceneBuilder;
		EngineLoop.SceneBuilder = delegate(string name)
		{
			if (name != "Level")
			{
				build(name);
				return;
			}
			// For "Level" the previous builder never runs: the name is recorded in Game.Scenes and
			// one object tagged "CampaignLevel" with a CampaignLevelController is created.
			Game.Scenes.Add(name);
			Prefabs.SceneObject("CampaignLevel", delegate(GameObject gameObject) { gameObject.tag = "CampaignLevel"; }, typeof(CampaignLevelController));
		};
		Application.logMessageReceived += delegate(string condition, string stackTrace, LogType type)
		{
			if (type == LogType.Error || type == LogType.Exception)
			{
				errors.Add(condition);
			}
		};
		EventManager.SharedInstance.AddListener<CharacterSkinsSelectedEvent>(delegate(CharacterSkinsSelectedEvent e) { skinsSelected = e; });
		// A fresh UserSaveData with slot 0 made current, so no earlier progress unlocks worlds or
		// skins.
		SaveDataManager.SharedInstance.DEBUG_ForceSetUserSaveData(new UserSaveData());
		SaveDataManager.SharedInstance.SetCurrentSaveSlot(0);
		return SaveDataManager.SharedInstance.currentSaveSlot;
	}

	private static void waitForScene(string name)
	{
		Assert.True(EngineLoop.RunUntil(delegate { return Application.loadedLevelName == name; }, 600));
	}

	/// <summary>
	/// Presses the key for one frame once the current view takes input.
	/// </summary>
	private static void press(KeyCode key)
	{
		// Waits up to 600 frames for navigation events to be on and a selection to exist, so a
		// press is not lost during transitions. The key is held for one Step and released on
		// another, so each call is one separate press.
		Assert.True(EngineLoop.RunUntil(delegate { return EventSystem.current.sendNavigationEvents && EventSystem.current.currentSelectedGameObject != null; }, 600));
		Input.SetKey(key, true);
		EngineLoop.Step();
		Input.SetKey(key, false);
		EngineLoop.Step();
	}

	private static T view<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	private static CampaignLevelController levelStart()
	{
		waitForScene("Level");
		return view<CampaignLevelController>();
	}

	/// <summary>
	/// Only player 1's keys are pressed. Tests using this expect Mode1P, with player 1 on Lover and
	/// player 2 on Cat.
	/// </summary>
	private static void chooseOnePlayerWithCat()
	{
		GameManager.SharedInstance.StartCharacterSelectMenu();
		waitForScene("CharacterSelectMenu");
		press(Submit1);
		press(Submit1);
		press(Submit1);
		press(KeyCode.RightArrow);
		press(Submit1);
		press(Submit1);
	}

	private static PlayerSkin selectedSkin(PlayerNumber playerNumber)
	{
		return PlayerManager.SharedInstance.GetComponent<PlayerSkinManager>().GetSelectedPlayerSkin(playerNumber);
	}

	private static WorldSaveData worldData(SaveSlot slot, string prefix)
	{
		return slot.campaignData.GetWorldData(prefix, false);
	}

	[Fact]
	public void TwoPlayersPickTheirSkinsAndGoOnToCampaignSelect()
	{
		SaveSlot slot = boot();
		slot.globalData.tutorialComplete = true;
		// With these two flags set, the same Submit1, RightArrow, Submit1 that leaves the skin
		// locked in ALockedSkinCannotBePicked picks Bunny.
		slot.SaveWorldCompletedData(WorldManager.UrsaMajorPrefix, GameDifficulty.Normal, GameManager.SharedInstance.shipManager.ships[0], 1);
		GameManager.SharedInstance.StartCharacterSelectMenu();
		waitForScene("CharacterSelectMenu");
		press(Submit1);
		press(KeyCode.RightArrow);
		press(Submit1);
		// Player 2's two presses take the Lover skin and two-player mode; player 1's last Submit1
		// moves on to campaign select.
		press(Submit2);
		press(Submit2);
		press(Submit1);
		waitForScene("CampaignSelectMenu");

		Assert.Equal(GameMode.Mode2P, GameStateManager.SharedInstance.currentGameMode);
		Assert.Equal(PlayerSkin.Type.Bunny, skinsSelected.player1Skin.type);
		Assert.Equal(PlayerSkin.Type.Lover, skinsSelected.player2Skin.type);
		Assert.Same(skinsSelected.player1Skin, selectedSkin(PlayerNumber.Player1));
		// The world select view must appear within 60 frames, and no error may have been logged
		// during the whole flow.
		Assert.True(EngineLoop.RunUntil(delegate { return view<CampaignWorldSelectViewController>() != null; }, 60));
		Assert.Empty(errors);
	}

	[Theory]
	[InlineData(false, "IntroCutscene")]
	[InlineData(true, "Level")]
	public void BeforeTheTutorialOnePlayerGoesToTheIntroOrTheTutorial(bool introComplete, string scene)
	{
		// The fresh save leaves tutorialComplete false, so only the intro flag chooses between the
		// intro cutscene and the first tutorial level.
		SaveSlot slot = boot();
		slot.globalData.introCutsceneComplete = introComplete;
		chooseOnePlayerWithCat();
		waitForScene(scene);

		Assert.Equal(GameMode.Mode1P, GameStateManager.SharedInstance.currentGameMode);
		Assert.Equal(PlayerSkin.Type.Lover, skinsSelected.player1Skin.type);
		Assert.Equal(PlayerSkin.Type.Cat, skinsSelected.player2Skin.type);
		if (introComplete)
		{
			CampaignLevelController level = view<CampaignLevelController>();
			Assert.Same(GameManager.SharedInstance.worldManager.tutorialWorld, level.launchOptions.world);
			Assert.Same(GameManager.SharedInstance.shipManager.ships[0], level.launchOptions.ship);
			Assert.Equal(1, level.currentLevelNumber);
		}
	}

	[Fact]
	public void ALockedSkinCannotBePicked()
	{
		boot();
		GameManager.SharedInstance.StartCharacterSelectMenu();
		waitForScene("CharacterSelectMenu");
		press(Submit1);
		press(KeyCode.RightArrow);
		press(Submit1);

		// On a fresh save the skin to the right is locked: player 1 stays in the Select state, the
		// name shows "? ? ?" and the selected skin remains Lover.
		CharacterSelectController player1 = view<CharacterSelectViewController>().characterSelectControllers[0];
		Assert.Equal(SelectionMenuState.Select, player1.currentSelectionMenuState);
		Assert.Equal("? ? ?", player1.playerSkinName.GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal(PlayerSkin.Type.Lover, selectedSkin(PlayerNumber.Player1).type);
	}

	[Fact]
	public void CharacterThenCampaignSelectStartTheChosenLevelAndShipSelectWritesTheSave()
	{
		SaveSlot slot = boot();
		slot.globalData.introCutsceneComplete = true;
		slot.globalData.tutorialComplete = true;
		// Resume data exists, so campaign select first offers to resume; the DownArrow and Submit1
		// below choose a new destination instead.
		slot.SaveLevelCompletedData(WorldManager.UrsaMajorPrefix, 1, GameDifficulty.Normal, 3, 100);
		slot.globalData.resumeData = new ResumeSaveData(WorldManager.UrsaMajorPrefix, ShipManager.DefaultShipID, GameDifficulty.Normal, 1, 2, new CampaignLevelLoadProperties());
		chooseOnePlayerWithCat();
		waitForScene("CampaignSelectMenu");
		press(KeyCode.DownArrow);
		press(Submit1);                // resume: new destination
		press(Submit1);                // world select: Ursa Major
		press(KeyCode.DownArrow);
		press(KeyCode.DownArrow);
		press(KeyCode.LeftArrow);      // difficulty: easy
		press(KeyCode.UpArrow);
		press(Submit1);                // select level
		press(KeyCode.DownArrow);
		press(Submit1);                // level 2
		press(Submit1);                // the first ship
		CampaignLevelController level = levelStart();

		Assert.Equal(WorldManager.UrsaMajorPrefix, level.launchOptions.world.prefix);
		Assert.Equal(2, level.launchOptions.startLevelNumber);
		Assert.Equal(2, level.currentLevelNumber);
		Assert.Equal(GameDifficulty.Easy, level.launchOptions.difficulty);
		Assert.Equal(ShipManager.DefaultShipID, level.launchOptions.ship.id);
		Assert.Equal(GameMode.Mode1P, GameStateManager.SharedInstance.currentGameMode);
		Assert.Equal(PlayerSkin.Type.Cat, selectedSkin(PlayerNumber.Player2).type);
		// Reloading replaces the in-memory slot, so the checks below see what was written when the
		// ship was chosen: resume data cleared and level 1 still completed.
		SaveDataManager.SharedInstance.LoadUserSaveData(delegate(Exception exception) { Assert.Null(exception); });
		SaveSlot saved = SaveDataManager.SharedInstance.currentSaveSlot;
		Assert.Null(saved.globalData.resumeData);
		Assert.True(worldData(saved, WorldManager.UrsaMajorPrefix).IsLevelCompleted(1));
	}

	[Fact]
	public void AWorldIsLockedUntilTheOneBeforeIsCompleteAndTheTutorialStartsAtOnce()
	{
		SaveSlot slot = boot();
		slot.globalData.tutorialComplete = true;
		GameManager.SharedInstance.StartCampaignSelectMenu(false, 2, GameDifficulty.Normal, false, false);
		waitForScene("CampaignSelectMenu");
		// Before Ursa Major is completed, the selected world shows "? ? ?" and pressing it opens
		// no options view.
		press(Submit1);
		Assert.Equal("? ? ?", view<CampaignWorldSelectViewController>().campaignButtonText.text);
		Assert.Null(view<CampaignOptionsViewController>());

		// The slot changes while the menu stays open, and the same press then opens options for
		// Cetus, so the lock is checked at the time of the press.
		slot.SaveWorldCompletedData(WorldManager.UrsaMajorPrefix, GameDifficulty.Normal, GameManager.SharedInstance.shipManager.ships[0], 1);
		press(Submit1);
		Assert.Equal(WorldManager.CetusPrefix, view<CampaignOptionsViewController>().selectedWorld.prefix);

		// Back out, move left twice to the tutorial and submit: the tutorial level starts at once.
		press(Cancel1);
		press(KeyCode.LeftArrow);
		press(KeyCode.LeftArrow);
		press(Submit1);
		Assert.Same(GameManager.SharedInstance.worldManager.tutorialWorld, levelStart().launchOptions.world);
	}

	[Fact]
	public void ResumeStartsTheSavedLevelAndInvalidResumeDataIsPassedOver()
	{
		SaveSlot slot = boot();
		CampaignLevelLoadProperties loadProperties = new CampaignLevelLoadProperties();
		// Level number 6 is past the world's end, so the resume view must be skipped in favour of
		// world select.
		slot.globalData.resumeData = new ResumeSaveData(WorldManager.OrionPrefix, ShipManager.DivorcedShipID, GameDifficulty.Easy, 2, LevelsInWorld + 1, loadProperties);
		GameManager.SharedInstance.StartCampaignSelectMenu(false, 1, GameDifficulty.Normal, true, false);
		waitForScene("CampaignSelectMenu");
		Assert.True(EngineLoop.RunUntil(delegate { return view<CampaignWorldSelectViewController>() != null; }, 60));
		Assert.Null(view<CampaignResumeViewController>());

		// With a level number in range and the menu restarted, the resume view appears, and
		// Submit1 launches the saved world, ship, difficulty and levels. The load properties are
		// passed on as the same object, which Assert.Same checks.
		slot.globalData.resumeData.currentLevelNumber = 4;
		GameManager.SharedInstance.StartCampaignSelectMenu(false, 1, GameDifficulty.Normal, true, false);
		Assert.True(EngineLoop.RunUntil(delegate { return view<CampaignResumeViewController>() != null; }, 600));
		press(Submit1);
		CampaignLevelController level = levelStart();

		Assert.Equal(WorldManager.OrionPrefix, level.launchOptions.world.prefix);
		Assert.Equal(ShipManager.DivorcedShipID, level.launchOptions.ship.id);
		Assert.Equal(GameDifficulty.Easy, level.launchOptions.difficulty);
		Assert.Equal(2, level.launchOptions.startLevelNumber);
		Assert.Equal(4, level.currentLevelNumber);
		Assert.Same(loadProperties, level.levelLoadProperties);
	}
}
