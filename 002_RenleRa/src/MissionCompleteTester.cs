/*
 * Opens the normal-level mission-complete screen in Start with fixed sample input: first world,
 * first ship, Normal difficulty, level 1, and ten MacGuffins already acquired in the world.
 */
using UnityEngine;

[AddComponentMenu("MissionComplete/MissionCompleteTester")]
public class MissionCompleteTester : MonoBehaviour
{
    void Start()
    {
        var launchOptions = new CampaignLaunchOptions(Singleton<GameManager>.SharedInstance.worldManager.worlds[0], Singleton<GameManager>.SharedInstance.shipManager.ships[0], GameDifficulty.Normal, 1);

        var loadProperties = new CampaignLevelLoadProperties();
        loadProperties.numberOfMacGuffinsAcquiredInWorld = 10;

        var levelCompletionData = new LevelCompletionData(10, 5, 494, true, 10);

        SceneSingleton<MissionCompleteManager>.SharedSceneInstance.StartMissionComplete(launchOptions, 1, loadProperties, levelCompletionData);
    }
}
