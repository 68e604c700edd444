using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game as the Host does, in a fresh save folder, and records the scenes it loads.
/// </summary>
public static class Game
{
	public static readonly List<string> Scenes = new List<string>();

	public static string SaveFolder { get; private set; }

	public static void Reset()
	{
		EngineLoop.Reset();
		typeof(GlobalInitializationController).GetProperty("initialized").SetValue(null, false);
		SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(SaveFolder);
		Environment.SetEnvironmentVariable("XDG_DATA_HOME", SaveFolder);
		typeof(SaveDataManager).GetField("_saveDirectoryPath", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		Scenes.Clear();
		EngineLoop.SceneBuilder = delegate(string name)
		{
			Scenes.Add(name);
			SceneTable.Build(name);
		};
	}

	/// <summary>
	/// The Steam stand-in's account lives on in the process: this starts a new one.
	/// </summary>
	public static void ClearSteamAccount()
	{
		foreach (FieldInfo field in typeof(Steamworks.SteamUserStats).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
		{
			if (field.GetValue(null) is System.Collections.IDictionary)
			{
				((System.Collections.IDictionary)field.GetValue(null)).Clear();
			}
		}
	}

	public static bool BootToTitleScreen()
	{
		Reset();
		SceneTable.BuildFirstScene();
		return EngineLoop.RunUntil(SceneTable.TitleScreenShown, 60 * 60);
	}

	/// <summary>
	/// Boots, picks save slot 1 and starts a level of the first world (or the tutorial) as the ship
	/// select does; returns once the ship has warped in and the camera follows it.
	/// </summary>
	public static CampaignLevelController StartLevel(GameMode mode, int levelNumber, bool tutorial = false, GameDifficulty difficulty = GameDifficulty.Normal)
	{
		Assert.True(BootToTitleScreen());
		SaveDataManager.SharedInstance.UnloadUserSaveData();
		SaveDataManager.SharedInstance.LoadUserSaveData(delegate(Exception e) { Assert.Null(e); });
		SaveDataManager.SharedInstance.SetCurrentSaveSlot(0);
		GameStateManager.SharedInstance.currentGameMode = mode;
		WorldManager worlds = GameManager.SharedInstance.worldManager;
		GameManager.SharedInstance.StartGame(new CampaignLaunchOptions(tutorial ? worlds.tutorialWorld : worlds.worlds[0], GameManager.SharedInstance.shipManager.ships[0], difficulty, levelNumber));
		Assert.True(EngineLoop.RunUntil(delegate { return Application.loadedLevelName == "Level" && GameObject.FindWithTag("CameraMount").GetComponent<CameraFollow>().following; }, 60 * 60));
		return GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();
	}
}
