/*
 * Opens the campaign-complete screen in Start with fixed sample results: second world, first ship,
 * Normal, a 400 s boss time marked as a record, and a world already completed.
 */
using UnityEngine;

public class CampaignCompleteTester : MonoBehaviour
{
    void Start()
    {
        var launchOptions = new CampaignLaunchOptions(Singleton<GameManager>.SharedInstance.worldManager.worlds[1], Singleton<GameManager>.SharedInstance.shipManager.ships[0], GameDifficulty.Normal, 1);
        var campaignCompletionData = new CampaignCompletionData(400d, 4000d, true, 18, 888, null, true, false);

        SceneSingleton<MissionCompleteManager>.SharedSceneInstance.StartCampaignComplete(launchOptions, campaignCompletionData);
    }
}
