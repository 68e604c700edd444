/*
 * Plays its dialog once in Start. It skips when skipIfReturningToLevelAfterDeath is set and the
 * CampaignLevel-tagged controller's additional options report restartAfterDeath. A missing object,
 * controller or options block lets it play.
 */
using UnityEngine;

public class StartDialogTrigger : DialogTrigger
{
    public bool skipIfReturningToLevelAfterDeath;
    
    private void Start()
    {
        var campaignLevel = GameObject.FindWithTag("CampaignLevel");
        CampaignLevelController campaignLevelController;
        if (skipIfReturningToLevelAfterDeath &&
            campaignLevel != null &&
            campaignLevel.GetComponent(out campaignLevelController) &&
            campaignLevelController.additionalLevelOptions != null &&
            campaignLevelController.additionalLevelOptions.restartAfterDeath)
        {
            return;
        }
        
        TriggerDialog();
    }
}
