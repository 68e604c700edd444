/*
 * Unlocks a boss-level achievement once enough differently named Yamato modules have fired. It
 * listens for level start and Yamato state changes while enabled; firing events before the level
 * starts are ignored, each firing adds the module's cleaned name to a set, and the unlock happens
 * when the set reaches the required count.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("")]
public class YamatoBossAchievementTracker : MonoBehaviour
{
    bool levelHasStarted = false;

    bool achievementTriggered = false;

    /// <summary>
    /// A set, so one module firing repeatedly counts once.
    /// </summary>
    private HashSet<string> firedYamatoNames = new HashSet<string>();

    void OnEnable()
    {
        EventManager.SharedInstance.AddListener<LevelWillStartEvent>(levelWillStartEventHandler);
        EventManager.SharedInstance.AddListener<YamatoStateChangedEvent>(yamatoStateChangedEventHandler);
    }

    void OnDisable()
    {
        EventManager.SharedInstance.RemoveListener<LevelWillStartEvent>(levelWillStartEventHandler);
        EventManager.SharedInstance.RemoveListener<YamatoStateChangedEvent>(yamatoStateChangedEventHandler);
    }

    void levelWillStartEventHandler(LevelWillStartEvent e)
    {
        levelHasStarted = true;
    }

    void yamatoStateChangedEventHandler(YamatoStateChangedEvent e)
    {
        if (!levelHasStarted) {
            return;
        }

        if (e.newState == YamatoState.Firing) {
            firedYamatoNames.Add(e.yamatoModule.GetCleanName());

            if (firedYamatoNames.Count >= AchievementConstants.NumberOfDifferentYamatosUsedInBossFight &&
                !achievementTriggered) {
                AchievementManager.UnlockAchievement(AchievementID.UseXDifferentYamatosDuringBossLevel, PlayerNumber.PlayerAll);
                achievementTriggered = true;
            }
        }
    }
}
