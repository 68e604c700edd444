/*
 * Unlocks Steam achievements from string IDs and keeps a local flag per ID so that each one is
 * sent at most once. The Steam name of an achievement is a prefix plus its ID. Initialize must run
 * first: it subscribes to the stats-received event, and the handler copies each achievement's
 * unlocked state from Steam into the flags. Until that event arrives, every flag is false.
 * Unlocking sets the achievement through SteamUserStats, flips the flag and asks the shared stats
 * object to store later. The public methods only forward to the private ones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Steamworks;

/// <summary>
/// Each value equals its field name. The string is both the key in the manager's flag table and the
/// tail of the Steam achievement name.
/// </summary>
public static class AchievementID
{
	// Progress
	
	public static readonly string FinishTutorial = "FinishTutorial";
	public static readonly string FinishLevel2P = "FinishLevel2P";
	public static readonly string FinishLevel1P = "FinishLevel1P";
	public static readonly string DefeatUrsaMajor = "DefeatUrsaMajor";
	public static readonly string DefeatCetus = "DefeatCetus";
	public static readonly string DefeatOrion = "DefeatOrion";
	public static readonly string DefeatKingCepheus = "DefeatKingCepheus";
	
	// Perfection
	
	public static readonly string RemoveAllFogFromLevel = "RemoveAllFogFromLevel";
	public static readonly string FinishLevelNoDamage = "FinishLevelNoDamage";
	public static readonly string FinishLevelWithoutCrossingPaths = "FinishLevelWithoutCrossingPaths";
	public static readonly string AllSlotsFilledInUpgradedShip = "AllSlotsFilledInUpgradedShip";
	public static readonly string FinishCampaignWithoutPowerups = "FinishCampaignWithoutPowerups";
	public static readonly string EarnOneOfEachShipBadge = "EarnOneOfEachShipBadge";
	
	// Friends
	
	public static readonly string RescueAllFriends = "RescueAllFriends";

	// Special Attacks
	
	public static readonly string UrsaMajorSpecial = "UrsaMajorSpecial";
	public static readonly string CetusSpecial = "CetusSpecial";
	public static readonly string OrionSpecial = "OrionSpecial";
	public static readonly string KingCepheusSpecial = "KingCepheusSpecial";

	// Funy Business
	
	public static readonly string UseEveryStationInALevel = "UseEveryStationInALevel";
	public static readonly string CrossPathsXTimes = "CrossPathsXTimes";
	public static readonly string ThrowGemIntoStationUsedByOtherPlayer = "ThrowGemIntoStationUsedByOtherPlayer";
	public static readonly string HaveXUnusedCrystalsInShip = "HaveXUnusedCrystalsInShip";
	public static readonly string UseXDifferentYamatosDuringBossLevel = "UseXDifferentYamatosDuringBossLevel";
	
	public static readonly string EscapeBlackHoleWithoutShooting = "EscapeBlackHoleWithoutShooting";
	public static readonly string SurviveAfterEnvelopedByBomb = "SurviveAfterEnvelopedByBomb";
	public static readonly string KillXEnemiesWithSecuityGun = "KillXEnemiesWithSecuityGun";
	public static readonly string HaveXCellsOnMetalBeamShield = "HaveXCellsOnMetalBeamShield";
	public static readonly string TwoPowerMetalMissilesCollide = "TwoPowerMetalMissilesCollide";
}

public class AchievementManager : MonoBehaviour
{	
	/// <summary>
	/// For example, "Achievement" + "DefeatCetus" gives the Steam name "AchievementDefeatCetus".
	/// </summary>
	private static readonly string SteamAchievementIDPrefix = "Achievement";
	
	/// <summary>
	/// Only IDs listed here can ever be unlocked. A value of true means the achievement is known to
	/// be unlocked, either set this session or reported by Steam.
	/// </summary>
	private static Dictionary<string, bool> achievementsTriggered = new Dictionary<string, bool>()
	{
		// Progress
		{AchievementID.FinishTutorial, false},
		{AchievementID.FinishLevel2P, false},
		{AchievementID.FinishLevel1P, false},
		{AchievementID.DefeatUrsaMajor, false},
		{AchievementID.DefeatCetus, false},
		{AchievementID.DefeatOrion, false},
		{AchievementID.DefeatKingCepheus, false},
		
		// Perfection
		{AchievementID.RemoveAllFogFromLevel, false},
		{AchievementID.FinishLevelNoDamage, false},
		{AchievementID.FinishLevelWithoutCrossingPaths, false},
		{AchievementID.AllSlotsFilledInUpgradedShip, false},
		{AchievementID.FinishCampaignWithoutPowerups, false},
		{AchievementID.EarnOneOfEachShipBadge, false},
		
		// Friends
		{AchievementID.RescueAllFriends, false},
		
		// Special Attacks
		{AchievementID.UrsaMajorSpecial, false},
		{AchievementID.CetusSpecial, false},
		{AchievementID.OrionSpecial, false},
		{AchievementID.KingCepheusSpecial, false},

		// Funy Business
		{AchievementID.UseEveryStationInALevel, false},
		{AchievementID.CrossPathsXTimes, false},
		{AchievementID.ThrowGemIntoStationUsedByOtherPlayer, false},
		{AchievementID.HaveXUnusedCrystalsInShip, false},
		{AchievementID.UseXDifferentYamatosDuringBossLevel, false},
		
		{AchievementID.EscapeBlackHoleWithoutShooting, false},
		{AchievementID.SurviveAfterEnvelopedByBomb, false},
		{AchievementID.KillXEnemiesWithSecuityGun, false},
		{AchievementID.HaveXCellsOnMetalBeamShield, false},
		{AchievementID.TwoPowerMetalMissilesCollide, false},
	};

	public static void Initialize()
	{
		// Without this subscription the flags never reflect Steam's saved state and all start as
		// false.
		EventManager.SharedInstance.AddListener<SteamStatisticsAndAchievements.UserStatsReceivedEvent>(userStatsReceivedEventHandler);
	}

	private static void unlockAchievement(string achievementID, PlayerNumber playerNumber)
	{
		// Returns before touching the flags, so a call made while Steam is down leaves the ID
		// unlockable later.
		if (!SteamManager.Initialized)
		{
			return;
		}
		
		bool alreadyTriggered;
		// An ID missing from the table makes TryGetValue return false, so it is ignored. An ID
		// already flagged true is skipped, so repeated triggers cost nothing.
		if (achievementsTriggered.TryGetValue(achievementID, out alreadyTriggered) && !alreadyTriggered)
		{
			SteamUserStats.SetAchievement(SteamAchievementIDPrefix + achievementID);
			achievementsTriggered[achievementID] = true;
			
			// The store is only requested here, so several unlocks in a row can share one store.
			Singleton<SteamStatisticsAndAchievements>.SharedInstance.MarkShouldStore();
		}
	}

	private static void unlockEndOfLevelAchievements(IList<string> achievements, PlayerNumber playerNumber)
	{
		for (int i = 0; i < achievements.Count; ++i)
		{
			unlockAchievement(achievements[i], playerNumber);
		}
	}
		
	private static void userStatsReceivedEventHandler(SteamStatisticsAndAchievements.UserStatsReceivedEvent e)
	{
		// The keys are copied into a list because writing values into the dictionary while
		// enumerating its Keys collection would invalidate the enumerator.
		List<string> achievementKeys = new List<string>(achievementsTriggered.Keys);

		for (int i = 0; i < achievementKeys.Count; ++i)
		{
			string achievement = achievementKeys[i];
			bool triggered;
			
			// When the read fails, the flag keeps its current value and only a warning is logged.
			if (SteamUserStats.GetAchievement(SteamAchievementIDPrefix + achievement, out triggered))
			{
				achievementsTriggered[achievement] = triggered;
			}
			else
			{
				Debugger.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + achievement + "\nIs it registered in the Steam Partner site?");
			}
		}
	}

	public static void UnlockAchievement(string achievementID, PlayerNumber playerNumber)
	{
		unlockAchievement(achievementID, playerNumber);
	}

	public static void UnlockEndOfLevelAchievements(IList<string> achievements, PlayerNumber playerNumber)
	{
		unlockEndOfLevelAchievements(achievements, playerNumber);
	}
}
