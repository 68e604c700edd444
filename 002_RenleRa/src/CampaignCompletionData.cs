/*
 * Carries a finished campaign's results to the campaign-complete screen: boss and campaign times
 * in seconds, whether the boss time is a record, totals, an optional background prefab, and two
 * flags the exit path reads to decide which modal to show.
 */
using UnityEngine;

public class CampaignCompletionData
{
    public double bossTime;
    public double campaignTime;
    public bool bossTimeIsNewRecord;

    public int totalMacGuffinsAcquired;
    public int totalEnemiesDefeated;

    public GameObject backgroundPrefab;
    /// <summary>
    /// False makes the exit show the world skin modal first.
    /// </summary>
    public bool worldPreviouslyCompleted;

    public bool previouslyUnlockedShipBadges;

    public CampaignCompletionData(double bossTime, double campaignTime, bool bossTimeIsNewRecord, int totalMacGuffinsAcquired, int totalEnemiesDefeated, GameObject backgroundPrefab, bool worldPreviouslyCompleted, bool previouslyUnlockedShipBadges)
    {
        this.bossTime = bossTime;
        this.campaignTime = campaignTime;
        this.bossTimeIsNewRecord = bossTimeIsNewRecord;
        this.totalMacGuffinsAcquired = totalMacGuffinsAcquired;
        this.totalEnemiesDefeated = totalEnemiesDefeated;
        this.backgroundPrefab = backgroundPrefab;
        this.worldPreviouslyCompleted = worldPreviouslyCompleted;
        this.previouslyUnlockedShipBadges = previouslyUnlockedShipBadges;
    }
}
