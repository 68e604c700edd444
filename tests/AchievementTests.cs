/*
 * Boots the game, unlocks achievements and changes statistics through AchievementManager and
 * SteamConstants.Statistics, and runs frames with EngineLoop. Results are checked by counting
 * exact log messages and by reading achievement flags back from SteamUserStats. Each instance
 * clears the Steam account and attaches capture in its constructor, then detaches it in Dispose,
 * so logs holds only what one test logged. The analytics test reads the hits list from
 * GoogleAnalyticsV3.getInstance() in send order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Steamworks;
using UnityEngine;

/// <summary>
/// Achievements and statistics through the Steam stand-in, analytics through the GoogleAnalyticsV3
/// stand-in. Each test uses its own achievements: Steam's copy and the game's cache live on.
/// </summary>
public class AchievementTests : IDisposable
{
	/// <summary>
	/// Messages only, in arrival order; stack traces and log types are dropped.
	/// </summary>
	private readonly List<string> logs = new List<string>();

	public AchievementTests()
	{
		Game.ClearSteamAccount();
		Application.logMessageReceived += capture;
	}

	public void Dispose()
	{
		Application.logMessageReceived -= capture;
	}

	private void capture(string message, string stackTrace, LogType type)
	{
		logs.Add(message);
	}

	private int count(string message)
	{
		// Whole-message equality, so the boot message must be matched with its trailing newline,
		// and a message logged twice counts 2.
		return logs.Count(delegate(string log) { return log == message; });
	}

	private static bool storedOnSteam(string achievement)
	{
		// Reloads the client's copy from what StoreStats sent.
		bool achieved;
		SteamUserStats.RequestCurrentStats();
		// Steam names are the ID with an "Achievement" prefix, so DefeatOrion is read as
		// AchievementDefeatOrion.
		SteamUserStats.GetAchievement("Achievement" + achievement, out achieved);
		return achieved;
	}

	[Fact]
	public void StatisticsAreReceivedAtBootStoredAndReceivedAgainNextLaunch()
	{
		Assert.True(Game.BootToTitleScreen());
		Assert.Equal(1, count("Received stats and achievements from Steam\n"));
		Assert.True(SteamConstants.Statistics.initialized);

		string launches = SteamConstants.StatisticsNames.NumberOfLaunches;
		// Five above what Steam reported, so the reload below can tell the stored value from the
		// zero a fresh launch starts with.
		int stored = SteamConstants.Statistics.GetInteger(launches) + 5;
		SteamConstants.Statistics.SetInteger(launches, stored);
		AchievementManager.UnlockAchievement(AchievementID.FinishTutorial, PlayerNumber.Player1);
		EngineLoop.Run(2);
		Assert.Equal(1, count("StoreStats - success"));

		// The next launch starts from nothing; a store asked for before Steam answers waits for
		// the answer instead of sending the zeros.
		SteamConstants.Statistics.ResetAll();
		Game.Reset();
		SceneTable.BuildFirstScene();
		Singleton<SteamStatisticsAndAchievements>.SharedInstance.MarkShouldStore();
		int received = 0;
		// Reads the statistic inside the received event, so the check below sees what listeners
		// saw at that moment.
		EventManager.EventDelegate<SteamStatisticsAndAchievements.UserStatsReceivedEvent> read = delegate { received = SteamConstants.Statistics.GetInteger(launches); };
		EventManager.SharedInstance.AddListener(read);
		Assert.True(EngineLoop.RunUntil(SceneTable.TitleScreenShown, 60 * 60));
		EventManager.SharedInstance.RemoveListener(read);
		Assert.Equal(2, count("StoreStats - success"));
		Assert.Equal(stored, SteamConstants.Statistics.GetInteger(launches));
		// Listeners of the received event read the values Steam sent.
		Assert.Equal(stored, received);
	}

	[Fact]
	public void UnlockedAchievementsAreSetAndStoredOnSteam()
	{
		Assert.True(Game.BootToTitleScreen());
		AchievementManager.UnlockAchievement(AchievementID.DefeatCetus, PlayerNumber.PlayerAll);
		AchievementManager.UnlockEndOfLevelAchievements(new List<string> { AchievementID.FinishLevel1P, AchievementID.FinishLevelNoDamage }, PlayerNumber.PlayerAll);
		EngineLoop.Run(2);

		Assert.Equal(1, count("StoreStats - success"));
		foreach (string achievement in new[] { AchievementID.DefeatCetus, AchievementID.FinishLevel1P, AchievementID.FinishLevelNoDamage })
		{
			Assert.Equal(1, count("Achievement 'Achievement" + achievement + "' unlocked!"));
			Assert.True(storedOnSteam(achievement));
		}
	}

	[Fact]
	public void AnAchievementUnlockedTwiceOrUnknownIsNotStoredAgain()
	{
		Assert.True(Game.BootToTitleScreen());
		AchievementManager.UnlockAchievement(AchievementID.DefeatOrion, PlayerNumber.PlayerAll);
		EngineLoop.Run(2);
		Assert.Equal(1, count("StoreStats - success"));

		// Neither the repeat nor the unknown name may add a StoreStats success; the count is still
		// checked as 1 at the end.
		AchievementManager.UnlockAchievement(AchievementID.DefeatOrion, PlayerNumber.PlayerAll);
		AchievementManager.UnlockAchievement("NotAnAchievement", PlayerNumber.PlayerAll);
		EngineLoop.Run(2);
		Assert.False(storedOnSteam("NotAnAchievement"));

		// Next launch: the game's cache starts all locked and is filled from Steam's answer.
		Dictionary<string, bool> cache = (Dictionary<string, bool>)typeof(AchievementManager).GetField("achievementsTriggered", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		// ToList copies the keys before the loop writes to the dictionary.
		foreach (string achievement in cache.Keys.ToList())
		{
			cache[achievement] = false;
		}
		Assert.True(Game.BootToTitleScreen());
		AchievementManager.UnlockAchievement(AchievementID.DefeatOrion, PlayerNumber.PlayerAll);
		EngineLoop.Run(2);
		Assert.Equal(1, count("StoreStats - success"));
		// Once per launch would make this 2; 1 means the refilled cache already held DefeatOrion
		// as unlocked.
		Assert.Equal(1, count("Achievement 'AchievementDefeatOrion' unlocked!"));
	}

	[Fact]
	public void LaunchAndCharacterSelectedEventsReachAnalyticsWithTheirDimensions()
	{
		Assert.True(Game.BootToTitleScreen());
		List<EventHitBuilder> hits = GoogleAnalyticsV3.getInstance().sentHits;
		EventHitBuilder launch = Assert.Single(hits);
		Assert.Equal("Launch", launch.GetEventCategory());
		// Custom dimension indices 5, 6 and 7 as the launch hit carries them; the character hit
		// must carry the same.
		Dictionary<int, string> dimensions = new Dictionary<int, string> { { 5, "Steam" }, { 6, "English" }, { 7, "LinuxPlayer" } };
		Assert.Equal(dimensions, launch.GetCustomDimensions());

		// An empty player slot (no skin) sends nothing.
		PlayerSkin skin = new PlayerSkin();
		skin.nameKey = "Skin.Bunny";
		// Only the first of the four skin slots is filled, so exactly one hit, for Player1, is
		// expected.
		EventManager.SharedInstance.Raise(new CharacterSkinsSelectedEvent(skin, null, null, null));
		Assert.Equal(2, hits.Count);
		Assert.Equal("CharacterSelected", hits[1].GetEventCategory());
		Assert.Equal("Player1", hits[1].GetEventAction());
		Assert.Equal("Skin.Bunny", hits[1].GetEventLabel());
		Assert.Equal(dimensions, hits[1].GetCustomDimensions());
	}
}
