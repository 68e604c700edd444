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
}
