/*
 * Drives the title screen and start menu through the Menus helpers. Press holds a key for one
 * frame and releases it the next, so each press is a single down and up for the input module and
 * costs two frames. Selected names the EventSystem's current selection, and ModalText gives the
 * open modal's message; both return null when there is none. Most assertions compare these with
 * button names or localized strings. ToStartMenu can seed save.dat before the first submit,
 * because submitting on the prompt is what loads that file.
 */
using System.Collections.Generic;
using System.IO;
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drives the title's menus as a player does: keys through cInput and the ControllerInputModule.
/// </summary>
public static class Menus
{
	/// <summary>
	/// Game.Reset clears SaveDataManager's cached directory, so this path follows each test's new
	/// save folder.
	/// </summary>
	public static string SavePath { get { return Path.Combine(SaveDataManager.saveDirectoryPath, "save.dat"); } }

	/// <summary>
	/// Pressing a key n times costs 2n frames.
	/// </summary>
	public static void Press(KeyCode key, int times = 1)
	{
		for (int i = 0; i < times; i++)
		{
			Input.SetKey(key, true);
			EngineLoop.Step();
			Input.SetKey(key, false);
			EngineLoop.Step();
		}
	}

	public static string Selected
	{
		get
		{
			GameObject selected = EventSystem.current.currentSelectedGameObject;
			return selected == null ? null : selected.name;
		}
	}

	public static string ModalText()
	{
		ModalController modal = Object.FindObjectOfType<ModalController>();
		return modal == null ? null : modal.messageText.text;
	}

	public static string Localized(string key)
	{
		return Localizer.SharedInstance.GetStringValue(key);
	}

	/// <summary>
	/// Boots to the prompt, puts saved (if any) in save.dat and submits until the start menu shows.
	/// </summary>
	public static void ToStartMenu(UserSaveData saved = null)
	{
		Assert.True(Game.BootToTitleScreen());
		if (saved != null)
		{
			// A separate SaveDataManager writes the file, so the shared instance has nothing
			// loaded and must read save.dat when the prompt is submitted.
			SaveDataManager writer = new SaveDataManager();
			writer.DEBUG_ForceSetUserSaveData(saved);
			writer.WriteUserSaveData(delegate(System.Exception exception) { Assert.Null(exception); });
		}
		Press(KeyCode.Return);
		// The start menu must take the selection within 120 frames of the submit.
		Assert.True(EngineLoop.RunUntil(delegate() { return Selected == "PlayGameButtonPressed"; }, 120));
	}
}

public class MenuTests
{
	[Fact]
	public void SubmitOnThePromptLoadsSaveDatAndShowsTheStartMenuAfterASecond()
	{
		Assert.True(Game.BootToTitleScreen());
		Menus.Press(KeyCode.Return);
		// The loading modal shows right after the submit, and by then save.dat exists on disk.
		Assert.Equal(Menus.Localized("GUI.SaveScreen.LoadingMessage"), Menus.ModalText());
		Assert.True(File.Exists(Menus.SavePath));
		// After 50 frames the start menu is still absent, and it must appear within 20 more, so it
		// arrives between frames 50 and 70.
		EngineLoop.Run(50);
		Assert.Null(Object.FindObjectOfType<StartMenuViewController>());
		Assert.True(EngineLoop.RunUntil(delegate() { return Menus.Selected == "PlayGameButtonPressed"; }, 20));
		Assert.Null(Object.FindObjectOfType<ModalController>());
		Assert.Equal("Version Unknown", GameObject.Find("VersionInfo").GetComponent<UnityEngine.UI.Text>().text);
	}

	[Fact]
	public void CancelOnThePromptAsksToExit_BackDismissesTheModalAndConfirmQuits()
	{
		Assert.True(Game.BootToTitleScreen());
		NavigationController navigation = Object.FindObjectOfType<NavigationController>();
		// Player one's own back button is not the title's cancel.
		Menus.Press(KeyCode.B);
		Assert.Null(Object.FindObjectOfType<ModalController>());

		Menus.Press(KeyCode.Escape);
		Assert.Equal(Menus.Localized("GUI.TitleScreen.ExitMessage"), Menus.ModalText());
		Assert.Equal("ConfirmButton", Menus.Selected);
		// The menus behind the exit modal stop taking input until it closes.
		Assert.False(navigation.isInteractable);
		Menus.Press(KeyCode.Escape);
		Assert.Null(Object.FindObjectOfType<ModalController>());
		Assert.True(navigation.isInteractable);
		// Dismissing the modal returns the selection to the prompt's OnSubmit.
		Assert.Equal("OnSubmit", Menus.Selected);
		Assert.False(EngineLoop.QuitRequested);

		// Escape opens the exit modal again, with Confirm selected, so Return quits.
		Menus.Press(KeyCode.Escape);
		Menus.Press(KeyCode.Return);
		Assert.True(EngineLoop.QuitRequested);
	}

	[Fact]
	public void AnUnreadableSaveDatShowsItsErrorWhoseOkReturnsToThePromptInsteadOfQuitting()
	{
		Assert.True(Game.BootToTitleScreen());
		// Text that is not a save makes the load fail, so the modal shows an error instead of the
		// loading message.
		File.WriteAllText(Menus.SavePath, "not a save");
		Menus.Press(KeyCode.Return);
		string error = Menus.ModalText();
		Assert.NotEqual(Menus.Localized("GUI.SaveScreen.LoadingMessage"), error);
		// Its OK closes the modal without quitting.
		Menus.Press(KeyCode.Return);
		Assert.False(EngineLoop.QuitRequested);
		Assert.Null(Menus.ModalText());

		// The prompt takes the next submit and tries the file again.
		Menus.Press(KeyCode.Return);
		// The file is read again on this submit, so the same error comes back.
		Assert.Equal(error, Menus.ModalText());
	}

	[Fact]
	public void StartMenuPushesSaveSlotsAndOptions_OpensAchievements_AndExitQuitsOnConfirm()
	{
		Menus.ToStartMenu();
		Menus.Press(KeyCode.Return);
		// Play pushes the save-slot view with slot one selected, and Escape pops back to Play.
		Assert.Equal("SlotOneButtonPressed", Menus.Selected);
		Assert.NotNull(Object.FindObjectOfType<SelectSaveSlotViewController>());
		Menus.Press(KeyCode.Escape);
		Assert.Equal("PlayGameButtonPressed", Menus.Selected);

		// Down from Play reaches Options, and the start menu leaves the scene while the options
		// view is shown.
		Menus.Press(KeyCode.DownArrow);
		Menus.Press(KeyCode.Return);
		Assert.NotNull(Object.FindObjectOfType<OptionsMenuViewController>());
		Assert.Null(Object.FindObjectOfType<StartMenuViewController>());
		Menus.Press(KeyCode.Escape);
		Assert.Equal("OptionButtonPressed", Menus.Selected);

		SteamFriends.ActivateGameOverlay(null);
		Menus.Press(KeyCode.DownArrow);
		Menus.Press(KeyCode.Return);
		Assert.Equal("Achievements", SteamFriends.lastOverlayDialog);

		// After Achievements, the next button down is Exit. It asks to confirm, and only Return on
		// that modal quits.
		Menus.Press(KeyCode.DownArrow);
		Menus.Press(KeyCode.Return);
		Assert.Equal(Menus.Localized("GUI.TitleScreen.ExitMessage"), Menus.ModalText());
		Assert.False(EngineLoop.QuitRequested);
		Menus.Press(KeyCode.Return);
		Assert.True(EngineLoop.QuitRequested);
	}

	[Fact]
	public void BackFromTheStartMenuPopsToThePromptWhichStartsAgain_InteractabilityIsCounted()
	{
		Menus.ToStartMenu();
		NavigationController navigation = Object.FindObjectOfType<NavigationController>();
		List<string> menuEvents = new List<string>();
		navigation.MenuEvent += delegate(GameObject sender, MenuEventArgs eventArgs) { menuEvents.Add(eventArgs.animationTrigger); };

		Menus.Press(KeyCode.Escape);
		// Popping the start menu raises one menu event whose trigger is SlideDown, and pushing it
		// again adds SlideUp.
		Assert.Equal(new[] { "SlideDown" }, menuEvents);
		// Only the prompt is left on the stack.
		Assert.Equal(1, navigation.stackCount);
		Assert.Equal("OnSubmit", Menus.Selected);
		Assert.Null(Object.FindObjectOfType<StartMenuViewController>());

		Menus.Press(KeyCode.Return);
		Assert.True(EngineLoop.RunUntil(delegate() { return Menus.Selected == "PlayGameButtonPressed"; }, 80));
		Assert.Equal(new[] { "SlideDown", "SlideUp" }, menuEvents);

		// Interactability is counted: after two false calls, one true call still leaves the
		// CanvasGroup locked, and the second true call unlocks it.
		navigation.SetInteractable(false);
		navigation.SetInteractable(false);
		navigation.SetInteractable(true);
		Assert.False(navigation.GetComponent<CanvasGroup>().interactable);
		navigation.SetInteractable(true);
		Assert.True(navigation.GetComponent<CanvasGroup>().interactable);
	}

	[Fact]
	public void ADisconnectedControllerShowsItsModalOverTheMenusUntilThatPlayerPressesJump()
	{
		Assert.True(Game.BootToTitleScreen());
		// An empty first joystick name reads as player one disconnected, while player two's
		// gamepad stays connected.
		Input.SetJoystickNames("", "Gamepad");
		EngineLoop.Step();
		Assert.True(SuperModalManager.SharedInstance.playerOneDisconnected);
		Assert.False(SuperModalManager.SharedInstance.playerTwoDisconnected);
		Menus.Press(KeyCode.Return);
		// Submit does nothing while the disconnect modal covers the menus, so no loading modal
		// opens.
		Assert.Null(Object.FindObjectOfType<ModalController>());

		Input.SetJoystickNames("Gamepad", "Gamepad");
		// Once the gamepad is back, player one's Jump key (Space) dismisses the disconnect modal
		// and navigation resumes. The next submit then loads the save.
		Menus.Press(KeyCode.Space);
		Assert.False(SuperModalManager.SharedInstance.playerOneDisconnected);
		Assert.True(EventSystem.current.sendNavigationEvents);
		Menus.Press(KeyCode.Return);
		Assert.Equal(Menus.Localized("GUI.SaveScreen.LoadingMessage"), Menus.ModalText());
	}
}
