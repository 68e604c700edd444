/*
 * Each test drives a cutscene, credits, thanks-for-playing or dialog-box flow frame by frame
 * through EngineLoop and checks what it shows and where it leads. Most tests start from
 * bootWithNewSlot; the dialog-trigger test starts a level instead. Inside the RunUntil predicates,
 * record drops consecutive repeats, so values sampled over many frames reduce to a sequence of
 * distinct states. That sequence is compared with localized strings or with scene controller
 * names. Game.Scenes.Skip(4) drops the four boot scenes, so only the scenes the flow itself loaded
 * are compared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CutsceneTests
{
	/// <summary>
	/// Boots to the title with a new save slot 1 in use, as the save screen leaves it.
	/// </summary>
	static void bootWithNewSlot()
	{
		Assert.True(Game.BootToTitleScreen());
		// Replaces the save data loaded at boot with a new UserSaveData, so flags such as
		// introCutsceneComplete come from a fresh object rather than from an earlier run.
		SaveDataManager.SharedInstance.DEBUG_ForceSetUserSaveData(new UserSaveData());
		// Index 0 is the slot the summary calls slot 1.
		SaveDataManager.SharedInstance.SetCurrentSaveSlot(0);
	}

	/// <summary>
	/// Adds the value when it differs from the last one recorded (and is not empty).
	/// </summary>
	static void record(List<string> seen, string value)
	{
		// Only consecutive repeats are dropped: recording "a", "a", "b", "a" keeps a, b, a. Text
		// typed in letter by letter therefore yields each prefix once.
		if (!string.IsNullOrEmpty(value) && (seen.Count == 0 || seen[seen.Count - 1] != value))
		{
			seen.Add(value);
		}
	}

	static string[] localized(params string[] keys)
	{
		// Gives one string per key, in key order, so the result can be compared directly with a
		// recorded sequence.
		return Localizer.SharedInstance.GetStringValue(keys);
	}

	static void recordScene<T>(List<string> scenes) where T : MonoBehaviour
	{
		// Called every frame, so a controller that stays in the scene for many frames is recorded
		// once, under its type name.
		if (UnityEngine.Object.FindObjectOfType<T>() != null)
		{
			record(scenes, typeof(T).Name);
		}
	}

	[Fact]
	public void IntroPlaysScenesCaptionsAndDialogThenSavesAndStartsTheTutorial()
	{
		bootWithNewSlot();
		GameManager.SharedInstance.StartIntroCutscene();
		List<string> scenes = new List<string>(), captions = new List<string>(), dialog = new List<string>();
		// The predicate samples, on each frame, which intro scene controller exists, the manager's
		// caption and the dialog text. It stops once Level has been loaded, within a limit of 3600
		// steps.
		Assert.True(EngineLoop.RunUntil(delegate
		{
			recordScene<IntroScene1Controller>(scenes);
			recordScene<IntroScene2Controller>(scenes);
			recordScene<IntroScene3Controller>(scenes);
			recordScene<IntroScene4Controller>(scenes);
			recordScene<IntroSceneHopsyController>(scenes);
			IntroCutsceneManager manager = UnityEngine.Object.FindObjectOfType<IntroCutsceneManager>();
			if (manager != null)
			{
				record(captions, manager.text.text);
				// TrimEnd removes the trailing space the dialog box leaves after a fully typed
				// line, as the dialog-trigger test below expects.
				record(dialog, DialogBox.SharedSceneInstance.textMesh.text.TrimEnd());
			}
			return Game.Scenes.Contains("Level");
		}, 60 * 60));

		Assert.Equal(new[] { "IntroCutscene", "Level" }, Game.Scenes.Skip(4));
		Assert.Equal(new[] { "IntroScene1Controller", "IntroScene2Controller", "IntroScene3Controller", "IntroScene4Controller", "IntroSceneHopsyController" }, scenes);
		Assert.Equal(localized("Caption.IntroCutscene.Scene1", "Caption.IntroCutscene.Scene2", "Caption.IntroCutscene.Scene3", "Caption.IntroCutscene.Scene4"), captions);
		string[] lines = localized("Dialog.IntroCutscene.SystemsFailing", "Dialog.IntroCutscene.TheyreCutOff");
		// The dialog record also holds every partial prefix, so only entries equal to a whole
		// localized line are kept. Both lines must then appear, in this order, exactly once.
		Assert.Equal(lines, dialog.Where(lines.Contains));
		SaveDataManager.SharedInstance.UnloadUserSaveData();
		// Reloading from disk after the unload shows that introCutsceneComplete was written to the
		// save file, not only set in memory.
		SaveDataManager.SharedInstance.LoadUserSaveData(delegate(Exception exception) { Assert.Null(exception); });
		SaveDataManager.SharedInstance.SetCurrentSaveSlot(0);
		Assert.True(SaveDataManager.SharedInstance.currentSaveSlot.globalData.introCutsceneComplete);
	}

	[Fact]
	public void EndingPlaysScenesAndCaptionsThenCreditsReturnToCampaignSelect()
	{
		bootWithNewSlot();
		// In one-player mode the first ending scene is expected to show the pet and hide player
		// 2's model.
		GameStateManager.SharedInstance.currentGameMode = GameMode.Mode1P;
		GameManager.SharedInstance.StartEndingCutscene();
		List<string> scenes = new List<string>(), captions = new List<string>();
		bool petShownFor1P = false;
		Assert.True(EngineLoop.RunUntil(delegate
		{
			recordScene<EndingScene1Controller>(scenes);
			recordScene<EndingScene2Controller>(scenes);
			EndingScene1Controller scene1 = UnityEngine.Object.FindObjectOfType<EndingScene1Controller>();
			// The |= latches true once any frame shows the pet without player 2, because scene 1
			// exists for only part of the run.
			petShownFor1P |= scene1 != null && scene1.petGeo.activeSelf && !scene1.player2Geo.activeSelf;
			EndingCutsceneManager manager = UnityEngine.Object.FindObjectOfType<EndingCutsceneManager>();
			if (manager != null)
			{
				record(captions, manager.text.text);
			}
			return Application.loadedLevelName == "Credits";
		}, 60 * 60));
		// Credits reached from the ending carry returnToCampaign, and the next wait shows they
		// lead to CampaignSelectMenu.
		Assert.True(UnityEngine.Object.FindObjectOfType<CreditsController>().returnToCampaign);
		Assert.True(EngineLoop.RunUntil(() => Game.Scenes.Contains("CampaignSelectMenu"), 60 * 60));

		Assert.Equal(new[] { "EndingCutscene", "Credits", "CampaignSelectMenu" }, Game.Scenes.Skip(4));
		Assert.Equal(new[] { "EndingScene1Controller", "EndingScene2Controller" }, scenes);
		Assert.Equal(localized("Caption.EndingCutscene.Scene1", "Caption.EndingCutscene.Scene2"), captions);
		Assert.True(petShownFor1P);
	}

	[Fact]
	public void CreditsFromOptionsScrollFasterOnlyForPlayer1JumpThenReturnToTitle()
	{
		bootWithNewSlot();
		// This path is the one that ends at the title screen, as the final scene check confirms.
		GameManager.SharedInstance.StartCredits(false);
		Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<CreditsController>() != null, 600));
		RectTransform container = UnityEngine.Object.FindObjectOfType<CreditsController>().creditsContainer.GetComponent<RectTransform>();

		// Player 2's jump does not count outside a two-player campaign.
		Input.SetKey(KeyCode.LeftShift, true);
		EngineLoop.Run(10);
		float slow = container.anchoredPosition.y;
		Input.SetKey(KeyCode.LeftShift, false);
		Input.SetKey(KeyCode.Space, true);
		EngineLoop.Run(10);
		// Ten frames of holding Space must move the container by more than 100, that is over 10 a
		// frame. The earlier ten frames with LeftShift had to leave y at 15 or less.
		Assert.True(container.anchoredPosition.y - slow > 10 * 10f, "holding 1P jump scrolls fast");
		Assert.True(slow <= 10 * 1.5f, "2P jump leaves the slow speed");

		// Count > 5 waits for a TitleScreen loaded after Credits, rather than matching the boot's
		// own TitleScreen, the fourth entry.
		Assert.True(EngineLoop.RunUntil(() => Game.Scenes.Contains("TitleScreen") && Game.Scenes.Count > 5, 60 * 10));
		Assert.Equal(new[] { "Credits", "TitleScreen" }, Game.Scenes.Skip(4));
	}

	[Fact]
	public void ThanksForPlayingShowsTheMessageThenReturnsToTitleOnce()
	{
		bootWithNewSlot();
		GameManager.SharedInstance.StartThanksForPlayingDeath();
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "ThanksForPlaying", 600));
		ThanksForPlayingController controller = UnityEngine.Object.FindObjectOfType<ThanksForPlayingController>();
		// The death variant shows this label; the victory test below checks the other one.
		Assert.Equal("Better love next time!", controller.bottomLabel.text);

		// 1P Pause counts while held, every frame; the scene still ends once.
		Input.SetKey(KeyCode.Joystick1Button7, true);
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "TitleScreen", 60 * 10));
		// A further 480 frames with the button still held must load no further scene, which the
		// scene list below checks.
		EngineLoop.Run(60 * 8);
		Assert.Equal(new[] { "ThanksForPlaying", "TitleScreen" }, Game.Scenes.Skip(4));
	}

	[Fact]
	public void ThanksForPlayingVictoryTimesOutToTitle()
	{
		bootWithNewSlot();
		GameManager.SharedInstance.StartThanksForPlayingVictory();
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "ThanksForPlaying", 600));
		Assert.Equal("Thanks for playing!", UnityEngine.Object.FindObjectOfType<ThanksForPlayingController>().bottomLabel.text);
		// After 540 frames the victory scene is still showing, so its timeout is longer than that;
		// the next wait allows up to 600 more frames.
		EngineLoop.Run(60 * 9);
		Assert.Equal("ThanksForPlaying", Application.loadedLevelName);
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "TitleScreen", 60 * 10));
	}

	[Fact]
	public void DialogTriggerTypesItsLinesInOrderLetterByLetterThenCloses()
	{
		// The dialog box of the level the game loads.
		Game.StartLevel(GameMode.Mode1P, 1);
		DialogBox dialogBox = SceneSingleton<DialogBox>.SharedSceneInstance;
		// The delegate gives the trigger a delay of 1 and the two dialog keys; the 30-frame check
		// below expects nothing to be shown yet.
		Prefabs.SceneObject("StartDialog", delegate(GameObject gameObject)
		{
			StartDialogTrigger trigger = gameObject.GetComponent<StartDialogTrigger>();
			trigger.delay = 1f;
			trigger.dialogKeys = new[] { "Dialog.Tutorial.Intro", "Dialog.Tutorial.1PWellDone" };
		}, typeof(StartDialogTrigger));
		List<string> shown = new List<string>();
		EngineLoop.Run(30);
		Assert.False(dialogBox.visible);
		Assert.True(EngineLoop.RunUntil(delegate
		{
			record(shown, dialogBox.textMesh.text);
			// Stops once at least two distinct texts have been seen and the box has closed again.
			return shown.Count > 1 && !dialogBox.visible;
		}, 60 * 30));

		string[] lines = localized("Dialog.Tutorial.Intro", "Dialog.Tutorial.1PWellDone");
		List<string> expected = new List<string>();
		foreach (string line in lines)
		{
			// For a line "Hi", the expected texts are "H", "Hi" and "Hi ": one more letter each
			// time, then the whole line with a trailing space. The empty text between lines is
			// skipped by record, so the two lines' prefixes follow each other directly.
			for (int length = 1; length <= line.Length + 1; length++)
			{
				expected.Add((line + " ").Substring(0, length));
			}
		}
		Assert.Equal(expected, shown);
		// Once closed, the box's text is left empty.
		Assert.Equal("", dialogBox.textMesh.text);
	}

	[Fact]
	public void NewDialogSequenceCancelsTheRunningOneAndUndismissedBoxWaitsForEnd()
	{
		bootWithNewSlot();
		DialogBox dialogBox = SceneTable.BuildDialogBox();
		// One step runs before any sequence is started on the newly built box.
		EngineLoop.Step();
		int firstEnded = 0, secondEnded = 0;
		dialogBox.StartTextSequence("First line", true, delegate { firstEnded++; });
		EngineLoop.Run(30);
		// Starting the second sequence after 30 frames cancels the first, whose callback is never
		// called (firstEnded stays 0).
		dialogBox.StartTextSequence("Second", false, delegate { secondEnded++; });
		Assert.True(EngineLoop.RunUntil(() => secondEnded > 0, 60 * 5));
		// "Second " is the fully typed line with its trailing space.
		Assert.Equal("Second ", dialogBox.textMesh.text);
		// 600 more frames neither call the second callback again nor hide the box; the box closes
		// only after End is called.
		EngineLoop.Run(60 * 10);
		Assert.Equal(0, firstEnded);
		Assert.Equal(1, secondEnded);
		Assert.True(dialogBox.visible);
		dialogBox.End();
		EngineLoop.Run(30);
		Assert.False(dialogBox.visible);
	}
}
