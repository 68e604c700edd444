/*
 * Plays its dialog when LevelWillStartEvent fires while this component is enabled. It skips when
 * skipIfReturningToLevelAfterDeath is set and the CampaignLevel-tagged controller's additional
 * options report restartAfterDeath. The listener is added in OnEnable and removed in OnDisable.
 */
using UnityEngine;

public class LevelWillStartDialogTrigger : DialogTrigger
{
    public bool skipIfReturningToLevelAfterDeath;
    
    private void OnEnable()
    {
        EventManager.SharedInstance.AddListener<LevelWillStartEvent>(levelWillStartEventHandler);
    }

    private void OnDisable()
    {
        EventManager.SharedInstance.RemoveListener<LevelWillStartEvent>(levelWillStartEventHandler);
    }

    private void levelWillStartEventHandler(LevelWillStartEvent e)
    {
        var campaignLevel = GameObject.FindWithTag("CampaignLevel");
        CampaignLevelController campaignLevelController;
        // The checks short-circuit in order. If any is false, such as a missing level object,
        // controller or options block, the dialog plays.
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
