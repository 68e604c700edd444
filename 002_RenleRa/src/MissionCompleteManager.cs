/*
 * Scene singleton that opens either end-of-level screen: StartMissionComplete turns on the
 * normal-level UI and its background, StartCampaignComplete turns on the campaign UI only. Each
 * activates the object first, then calls Setup before StartSequence on its controller, because the
 * sequence reads what Setup stores.
 */
using UnityEngine;

[AddComponentMenu("MissionComplete/MissionCompleteManager")]
public class MissionCompleteManager : SceneSingleton<MissionCompleteManager>
{
    public GameObject missionCompleteUI;
    public GameObject missionCompleteBackground;

    public GameObject campaignCompleteUI;

    public void StartMissionComplete(CampaignLaunchOptions launchOptions, int currentLevelNumber, CampaignLevelLoadProperties loadProperties, LevelCompletionData levelCompletionData)
    {
        missionCompleteUI.SetActive(true);
        missionCompleteBackground.SetActive(true);

        missionCompleteUI.GetComponent<NormalLevelMissionCompleteController>().Setup(launchOptions, currentLevelNumber, loadProperties, levelCompletionData);
        missionCompleteUI.GetComponent<NormalLevelMissionCompleteController>().StartSequence();
    }

    public void StartCampaignComplete(CampaignLaunchOptions launchOptions, CampaignCompletionData campaignCompletionData)
    {
        // No shared background here; the campaign controller can create its own from the
        // completion data.
        campaignCompleteUI.SetActive(true);

        campaignCompleteUI.GetComponent<BossLevelMissionCompleteController>().Setup(launchOptions, campaignCompletionData);
        campaignCompleteUI.GetComponent<BossLevelMissionCompleteController>().StartSequence();
    }
}
