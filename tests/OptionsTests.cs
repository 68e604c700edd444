/*
 * Drives the title screen's options menu with simulated key presses, steering selection through
 * the event system, then checks screen and quality settings, the audio mixer, cInput bindings and
 * the JSON in settings.dat. Each test starts from openOptionsPage or openBindings, which boot the
 * game and walk the menus. move and submit first assert that the named object is the selected one,
 * so a navigation step that lands elsewhere fails at once instead of pressing the wrong control.
 * reboot clears the static state a boot leaves in the process and boots again in the same save
 * folder, so what the later boot shows can only come from the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The options menu reached from the title screen's start menu: settings, language, control
/// remapping and credits, each written to settings.dat and read back by a fresh boot.
/// </summary>
public class OptionsTests : IDisposable
{
	[Fact]
	public void SettingsSetAudioAtOnceApplyVideoOnConfirmAndABootReadsThemBack()
	{
		openOptionsPage(1, "SettingsButtonPressed");
		move("MusicSliderValueChange", KeyCode.LeftArrow);
		// The music volume reaches the mixer as log10(v)*80-80 decibels; the saved volume here is
		// 9, so the level is about 0.954*80-80, roughly -3.7 dB.
		Assert.Equal(Mathf.Log10(9f) * 80f - 80f, mixerLevel("MusicLevel"));
		press(KeyCode.DownArrow, 3);
		submit("AntiAliasingTogglePressed");
		press(KeyCode.DownArrow, 2);
		// The saved 1920x1080 (no refresh rate) follows the screen's own list, so two steps left.
		move("ResolutionsMove", KeyCode.LeftArrow);
		move("ResolutionsMove", KeyCode.LeftArrow);
		press(KeyCode.DownArrow);
		move("VSyncMove", KeyCode.LeftArrow);
		press(KeyCode.DownArrow);
		move("TextureQualityMove", KeyCode.LeftArrow);
		press(KeyCode.UpArrow, 8);
		// Apply changes the screen and quality settings at once and raises a confirm modal, which
		// the next Return accepts.
		submit("ApplyButtonPressed");
		EngineLoop.Run(60);
		Assert.Equal(new[] { 1600, 900, 0, 1, 2 }, new[] { Screen.width, Screen.height, QualitySettings.vSyncCount, QualitySettings.masterTextureLimit, QualitySettings.antiAliasing });
		press(KeyCode.Return);
		EngineLoop.Run(60);
		// Escape leaves the settings page for the options list, where the settings button is
		// selectable again.
		press(KeyCode.Escape);
		EngineLoop.Run(60);
		Assert.NotNull(find("SettingsButtonPressed"));
		Dictionary<string, object> saved = settingsFile();
		// Whole numbers come back from MiniJSON boxed as long, and a boxed long never equals a
		// boxed int, so the expected array spells out 1600L and the like.
		Assert.Equal(new object[] { 9.0, 1600L, 900L, 0L, 1L, 2L }, new object[] { saved["musicVolume"], saved["width"], saved["height"], saved["vSyncSetting"], saved["textureQuality"], saved["antiAliasing"] });

		// The live values are moved away from the saved ones before rebooting, so matching values
		// afterwards can only come from settings.dat.
		Screen.SetResolution(800, 600, false);
		QualitySettings.antiAliasing = 0;
		Assert.True(reboot());
		Assert.Equal(new[] { 1600, 900, 0, 1, 2 }, new[] { Screen.width, Screen.height, QualitySettings.vSyncCount, QualitySettings.masterTextureLimit, QualitySettings.antiAliasing });
		Assert.True(Screen.fullScreen);
		Assert.Equal(Mathf.Log10(9f) * 80f - 80f, mixerLevel("MusicLevel"));
	}

	[Fact]
	public void CancellingTheConfirmModalRevertsTheAppliedSettingsAndSavesNothing()
	{
		openOptionsPage(1, "SettingsButtonPressed");
		press(KeyCode.DownArrow, 5);
		move("ResolutionsMove", KeyCode.LeftArrow);
		move("ResolutionsMove", KeyCode.LeftArrow);
		press(KeyCode.UpArrow, 6);
		submit("ApplyButtonPressed");
		EngineLoop.Run(60);
		Assert.Equal(1600, Screen.width);
		// Escape on the confirm modal cancels it, which puts back both the screen size and the
		// resolution selector's label.
		press(KeyCode.Escape);
		EngineLoop.Run(60);
		Assert.Equal(new[] { 1920, 1080 }, new[] { Screen.width, Screen.height });
		Assert.Equal("1920 X 1080", find("ResolutionsMove").GetComponentInChildren<Text>().text);
		press(KeyCode.Escape);
		EngineLoop.Run(60);
		Assert.NotNull(find("SettingsButtonPressed"));
		// The width is still 1920 on disk after leaving, so the cancelled resolution was never
		// written.
		Assert.Equal(1920L, settingsFile()["width"]);
	}

	[Fact]
	public void LanguageApplyRelabelsTheTextsSavesAndTheNextBootStartsInIt()
	{
		openOptionsPage(2, "LanguageButtonPressed");
		move("OnDifficultyMove", KeyCode.RightArrow);
		Assert.Equal("Русский", find("OnDifficultyMove").GetComponentInChildren<Text>().text);
		press(KeyCode.UpArrow);
		submit("ApplyButtonPressed");
		// The relabel is checked before any frame runs, and again after the page has closed, to
		// show the new text is kept.
		Assert.Equal("Назад", find("GUI.Default.Back").GetComponent<Text>().text);
		EngineLoop.Run(90);
		Assert.NotNull(find("LanguageButtonPressed"));
		Assert.Equal("Назад", find("GUI.Default.Back").GetComponent<Text>().text);
		Assert.Equal("ru_ru", settingsFile()["language"]);

		Assert.True(reboot());
		// forgetRunningSettings dropped the Localizer singleton, so the language after the reboot
		// can only come from the file.
		Assert.Same(Language.ru_ru, Localizer.SharedInstance.currentLanguage);
	}

	[Fact]
	public void RemappedKeyShowsIsSavedOnLeavingAndTheNextBootKeepsIt()
	{
		openBindings();
		Assert.Equal("M", label("Row5/Input1"));
		// Submitting the key cell puts cInput into scanning, where the next accepted key press
		// becomes the binding.
		submit("Row5/Input1");
		Assert.True(cInput.scanning);
		press(KeyCode.K);
		EngineLoop.Run(3);
		Assert.Equal("K", label("Row5/Input1"));
		press(KeyCode.Escape);
		EngineLoop.Run(30);
		press(KeyCode.Escape);
		EngineLoop.Run(90);
		Assert.NotNull(find("ControlsButtonPressed"));
		// Bindings are stored in the file under cInputStrings, keyed as cInput_ plus action name
		// plus slot.
		Dictionary<string, object> bindings = (Dictionary<string, object>)settingsFile()["cInputStrings"];
		Assert.Equal("K", bindings["cInput_1P Fire_1"]);

		Assert.True(reboot());
		Assert.Equal("K", cInput.GetText("1P Fire", 1));
		// A bare CommandPrompt with only a FireKey text child shows which key text the prompt's
		// controller writes for fire, here the rebound K.
		GameObject prompt = Prefabs.SceneObject("CommandPrompt", delegate(GameObject gameObject)
		{
			GameObject fireKey = new GameObject("FireKey", typeof(Text));
			fireKey.transform.SetParent(gameObject.transform, false);
			gameObject.GetComponent<CommandPromptController>().keyboard.fireKey = fireKey;
		}, typeof(CanvasGroup), typeof(CommandPromptController));
		Assert.Equal("K", prompt.GetComponentInChildren<Text>().text);
	}

	[Fact]
	public void RemapPassesOverForbiddenKeysSharesTakenOnesAndResetRestoresDefaults()
	{
		openBindings();
		submit("Row5/Input1");
		// Return, the key that submitted the cell, is passed over: scanning goes on and the old
		// binding stays.
		press(KeyCode.Return);
		Assert.True(cInput.scanning);
		Assert.Equal("M", cInput.GetText("1P Fire", 1));
		press(KeyCode.Space);
		EngineLoop.Run(3);
		Assert.False(cInput.scanning);
		// Space is already 1P Jump's key; taking it for Fire leaves both actions on Space rather
		// than clearing Jump.
		Assert.Equal(new[] { "Space", "Space" }, new[] { cInput.GetText("1P Fire", 1), cInput.GetText("1P Jump", 1) });
		Assert.Equal("Space", label("Row5/Input1"));
		press(KeyCode.UpArrow, 6);
		submit("ResetInputsButtonPressed");
		Assert.Equal(new[] { "M", "M" }, new[] { cInput.GetText("1P Fire", 1), label("Row5/Input1") });
	}

	[Fact]
	public void AnUnreadableSettingsFileShowsItsErrorAndOpensNothing()
	{
		// Stopping on the settings button without pressing it lets the file be spoiled before the
		// settings page reads it.
		openOptionsPage(1, null);
		File.WriteAllText(Path.Combine(SaveDataManager.saveDirectoryPath, "settings.dat"), "not json");
		submit("SettingsButtonPressed");
		EngineLoop.Run(90);
		// No Apply button means the settings page never opened; the error modal's ConfirmButton is
		// the selected object.
		Assert.Null(find("ApplyButtonPressed"));
		submit("ConfirmButton");
		EngineLoop.Run(10);
		Assert.Null(UnityEngine.Object.FindObjectOfType<ModalController>());
		Assert.NotNull(find("SettingsButtonPressed"));
	}

	[Fact]
	public void CreditsButtonStartsTheCredits()
	{
		openOptionsPage(3, "CreditsButtonPressed");
		// Loading the Credits scene takes an unknown number of frames, so the wait is bounded at
		// 300 instead of fixed.
		Assert.True(EngineLoop.RunUntil(delegate { return Game.Scenes.Contains("Credits"); }, 300));
		Assert.Equal("Credits", Application.loadedLevelName);
	}

	// ---- helpers ----

	public void Dispose()
	{
		// Static state is cleared first so the next test's boot starts fresh; the screen and
		// quality values are the baseline the cancel test expects to return to.
		forgetRunningSettings();
		Screen.SetResolution(1920, 1080, true);
		QualitySettings.vSyncCount = 1;
		QualitySettings.antiAliasing = 0;
		QualitySettings.masterTextureLimit = 0;
	}

	/// <summary>
	/// Clears what outlives a boot in this process (the Localizer and cInput's stored bindings),
	/// so the next boot has only settings.dat to go by.
	/// </summary>
	static void forgetRunningSettings()
	{
		// If a field is renamed, GetField returns null and SetValue throws, failing every test at
		// teardown.
		typeof(Localizer).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		foreach (string name in new[] { "_floats", "_ints", "_strings" })
		{
			typeof(cInputUtilities.PlayerPrefsWrapper).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		}
	}

	/// <summary>
	/// A fresh boot of the game in the same save folder.
	/// </summary>
	static bool reboot()
	{
		forgetRunningSettings();
		EngineLoop.Reset();
		// Clearing the flag keeps the new boot from seeing the earlier boot's initialization.
		typeof(GlobalInitializationController).GetProperty("initialized").SetValue(null, false);
		SceneTable.BuildFirstScene();
		// Waits at most 3600 frames; false means the title screen never appeared.
		return EngineLoop.RunUntil(SceneTable.TitleScreenShown, 60 * 60);
	}

	/// <summary>
	/// Boots, presses to play, opens the options and presses one of its buttons.
	/// </summary>
	static void openOptionsPage(int downs, string button)
	{
		Assert.True(Game.BootToTitleScreen());
		press(KeyCode.Return);
		EngineLoop.Run(120);
		press(KeyCode.DownArrow);
		submit("OptionButtonPressed");
		EngineLoop.Run(30);
		// downs picks the options entry; callers use 0 for controls, 1 for settings, 2 for
		// language and 3 for credits.
		press(KeyCode.DownArrow, downs);
		if (button != null)
		{
			submit(button);
			EngineLoop.Run(90);
		}
	}

	/// <summary>
	/// Opens the player one binding screen and goes to row 5, "1P Fire", its Input1 the keyboard key.
	/// </summary>
	static void openBindings()
	{
		openOptionsPage(0, "ControlsButtonPressed");
		submit("Controls1PButtonPressed");
		EngineLoop.Run(30);
		press(KeyCode.DownArrow, 6);
		press(KeyCode.RightArrow);
	}

	static Dictionary<string, object> settingsFile()
	{
		// Reads the file afresh on each call; a missing file throws, and a top-level value that is
		// not a JSON object fails the cast.
		return (Dictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(Path.Combine(SaveDataManager.saveDirectoryPath, "settings.dat")));
	}

	static float mixerLevel(string name)
	{
		float value;
		// GetFloat returns false for a parameter the mixer does not expose, which fails the test
		// here instead of yielding 0.
		Assert.True(AudioManager.SharedInstance.mixMaster.GetFloat(name, out value));
		return value;
	}

	static GameObject find(string name)
	{
		return GameObject.Find(name);
	}

	static string label(string name)
	{
		return find(name).GetComponentInChildren<Text>().text;
	}

	static void press(KeyCode key, int times = 1)
	{
		Menus.Press(key, times);
	}

	static void submit(string name)
	{
		move(name, KeyCode.Return);
	}

	static void move(string name, KeyCode key)
	{
		GameObject target = find(name);
		Assert.True(target != null && target == EventSystem.current.currentSelectedGameObject, name + " not selected");
		press(key);
	}
}
