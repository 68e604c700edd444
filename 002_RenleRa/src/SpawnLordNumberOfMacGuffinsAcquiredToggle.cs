/*
 * Keeps spawning and accumulation off until the level controller's MacGuffin count reaches
 * requiredNumberOfMacGuffinsToEnable. For example, with 3 required, counts from 0 to 2 disable
 * both and a count of 3 or more enables them.
 */
using UnityEngine;

public class SpawnLordNumberOfMacGuffinsAcquiredToggle : SpawnLordToggle
{
    public int requiredNumberOfMacGuffinsToEnable;

    private CampaignLevelController campaignLevelController;

    public void Start()
    {
        var campaignLevel = GameObject.FindWithTag("CampaignLevel");
        this.campaignLevelController = campaignLevel.GetComponent<CampaignLevelController>();
    }

    public override void SpawnLordEnabled(out bool enabled, out bool rampEnabled)
    {
        if(campaignLevelController.numberOfMacGuffinsAcquired < requiredNumberOfMacGuffinsToEnable)
        {
            enabled = false;
            rampEnabled = false;
        }
        else
        {
            enabled = true;
            rampEnabled = true;
        }
    }
}
