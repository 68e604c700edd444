/*
 * Starts mission complete, the store, the pause menu and change difficulty directly through
 * GameManager, after boot has prepared save slot 0 in memory. The tests then drive these screens
 * with key presses. select waits until navigation events are on and no modal is open, then sets
 * the EventSystem selection by name. submit adds a Jump press to that, and confirmModal waits for
 * a modal and presses Jump. saved reads save.dat through a new SaveDataManager so that assertions
 * see the file rather than memory. Every wait goes through waitFor, which fails the test after
 * 60*30 frames.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Mission complete and the store, the boss level's mission complete, the pause menu and change
/// difficulty: each started as the game starts it, driven by the players' keys.
/// </summary>
public class MissionTests
{
	/// <summary>
	/// Jump submits and confirms throughout these tests. Pause is the first joystick's button 7.
	/// </summary>
	private const KeyCode Jump = KeyCode.Space, Pause = KeyCode.Joystick1Button7;

	private readonly List<string> errors = new List<string>();

	/// <summary>
	/// Boots with save slot 1 in use, its level 1 of the first world finished with the given
	/// MacGuffins (as the level's end saved it).
	/// </summary>
	private SaveSlot boot(int macGuffins)
	{
		Assert.True(Game.BootToTitleScreen());
		// Unlike in LevelTests, each collected error carries its stack trace.
		Application.logMessageReceived += delegate(string condition, string stackTrace, LogType type)
		{
			if (type == LogType.Error || type == LogType.Exception)
			{
				errors.Add(condition + stackTrace);
			}
		};
		// The save data is replaced in memory with a fresh UserSaveData holding only slot 0;
		// nothing is written to disk here.
		SaveDataManager.SharedInstance.DEBUG_ForceSetUserSaveData(new UserSaveData());
		SaveDataManager.SharedInstance.currentLoadedUserSaveData.CreateSaveSlot(0);
		SaveDataManager.SharedInstance.SetCurrentSaveSlot(0);
		SaveSlot slot = SaveDataManager.SharedInstance.currentSaveSlot;
		slot.globalData.tutorialComplete = true;
		// Level 1 of the first world is recorded as finished on Normal in 95 seconds with the
		// given number of MacGuffins.
		slot.SaveLevelCompletedData(WorldManager.UrsaMajorPrefix, 1, GameDifficulty.Normal, macGuffins, 95.0);
		return slot;
	}

	private static CampaignLaunchOptions launchOptions(World world, GameDifficulty difficulty)
	{
		// Every launch uses the first ship and level 1 of the given world.
		return new CampaignLaunchOptions(world, GameManager.SharedInstance.shipManager.ships[0], difficulty, 1);
	}

	private static World world(int index)
	{
		return GameManager.SharedInstance.worldManager.worlds[index];
	}

	private static void waitFor(Func<bool> condition)
	{
		Assert.True(EngineLoop.RunUntil(delegate { return condition(); }, 60 * 30));
	}

	private static void waitForScene(string name)
	{
		waitFor(delegate { return Application.loadedLevelName == name; });
	}

	private static void press(KeyCode key)
	{
		Input.SetKey(key, true);
		EngineLoop.Step();
		Input.SetKey(key, false);
		EngineLoop.Step();
	}

	private static T find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	/// <summary>
	/// Selects the named button, as moving onto it would, once the views take input.
	/// </summary>
	private static void select(string name)
	{
		waitFor(delegate { return EventSystem.current.sendNavigationEvents && find<ModalController>() == null; });
		// Every active Selectable with a matching name is selected in turn, so the last match wins
		// if the name repeats.
		foreach (UnityEngine.UI.Selectable selectable in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Selectable>())
		{
			if (selectable.name == name)
			{
				EventSystem.current.SetSelectedGameObject(selectable.gameObject);
			}
		}
	}

	private static void submit(string name)
	{
		select(name);
		press(Jump);
	}

	private static void confirmModal()
	{
		waitFor(delegate { return find<ModalController>() != null; });
		press(Jump);
	}

	private static UserSaveData saved()
	{
		SaveDataManager reader = new SaveDataManager();
		reader.LoadUserSaveData(delegate(Exception exception) { Assert.Null(exception); });
		return reader.currentLoadedUserSaveData;
	}

	/// <summary>
	/// The mission complete screen after level 1 of the first world, the slot's only level played,
	/// finished in 95 seconds with the given MacGuffins.
	/// </summary>
	private static NormalLevelMissionCompleteController missionComplete(int collected, int previousBest)
	{
		GameManager.SharedInstance.StartMissionCompleteScreen(launchOptions(world(0), GameDifficulty.Normal), 1, new CampaignLevelLoadProperties(), new LevelCompletionData(collected, previousBest, 95.0, true, previousBest));
		// The controller may exist before it is shown, so the wait also requires it to be active
		// in the hierarchy.
		waitFor(delegate { return find<NormalLevelMissionCompleteController>() != null && find<NormalLevelMissionCompleteController>().gameObject.activeInHierarchy; });
		return find<NormalLevelMissionCompleteController>();
	}

	[Fact]
	public void MissionCompleteCountsTheNewMacGuffinsIntoTheRankThenStartsTheNextLevel()
	{
		boot(8);
		NormalLevelMissionCompleteController screen = missionComplete(8, 3);
		// The continue prompt appears once the counting has finished.
		waitFor(delegate { return screen.continuePromptContainer.activeSelf; });

		// The five rescued, three bonus, and the total's and next upgrade's icons are white.
		Assert.Equal(10, Array.FindAll(UnityEngine.Object.FindObjectsOfType<MissionCompleteMacGuffinIconController>(), delegate(MissionCompleteMacGuffinIconController icon) { return icon.iconColor == MissionCompleteMacGuffinIconController.IconColor.White; }).Length);
		// A total of 8 falls in rank 1, whose next rank starts at 15, the same thresholds the
		// EachRankStartsAtItsThreshold rows give.
		Assert.Equal("8", screen.totalMacGuffinsTextMesh.text);
		Assert.Equal(string.Format(Localizer.SharedInstance.GetStringValue("GUI.MissionComplete.Rank"), "1"), screen.rankTextMesh.text);
		Assert.Equal("15", screen.nextUpgradeTextMesh.text);
		press(Jump);
		waitFor(delegate { return Application.loadedLevelName == "Level" && GameStateManager.SharedInstance.currentState == GameState.Playing; });
		Assert.Equal(2, find<CampaignLevelController>().currentLevelNumber);
		Assert.Null(find<StoreMenuController>());
		Assert.Empty(errors);
	}

	/// <summary>
	/// Skips the mission complete screen of a slot at rank 2 with no upgrade and opens the store.
	/// </summary>
	private static StoreMenuViewController store()
	{
		// Fifteen collected from a best of 0 brings the slot to 15, which is where rank 2 starts.
		NormalLevelMissionCompleteController screen = missionComplete(15, 0);
		EngineLoop.Run(30);
		// The first Jump skips the count, so the final values show at once: 95 seconds reads as
		// 1:35. The second Jump goes on to the store.
		press(Jump);
		screen = find<NormalLevelMissionCompleteController>();
		Assert.Equal("1:35", screen.completionTimeTextMesh.text);
		Assert.Equal("15", screen.totalMacGuffinsTextMesh.text);
		press(Jump);
		waitFor(delegate { return find<StoreMenuViewController>() != null && EventSystem.current.currentSelectedGameObject != null; });
		return find<StoreMenuViewController>();
	}

	[Fact]
	public void TheStoreSellsAnUpgradeThatSaveDatHoldsForTheNextLevel()
	{
		boot(15);
		StoreMenuViewController view = store();
		Assert.Equal(string.Format(Localizer.SharedInstance.GetStringValue("GUI.StoreMenu.RankTitle"), "2"), view.rankTitle.text);
		// The turret button is selected first. Jump buys it, and confirmModal accepts the
		// purchase.
		Assert.Same(view.buttons.turretButton.gameObject, EventSystem.current.currentSelectedGameObject);
		press(Jump);
		confirmModal();
		Assert.True(view.buttons.turretButton.unlockedGameObject.activeSelf);
		waitFor(delegate { return Application.loadedLevelName == "Level" && GameStateManager.SharedInstance.currentState == GameState.Playing; });

		// saved() reads the file on each call, so both assertions check what was written to disk.
		Assert.True(saved().GetSaveSlot(0).globalData.selectedUpgrades.turrets);
		Assert.Equal(1, saved().GetSaveSlot(0).globalData.selectedUpgrades.GetNumberOfUpgradesUnlocked());
		Assert.Equal(2, find<CampaignLevelController>().currentLevelNumber);
		// What the ship's turret stations read as they wake in the next level.
		Assert.True(SaveDataManager.SharedInstance.currentSaveSlot.globalData.selectedUpgrades.UpgradeUnlocked(ControlID.Turret));
		Assert.Empty(errors);
	}

	[Fact]
	public void TheStoreRefusesAnUpgradeItsRankDoesNotReach()
	{
		SaveSlot slot = boot(15);
		StoreMenuViewController view = store();
		// The divorced ship's button is found by ShipManager.DivorcedShipID, but rank 2 does not
		// reach it.
		submit(ShipManager.DivorcedShipID);
		EngineLoop.Run(10);

		Assert.Null(find<ModalController>());
		Assert.False(slot.globalData.selectedUpgrades.divorcedShip);
		// The locked row is dimmed to 0.3, compared to 3 decimal places.
		Assert.Equal(0.3f, view.upgradeRows[1].GetComponent<CanvasGroup>().alpha, 3);
		Assert.Same(view, find<StoreMenuViewController>());
		Assert.Empty(errors);
	}

	[Theory]
	[InlineData(0, UpgradeManager.Rank.Rank1, 15)]
	[InlineData(14, UpgradeManager.Rank.Rank1, 15)]
	[InlineData(15, UpgradeManager.Rank.Rank2, 30)]
	[InlineData(79, UpgradeManager.Rank.Rank5, 80)]
	[InlineData(80, UpgradeManager.Rank.Rank6, 100)]
	[InlineData(159, UpgradeManager.Rank.Rank9, 160)]
	[InlineData(160, UpgradeManager.Rank.Rank10, -1)]
	public void EachRankStartsAtItsThreshold(int macGuffins, UpgradeManager.Rank rank, int nextRankAt)
	{
		// Each rank begins at its threshold: 14 is still rank 1, 15 is rank 2, and 160, the
		// highest rank, reports -1 because no next rank exists.
		Assert.Equal(rank, UpgradeManager.GetRank(macGuffins));
		Assert.Equal(nextRankAt, UpgradeManager.MacGuffinsRequiredForNextRank(macGuffins));
	}

	[Fact]
	public void TheBossLevelsMissionCompleteCountsTheBossTimeUpToTheTimeItself()
	{
		boot(15);
		GameManager.SharedInstance.StartCampaignCompleteScreen(launchOptions(world(0), GameDifficulty.Easy), new CampaignCompletionData(200.0, 1000.0, true, 40, 120, null, false, true));
		waitFor(delegate { return find<BossLevelMissionCompleteController>() != null && find<BossLevelMissionCompleteController>().friendsAndEnemiesContainer.activeSelf; });
		// 3:20 is the first value passed, 200 seconds, shown in minutes and seconds.
		Assert.Equal("3:20", find<BossLevelMissionCompleteController>().bossTimeTextMesh.text);
	}

	[Theory]
	[InlineData(0, false, "CampaignSelectMenu")]
	[InlineData(3, true, "EndingCutscene")]
	public void TheBossLevelsMissionCompleteGoesOnToTheNextWorldOrTheEnding(int worldIndex, bool worldPreviouslyCompleted, string scene)
	{
		boot(15);
		GameManager.SharedInstance.StartCampaignCompleteScreen(launchOptions(world(worldIndex), GameDifficulty.Easy), new CampaignCompletionData(200.0, 1000.0, true, 40, 120, null, worldPreviouslyCompleted, true));
		waitFor(delegate { return find<BossLevelMissionCompleteController>() != null && find<BossLevelMissionCompleteController>().gameObject.activeInHierarchy; });
		press(Jump);
		// After one Jump the boss time already shows its final value.
		Assert.Equal("3:20", find<BossLevelMissionCompleteController>().bossTimeTextMesh.text);
		press(Jump);
		// A world completed for the first time shows a modal that must be confirmed before the
		// scene changes.
		if (!worldPreviouslyCompleted)
		{
			// The world's friend skin is shown first.
			confirmModal();
		}
		waitForScene(scene);

		if (scene == "CampaignSelectMenu")
		{
			// Campaign select opens on the next world and plays its unlock animation.
			Assert.Equal(worldIndex + 1, find<CampaignSelectMenuController>().defaultCampaignIndex);
			Assert.True(find<CampaignSelectMenuController>().showUnlockAnimation);
		}
		Assert.Empty(errors);
	}

	private static CampaignLevelController startLevel(World world, int levelNumber)
	{
		// Clearing the list makes playing() wait for this call's Level build rather than an
		// earlier one.
		Game.Scenes.Clear();
		GameManager.SharedInstance.StartCampaignLevel(launchOptions(world, GameDifficulty.Normal), levelNumber);
		return playing();
	}

	private static CampaignLevelController playing()
	{
		waitFor(delegate { return Game.Scenes.Contains("Level") && GameStateManager.SharedInstance.currentState == GameState.Playing; });
		return find<CampaignLevelController>();
	}

	private static PauseMenuViewController pause()
	{
		press(Pause);
		waitFor(delegate { return find<PauseMenuViewController>() != null && EventSystem.current.currentSelectedGameObject != null; });
		return find<PauseMenuViewController>();
	}

	[Fact]
	public void APlayersPauseStopsTimeUntilResume()
	{
		boot(0);
		startLevel(world(0), 1);
		pause();
		Assert.True(GameStateManager.SharedInstance.isPaused);
		// Time.time must not advance during the 10 paused frames.
		float time = Time.time;
		EngineLoop.Run(10);
		Assert.Equal(time, Time.time);

		submit("AchievementsButtonPressed");
		submit("OptionButtonPressed");
		waitFor(delegate { return find<OptionsMenuViewController>() != null; });
		press(KeyCode.Escape);
		waitFor(delegate { return find<OptionsMenuViewController>() == null; });
		// Leaving the options view goes back to the pause menu, and time stays stopped.
		Assert.Equal(0f, Time.timeScale);
		submit("ResumeButtonPressed");
		waitFor(delegate { return find<PauseMenuViewController>() == null; });

		Assert.False(GameStateManager.SharedInstance.isPaused);
		// Resume restores the normal time scale of 1.
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(errors);
	}

	[Theory]
	[InlineData("RestartLevelButtonPressed", "Level")]
	[InlineData("QuitToCampaignButtonPressed", "CampaignSelectMenu")]
	[InlineData("QuitToTitleButtonPressed", "TitleScreen")]
	[InlineData("SkipTutorialButtonPressed", "CampaignSelectMenu")]
	public void EachPauseButtonConfirmedLeavesTheLevelForItsScreen(string button, string scene)
	{
		SaveSlot slot = boot(0);
		// Only the skip-tutorial row plays the tutorial world, so only that row starts with
		// tutorialComplete false.
		bool tutorial = button == "SkipTutorialButtonPressed";
		slot.globalData.tutorialComplete = !tutorial;
		startLevel(tutorial ? GameManager.SharedInstance.worldManager.tutorialWorld : world(0), 1);
		pause();
		// The list is cleared after pausing, so only scenes built because of the confirmed button
		// count.
		Game.Scenes.Clear();
		submit(button);
		confirmModal();
		waitFor(delegate { return Game.Scenes.Contains(scene) && Application.loadedLevelName == scene; });

		Assert.False(GameStateManager.SharedInstance.isPaused);
		Assert.Equal(1f, Time.timeScale);
		if (tutorial)
		{
			// Skipping the tutorial writes it as complete to save.dat.
			Assert.True(saved().GetSaveSlot(0).globalData.tutorialComplete);
		}
		Assert.Empty(errors);
	}

	[Fact]
	public void ChangeDifficultyRestartsTheLevelAtTheChosenDifficulty()
	{
		boot(0);
		startLevel(world(0), 2);
		pause();
		submit("ChangeDifficultyButtonPressed");
		waitFor(delegate { return find<ChangeDifficultyViewController>() != null; });
		select("Difficulty");
		// From Normal, LeftArrow on the Difficulty control moves to Easy, as the launch options
		// then show.
		press(KeyCode.LeftArrow);
		// The list is cleared before Apply so that playing() waits for the restarted Level.
		Game.Scenes.Clear();
		submit("ApplyButtonPressed");
		confirmModal();
		CampaignLevelController level = playing();

		Assert.Equal(GameDifficulty.Easy, level.launchOptions.difficulty);
		Assert.Equal(2, level.currentLevelNumber);
		Assert.False(GameStateManager.SharedInstance.isPaused);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(errors);
	}

	[Fact]
	public void UnpausingRestoresTheTimeScaleThePauseCovered()
	{
		// The time scale is global state, so it is reset both before and after this test to keep
		// other tests unaffected.
		TimeManager.ResetTimeScale();
		TimeManager.PushTimeScale(0.25f, TimeManager.TimeScaleSource.ShipDestroyed);
		GameStateManager.SharedInstance.PauseGame();
		// Pausing forces the scale to 0 over the pushed 0.25, and unpausing brings back the 0.25
		// rather than 1.
		Assert.Equal(0f, Time.timeScale);
		GameStateManager.SharedInstance.UnpauseGame();
		Assert.Equal(0.25f, Time.timeScale);
		TimeManager.ResetTimeScale();
	}
}
