/*
 * Plays its dialog the first time a collider tagged ShipHitSphere enters this trigger. It skips
 * when skipIfReturningToLevelAfterDeath is set and the level's options report restartAfterDeath.
 */
using UnityEngine;

public class ShipDialogTrigger : DialogTrigger
{
    public bool skipIfReturningToLevelAfterDeath;

    private bool triggered;

    private void OnTriggerEnter(Collider other)
    {
        if (triggered)
        {
            return;
        }

	    if (other.CompareTag("ShipHitSphere"))
	    {
	        // Set before the skip check, so a skipped trigger never fires later in this object's
	        // life either.
	        triggered = true;
	        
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
}
