// Stands in for Steamworks.NET's SteamUserStats: stats and achievements kept in memory. Set* changes
// the client's copy; StoreStats sends that copy to "Steam" (the stored copy) and answers with
// UserStatsStored_t and a UserAchievementStored_t for each newly unlocked achievement;
// RequestCurrentStats loads the stored copy back and answers with UserStatsReceived_t. There is no
// schema: every name is known, and starts at 0 or locked.
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamUserStats
	{
		private static Dictionary<string, int> intStats = new Dictionary<string, int>();
		private static Dictionary<string, float> floatStats = new Dictionary<string, float>();
		private static Dictionary<string, bool> achievements = new Dictionary<string, bool>();

		private static Dictionary<string, int> storedIntStats = new Dictionary<string, int>();
		private static Dictionary<string, float> storedFloatStats = new Dictionary<string, float>();
		private static Dictionary<string, bool> storedAchievements = new Dictionary<string, bool>();

		public static bool RequestCurrentStats()
		{
			if (!SteamAPI.initialized)
			{
				return false;
			}

			intStats = new Dictionary<string, int>(storedIntStats);
			floatStats = new Dictionary<string, float>(storedFloatStats);
			achievements = new Dictionary<string, bool>(storedAchievements);

			UserStatsReceived_t result = new UserStatsReceived_t();
			result.m_nGameID = (ulong)new CGameID(SteamAPI.appID);
			result.m_eResult = EResult.k_EResultOK;
			SteamAPI.Post(result);
			return true;
		}

		public static bool GetStat(string pchName, out int pData)
		{
			intStats.TryGetValue(pchName, out pData);
			return true;
		}

		public static bool GetStat(string pchName, out float pData)
		{
			floatStats.TryGetValue(pchName, out pData);
			return true;
		}

		public static bool SetStat(string pchName, int nData)
		{
			intStats[pchName] = nData;
			return true;
		}

		public static bool SetStat(string pchName, float fData)
		{
			floatStats[pchName] = fData;
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			achievements.TryGetValue(pchName, out pbAchieved);
			return true;
		}

		public static bool SetAchievement(string pchName)
		{
			achievements[pchName] = true;
			return true;
		}

		public static bool StoreStats()
		{
			if (!SteamAPI.initialized)
			{
				return false;
			}

			ulong gameID = (ulong)new CGameID(SteamAPI.appID);

			foreach (KeyValuePair<string, bool> achievement in achievements)
			{
				bool wasStored;
				storedAchievements.TryGetValue(achievement.Key, out wasStored);
				if (achievement.Value && !wasStored)
				{
					UserAchievementStored_t unlocked = new UserAchievementStored_t();
					unlocked.m_nGameID = gameID;
					unlocked.m_rgchAchievementName = achievement.Key;
					SteamAPI.Post(unlocked);
				}
			}

			storedIntStats = new Dictionary<string, int>(intStats);
			storedFloatStats = new Dictionary<string, float>(floatStats);
			storedAchievements = new Dictionary<string, bool>(achievements);

			UserStatsStored_t result = new UserStatsStored_t();
			result.m_nGameID = gameID;
			result.m_eResult = EResult.k_EResultOK;
			SteamAPI.Post(result);
			return true;
		}
	}
}
