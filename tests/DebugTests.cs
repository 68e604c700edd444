/*
 * Runs whole game sessions through EngineLoop with keys set on the simulated Input. Each test is
 * judged by its effects on scene objects, settings, the save file and the console's lines. Each
 * instance subscribes to Application.logMessageReceived in its constructor and unsubscribes in
 * Dispose, so every test except the attract-mode health test can end by asserting that nothing was
 * logged as an error. press and hold set keys for a fixed number of steps, and choose walks the
 * debug view by row and column with them. enableDebug sets a private flag by reflection so the
 * chord can open the menu.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The debug menu (held chord, then the menu's actions through the 1P keys), the on-screen
/// console, attract mode and the tester components.
/// </summary>
public class DebugTests : IDisposable
{
	/// <summary>
	/// Holds each error or exception logged during this test, with its stack trace.
	/// </summary>
	private readonly List<string> errors = new List<string>();

	public DebugTests()
	{
		// Subscribed per instance; Dispose unsubscribes so that a later test's logs do not land in
		// this list.
		Application.logMessageReceived += capture;
	}

	public void Dispose()
	{
		Application.logMessageReceived -= capture;
	}

	private void capture(string message, string stackTrace, LogType type)
	{
		if (type == LogType.Exception || type == LogType.Error)
		{
			errors.Add(message + "\n" + stackTrace);
		}
	}

	/// <summary>
	/// The key is down for exactly one step and is released in the next, so it counts as a single
	/// press.
	/// </summary>
	private static void press(KeyCode key)
	{
		Input.SetKey(key, true);
		EngineLoop.Step();
		Input.SetKey(key, false);
		EngineLoop.Step();
	}

	private static void hold(int frames, params KeyCode[] keys)
	{
		foreach (KeyCode key in keys) Input.SetKey(key, true);
		EngineLoop.Run(frames);
		// All keys are released together, and one more step runs so the release is seen before the
		// caller goes on.
		foreach (KeyCode key in keys) Input.SetKey(key, false);
		EngineLoop.Step();
	}

	/// <summary>
	/// Boots, loads save slot 1 and plays the first level of the first world with two players (the
	/// achievements' tests count on FinishLevel1P being unlocked by them alone) once the ship has
	/// warped in.
	/// </summary>
	private static void startLevel()
	{
		Assert.True(Game.BootToTitleScreen());
		SaveDataManager.SharedInstance.UnloadUserSaveData();
		// Reloads the save data from disk and fails the test if loading reports an exception.
		SaveDataManager.SharedInstance.LoadUserSaveData(delegate(Exception e) { Assert.Null(e); });
		SaveDataManager.SharedInstance.SetCurrentSaveSlot(0);
		GameStateManager.SharedInstance.currentGameMode = GameMode.Mode2P;
		GameManager gameManager = GameManager.SharedInstance;
		gameManager.StartGame(new CampaignLaunchOptions(gameManager.worldManager.worlds[0], gameManager.shipManager.ships[0], GameDifficulty.Normal, 1));
		Assert.True(EngineLoop.RunUntil(delegate { return Application.loadedLevelName == "Level" && GameStateManager.SharedInstance.currentState == GameState.Playing; }, 60 * 60));
		WarpInOut warp = GameObject.FindWithTag("Ship").GetComponent<WarpInOut>();
		// Waits for the ship's warp to start and then to finish, so input is sent only once the
		// ship has arrived.
		Assert.True(EngineLoop.RunUntil(delegate { return warp.warping; }, 60 * 10));
		Assert.True(EngineLoop.RunUntil(delegate { return !warp.warping; }, 60 * 10));
	}

	/// <summary>
	/// As the -lovetester argument does (the test runner's command line cannot carry it).
	/// </summary>
	private static DebugController enableDebug()
	{
		DebugController debug = UnityEngine.Object.FindObjectOfType<DebugController>();
		typeof(DebugController).GetField("enabledViaCommandLine", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(debug, true);
		return debug;
	}

	/// <summary>
	/// Moves the selection with the 1P arrows to the button and presses 1P Jump on it.
	/// </summary>
	private static void choose(DebugViewController view, int row, int column)
	{
		// Moves at most 12 rows and 4 columns, so a target the view never reaches ends the loops
		// instead of hanging; Space is pressed in any case.
		for (int i = 0; i < 12 && view.currentRowIndex != row; i++) press(view.currentRowIndex < row ? KeyCode.DownArrow : KeyCode.UpArrow);
		for (int i = 0; i < 4 && view.currentColumnIndex != column; i++) press(view.currentColumnIndex < column ? KeyCode.RightArrow : KeyCode.LeftArrow);
		press(KeyCode.Space);
	}

	/// <summary>
	/// The other tests show that 31 unbroken frames of these four keys open the menu, while two
	/// holds of 20 frames each do not.
	/// </summary>
	private static readonly KeyCode[] Player1Chord = { KeyCode.N, KeyCode.M, KeyCode.Space, KeyCode.B };

	private static UserSaveData savedData()
	{
		// Reads save.dat from the save directory, so checks see what was written to disk.
		string saved = File.ReadAllText(Path.Combine(SaveDataManager.saveDirectoryPath, "save.dat"));
		return UserSaveData.CreateFromDictionary(MiniJSON.Json.Deserialize(saved) as Dictionary<string, object>);
	}

	[Fact]
	public void DebugMenuActionsReachTheirResults()
	{
		startLevel();
		DebugController debug = enableDebug();
		hold(31, Player1Chord);
		DebugViewController view = debug.GetComponent<DebugViewController>();
		// The chord hold opens the view; two more steps pass before choose starts navigating it.
		EngineLoop.Run(2);
		GameObject ship = GameObject.FindWithTag("Ship");
		HealthAndDamageNew shipHealth = ship.GetComponent<HealthAndDamageNew>();

		// The first press of row 0, column 0 turns the FPS counter on and the second turns it off.
		choose(view, 0, 0);
		Assert.NotNull(GameObject.FindWithTag("FPSCounter"));
		choose(view, 0, 0);
		Assert.Null(GameObject.FindWithTag("FPSCounter"));
		string[] spawns = { "Present", "Crowbar", "MapBottle", "MacGuffin" };
		for (int i = 0; i < spawns.Length; i++)
		{
			choose(view, 1, i);
			// Each row 1 button spawns its object between 24 and 26 units from the ship.
			Assert.InRange(Vector3.Distance(GameObject.Find(spawns[i] + "(Clone)").transform.position, ship.transform.position), 24f, 26f);
		}
		// Leaves the ship with 1 health, so the row 4, column 0 button has to restore the full
		// initialHealth.
		shipHealth.Damage(shipHealth.health - 1f, null);
		choose(view, 4, 0);
		Assert.Equal(shipHealth.initialHealth, shipHealth.health);
		choose(view, 3, 0);
		Assert.True(shipHealth.invincible);
		// The button label is rewritten to show the new state.
		Assert.Equal("Ship Invincible: True", view.buttonLayout.GetGUIItem(3, 0).guiContent.text);
		choose(view, 5, 0);
		Assert.StartsWith("Points Accumulated:", UnityEngine.Object.FindObjectOfType<GUIText>().text);
		// The map icon gets a plane with a renderer; row 6 enables that renderer and removes
		// MapDiscovery from the icon.
		GameObject.FindWithTag("LevelDetails").AddComponent<PointsOfInterestController>();
		GameObject icon = Prefabs.SceneObject("MacGuffinIcon", delegate(GameObject gameObject)
		{
			gameObject.GetComponent<MapIconMacGuffinController>().plane = new GameObject("Plane", typeof(MeshRenderer), typeof(SpriteSheet3x3));
		}, typeof(MapDiscovery), typeof(MapIconMacGuffinController));
		Renderer iconRenderer = icon.GetComponent<MapIconMacGuffinController>().plane.GetComponent<Renderer>();
		Assert.False(iconRenderer.enabled);
		choose(view, 6, 0);
		Assert.True(iconRenderer.enabled);
		Assert.Null(icon.GetComponent<MapDiscovery>());
		choose(view, 7, 0);
		// Row 7 disables the HUD camera.
		Assert.False(GameObject.FindWithTag("HudCamera").GetComponent<Camera>().enabled);
		Application.targetFrameRate = 30;
		QualitySettings.vSyncCount = 2;
		// Starting from a target rate of 30 and vSyncCount 2, the two row 8 buttons together end
		// at a rate of 60 and vSyncCount 0.
		choose(view, 8, 0);
		choose(view, 8, 1);
		Assert.Equal(60, Application.targetFrameRate);
		Assert.Equal(0, QualitySettings.vSyncCount);
		Assert.Equal("Target Frame Rate: 60", view.buttonLayout.GetGUIItem(8, 0).guiContent.text);
		choose(view, 9, 0);
		Transform cameraTarget = GameObject.FindWithTag("CameraTarget").transform;
		float offset = cameraTarget.position.x - ship.transform.position.x;
		// After row 9, 1P key 7 moves the camera target 1 unit along x relative to the ship; the
		// check compares to 3 decimal places.
		press(KeyCode.Alpha7);
		Assert.Equal(offset + 1f, cameraTarget.position.x - ship.transform.position.x, 3);
		choose(view, 10, 1);
		// Row 10, column 1 marks slot 2's tutorial as complete in save.dat.
		Assert.True(savedData().saveSlot2.globalData.tutorialComplete);
		choose(view, 11, 0);
		// Row 11 closes the menu by removing the DebugViewController.
		Assert.Null(debug.GetComponent<DebugViewController>());

		hold(31, Player1Chord);
		view = debug.GetComponent<DebugViewController>();
		EngineLoop.Run(2);
		// Reopened, the menu's row 2 finishes the level, and MissionComplete loads.
		choose(view, 2, 0);
		Assert.True(EngineLoop.RunUntil(delegate { return Application.loadedLevelName == "MissionComplete"; }, 60 * 30));
		Assert.Empty(errors);
	}

	/// <summary>
	/// The test runner's command line has no -lovetester, so the chord does nothing until the flag is
	/// set; then only all four buttons of one player, held half a second without a break, open it.
	/// </summary>
	[Fact]
	public void DebugMenuNeedsTheArgumentAndOnePlayersUnbrokenChord()
	{
		startLevel();
		DebugController debug = UnityEngine.Object.FindObjectOfType<DebugController>();
		HealthAndDamageNew shipHealth = GameObject.FindWithTag("Ship").GetComponent<HealthAndDamageNew>();
		hold(40, Player1Chord);
		// Without the flag, even 40 frames of the chord open nothing.
		Assert.Null(debug.GetComponent<DebugViewController>());
		enableDebug();
		// Two 1P keys held with two of the other player's keys make a mixed chord and open
		// nothing.
		hold(40, KeyCode.N, KeyCode.M, KeyCode.LeftShift, KeyCode.C);
		hold(20, Player1Chord);
		// Each hold ends with a released step, so these 40 frames are broken in two and open
		// nothing.
		hold(20, Player1Chord);
		Assert.Null(debug.GetComponent<DebugViewController>());
		// 31 unbroken frames of the other player's four keys open the menu.
		hold(31, KeyCode.X, KeyCode.Z, KeyCode.LeftShift, KeyCode.C);
		Assert.NotNull(debug.GetComponent<DebugViewController>());
		EngineLoop.Run(2);
		// Pressing B, one of the chord keys, closes the open menu.
		press(KeyCode.B);
		Assert.Null(debug.GetComponent<DebugViewController>());

		hold(31, Player1Chord);
		EngineLoop.Run(2);
		choose(debug.GetComponent<DebugViewController>(), 4, 1);
		// Row 4, column 1 drops the ship's health to 0, the opposite of column 0's full heal.
		Assert.Equal(0f, shipHealth.health);
		Assert.Empty(errors);
	}

	/// <summary>
	/// Nothing in the project logs through the console; it keeps what is logged to it, nineteen
	/// lines at most, across scene loads.
	/// </summary>
	[Fact]
	public void OnScreenConsoleKeepsTheLastLines()
	{
		Game.Reset();
		for (int i = 0; i < 24; i++)
		{
			CaldaLix.OnScreenConsole.Log("line " + i);
		}
		CaldaLix.OnScreenConsole.LogError("failed");
		// Loading a scene before reading shows that the lines survive the load.
		Application.LoadLevel("Logo");
		EngineLoop.Step();
		CaldaLix.OnScreenConsole console = UnityEngine.Object.FindObjectOfType<CaldaLix.OnScreenConsole>();
		List<string> lines = (List<string>)typeof(CaldaLix.OnScreenConsole).GetField("consoleLines", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(console);
		Assert.Equal(19, lines.Count);
		Assert.Equal("line 6", lines[0]);
		Assert.Equal("ERROR :: failed", lines[18]);
		Assert.Empty(errors);
	}

	/// <summary>
	/// With enableAttractMode, press to play starts attract mode: the attract world with two players;
	/// a key press returns to the title screen.
	/// </summary>
	[Fact]
	public void AttractModePlaysUntilAKeyReturnsToTheTitle()
	{
		Assert.True(Game.BootToTitleScreen());
		// With this flag, the Return press at the title screen starts attract mode.
		GameManager.SharedInstance.debugProperties.enableAttractMode = true;
		press(KeyCode.Return);
		Assert.True(EngineLoop.RunUntil(delegate { return UnityEngine.Object.FindObjectOfType<AttractModeController>() != null; }, 60 * 30));
		EngineLoop.Run(60 * 5);
		Assert.Equal("Level", Application.loadedLevelName);
		Assert.Equal(2, PlayerManager.SharedInstance.AllPlayers.Count);
		// Any key press, Q here, ends attract mode.
		press(KeyCode.Q);
		Assert.True(EngineLoop.RunUntil(SceneTable.TitleScreenShown, 60 * 30));
		Assert.Empty(errors);
	}

	[Fact]
	public void AttractModeEndsWhenTheShipFallsBelowFortyHealth()
	{
		Assert.True(Game.BootToTitleScreen());
		GameManager.SharedInstance.StartAttractMode();
		Assert.True(EngineLoop.RunUntil(delegate { return UnityEngine.Object.FindObjectOfType<AttractModeController>() != null; }, 60 * 30));
		HealthAndDamageNew shipHealth = GameObject.FindWithTag("Ship").GetComponent<HealthAndDamageNew>();
		shipHealth.health = 40f;
		// A health of exactly 40 keeps the level running through 60 frames; 39 is below the limit
		// and brings back the title screen.
		EngineLoop.Run(60);
		Assert.Equal("Level", Application.loadedLevelName);
		shipHealth.health = 39f;
		Assert.True(EngineLoop.RunUntil(SceneTable.TitleScreenShown, 60 * 30));
	}

	[Fact]
	public void TesterComponentsRunAsSceneObjects()
	{
		startLevel();
		GameObject ship = GameObject.FindWithTag("Ship");
		MusicTester music = Prefabs.SceneObject("MusicTester", delegate(GameObject gameObject)
		{
			gameObject.GetComponent<MusicTester>().track0 = new GameObject("Track0", typeof(AudioSource));
			gameObject.GetComponent<MusicTester>().track1 = new GameObject("Track1", typeof(AudioSource));
		}, typeof(MusicTester)).GetComponent<MusicTester>();
		// Once one step has passed, BulletTester has made the ship the bullet's homing target.
		GameObject bullet = Prefabs.SceneObject("Bullet", null, typeof(Rigidbody), typeof(SphereCollider), typeof(HealthAndDamageNew), typeof(BulletController), typeof(BulletTester));
		GameObject manual = Prefabs.Make("Manual");
		GameObject automatic = Prefabs.Make("Automatic");
		GameObject excluded = Prefabs.Make("Excluded");
		Prefabs.SceneObject("InstantiateAllEnemies", delegate(GameObject gameObject)
		{
			InstantiateAllEnemies enemies = gameObject.GetComponent<InstantiateAllEnemies>();
			enemies.manualPrefabs = new GameObject[] { manual };
			enemies.automaticPrefabs = new GameObject[] { automatic, excluded };
			// The excluded prefab is also listed as automatic, and it is not spawned, so exclusion
			// takes precedence; the manual prefab appears about 60 units from the ship.
			enemies.excludedPrefabs = new GameObject[] { excluded };
		}, typeof(InstantiateAllEnemies));
		EngineLoop.Step();
		Assert.Same(ship, bullet.GetComponent<BulletController>().homingTarget);
		Assert.InRange(Vector3.Distance(GameObject.Find("Manual(Clone)").transform.position, ship.transform.position), 59f, 61f);
		Assert.NotNull(GameObject.Find("Automatic(Clone)"));
		Assert.Null(GameObject.Find("Excluded(Clone)"));
		press(KeyCode.M);
		EngineLoop.Run(60);
		// After M, track1 reaches about half volume within 60 frames, and track0 is silent 61
		// frames later.
		Assert.InRange(music.track1.GetComponent<AudioSource>().volume, 0.45f, 0.55f);
		EngineLoop.Run(61);
		Assert.Equal(0f, music.track0.GetComponent<AudioSource>().volume);

		Application.LoadLevel("MissionComplete");
		Prefabs.SceneObject("MissionCompleteTester", null, typeof(MissionCompleteTester));
		EngineLoop.Step();
		// Each tester, added to a freshly loaded MissionComplete scene, shows its UI after a
		// single step.
		Assert.True(MissionCompleteManager.SharedSceneInstance.missionCompleteUI.activeSelf);
		Application.LoadLevel("MissionComplete");
		Prefabs.SceneObject("CampaignCompleteTester", null, typeof(CampaignCompleteTester));
		EngineLoop.Step();
		Assert.True(MissionCompleteManager.SharedSceneInstance.campaignCompleteUI.activeSelf);
		Assert.Empty(errors);
	}
}
