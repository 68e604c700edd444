/*
 * Keeps Steam user statistics in sync with SteamConstants.Statistics and survives scene loads.
 * Once Steam is initialized, OnEnable registers three callbacks, and Update requests the current
 * stats until Steam accepts the request. An OK received callback for this app copies trigger,
 * integer and float values into the shared statistics, marks them initialized and raises
 * UserStatsReceivedEvent. After that, MarkShouldStore makes Update push the shared values and call
 * StoreStats. Store and achievement callbacks for this app are logged, and a store that fails
 * validation triggers a fresh read.
 */
using UnityEngine;
using Steamworks;

public class SteamStatisticsAndAchievements : Singleton<SteamStatisticsAndAchievements>
{
    public class UserStatsReceivedEvent : GameEvent{}

    private CGameID gameID;

    private bool requestedStats;
    private bool statsValid;
    private bool shouldStoreStats;
    
    protected Callback<UserStatsReceived_t> userStatsReceivedCallback;
    protected Callback<UserStatsStored_t> userStatsStoredCallback;
    protected Callback<UserAchievementStored_t> userAchievementStoredCallback;
    
    private void OnEnable()
    {
        // Without Steam, no callbacks are registered and gameID stays default; Update also exits
        // early, so nothing is ever requested.
        if (!SteamManager.Initialized) 
        {
            return;
        }

        gameID = new CGameID(SteamUtils.GetAppID());

        userStatsReceivedCallback = Callback<UserStatsReceived_t>.Create(userStatsReceivedCallbackHandler);
        userStatsStoredCallback = Callback<UserStatsStored_t>.Create(userStatsStoredCallbackHandler);
        userAchievementStoredCallback = Callback<UserAchievementStored_t>.Create(userAcheivementsStoredCallbackHandler);

        // Re-enabling clears these so the stats are requested and read again.
        requestedStats = false;
        statsValid = false;
    }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
        if (!SteamManager.Initialized) 
        {
            return;
        }
        
        if (!requestedStats)
        {
            if (!SteamManager.Initialized) 
            {
                requestedStats = true;
                return;
            }
            
            // A false return leaves requestedStats false, so the request is retried on the next
            // frame.
            bool success = SteamUserStats.RequestCurrentStats();
            requestedStats = success;
        }
        
        // Nothing is written until a received callback with OK has loaded the current values; a
        // MarkShouldStore call made before then stays pending.
        if (!statsValid) 
        {
            return;
        }
        
        if (shouldStoreStats)
        {       
            // Every listed flag, trigger, integer and float statistic is sent, not only the ones
            // that changed.
            foreach(SteamStatistics.Flag flagStat in SteamConstants.Statistics.flagStatistics)
            {
                SteamUserStats.SetStat(flagStat.name, flagStat.value);
            }
            
            foreach(SteamStatistics.Trigger triggerStat in SteamConstants.Statistics.triggerStatistics)
            {
                SteamUserStats.SetStat(triggerStat.name, triggerStat.value);
            }
            
            foreach(SteamStatistics.Integer integerStat in SteamConstants.Statistics.integerStatistics)
            {
                SteamUserStats.SetStat(integerStat.name, integerStat.value);
            }
            
            foreach(SteamStatistics.Float floatStat in SteamConstants.Statistics.floatStatistics)
            {
                SteamUserStats.SetStat(floatStat.name, floatStat.value);
            }

            bool success = SteamUserStats.StoreStats();
            // If StoreStats returns false the flag stays set, and the whole set is resent on the
            // next frame.
            shouldStoreStats = !success;
        }
    }
    
    /// <summary>
    /// Requests a store on a later Update, once the stats are valid.
    /// </summary>
    public void MarkShouldStore()
    {
        shouldStoreStats = true;
    }
    
    private void userStatsReceivedCallbackHandler(UserStatsReceived_t pCallback) 
    {
        if (!SteamManager.Initialized) 
        {
            return;
        }

        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)gameID == pCallback.m_nGameID)
        {
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                Debugger.Log("Received stats and achievements from Steam\n");
                statsValid = true;

                // Flag statistics are not read back here; each out argument writes straight into
                // the shared entry's value field.
                foreach (var triggerStat in SteamConstants.Statistics.triggerStatistics)
                {
                    SteamUserStats.GetStat(triggerStat.name, out triggerStat.value);
                }
                
                foreach (var integerStat in SteamConstants.Statistics.integerStatistics)
                {
                    SteamUserStats.GetStat(integerStat.name, out integerStat.value);
                }
                
                foreach (var floatStat in SteamConstants.Statistics.floatStatistics)
                {
                    SteamUserStats.GetStat(floatStat.name, out floatStat.value);
                }
                
                SteamConstants.Statistics.initialized = true;

                // Raised once the values are read back, so listeners see what Steam sent.
                EventManager.SharedInstance.Raise(new UserStatsReceivedEvent()); 
            }
            else
            {
                Debugger.Log("RequestStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    private void userStatsStoredCallbackHandler(UserStatsStored_t pCallback) 
    {
        if ((ulong)gameID == pCallback.m_nGameID)
        {
            if(EResult.k_EResultOK == pCallback.m_eResult) 
            {
                Debugger.Log("StoreStats - success");
            }
            else if (EResult.k_EResultInvalidParam == pCallback.m_eResult) 
            {
                Debugger.Log("StoreStats - some failed to validate");
                
                UserStatsReceived_t callback = new UserStatsReceived_t();
                callback.m_eResult = EResult.k_EResultOK;
                callback.m_nGameID = (ulong)gameID;
                userStatsReceivedCallbackHandler(callback);
            }
            else
            {
                Debugger.Log("StoreStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    private void userAcheivementsStoredCallbackHandler(UserAchievementStored_t pCallback) 
    {
        if ((ulong)gameID == pCallback.m_nGameID)
        {
            // A max progress of 0 is logged as an unlock; otherwise the current and max progress
            // are logged.
            if (pCallback.m_nMaxProgress == 0)
            {
                Debugger.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
            }
            else
            {
                Debugger.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
            }
        }
    }
}
