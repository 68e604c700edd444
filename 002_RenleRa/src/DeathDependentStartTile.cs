/*
 * Picks one of two start transforms, depending on whether the campaign level's options ask for a
 * restart after death.
 */
using UnityEngine;

public class DeathDependentStartTile : StartTile {

    public Transform defaultStartPositionTransform;
    public Transform afterDeathStartPositionTransform;

    public override Vector3 startPosition {
        get {
            GameObject campaignLevel = GameObject.FindWithTag("CampaignLevel");
            CampaignLevelController campaignLevelController;
            // The default transform is used when there is no CampaignLevel object, the controller
            // lookup fails, there are no additional options, or restartAfterDeath is false.
            if (campaignLevel != null && campaignLevel.GetComponent<CampaignLevelController>(out campaignLevelController)
                && campaignLevelController.additionalLevelOptions != null && campaignLevelController.additionalLevelOptions.restartAfterDeath) {
                return afterDeathStartPositionTransform.position;
            } else {
                return defaultStartPositionTransform.position;
            }
        }
    }

}
