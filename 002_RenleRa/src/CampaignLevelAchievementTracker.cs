/*
 * Tracks per-level progress toward achievements from game events and exposes flags for player
 * collisions, cloud removal and crystal socketing. Listeners are registered in OnEnable and
 * removed in OnDisable, so events count only while the component is enabled. Counters and
 * per-player flags live on the instance, so each tracker starts from zero. When a count reaches
 * its AchievementConstants threshold, the tracker unlocks the achievement through
 * AchievementManager.
 */
using UnityEngine;

public class CampaignLevelAchievementTracker : MonoBehaviour {

    /// <summary>
    /// Counts PlayersLoveTouchedEvent, not PlayersCollidedEvent; the collided event only sets
    /// playersHaveCollided.
    /// </summary>
    int playerCollisionCount;

    int initialNumberOfClouds;

    int numberOfEnemiesDestroyedBySecurityGuns;

    public bool playersHaveCollided {
        get;
        private set;
    }

    public bool allCloudsRemoved {
        get {
            // Stays false while initialNumberOfClouds is 0, which covers levels with no clouds and
            // the frame before the deferred count runs.
            return initialNumberOfClouds > 0 && GameObject.FindGameObjectsWithTag("CloudRegionComponent").Length == 0;
        }
    }

    public bool crystalSocketed {
        get;
        private set;
    }

    void OnEnable() {
        EventManager.SharedInstance.AddListener<PlayerInteractionHandler.PlayersCollidedEvent>(playersCollidedEventHandler);
        EventManager.SharedInstance.AddListener<PlayerInteractionHandler.PlayersLoveTouchedEvent>(playersLoveTouchedEventHandler);
        EventManager.SharedInstance.AddListener<ControlStation.CrystalWillSocketEvent>(crystalWillSocketEventHandler);
        EventManager.SharedInstance.AddListener<EnemyController.EnemyDestroyedBySecurityGunEvent>(enemyDestroyedBySecurityGunEventHandler);
    }

    void OnDisable() {
        EventManager.SharedInstance.RemoveListener<PlayerInteractionHandler.PlayersCollidedEvent>(playersCollidedEventHandler);
        EventManager.SharedInstance.RemoveListener<PlayerInteractionHandler.PlayersLoveTouchedEvent>(playersLoveTouchedEventHandler);
        EventManager.SharedInstance.RemoveListener<ControlStation.CrystalWillSocketEvent>(crystalWillSocketEventHandler);
        EventManager.SharedInstance.RemoveListener<EnemyController.EnemyDestroyedBySecurityGunEvent>(enemyDestroyedBySecurityGunEventHandler);
    }

    void Start() {
        // The initial cloud count is taken through CoroutineUtilities.WaitForNextFrame rather than
        // directly in Start.
        StartCoroutine(CoroutineUtilities.WaitForNextFrame(calculateInitialNumberOfClouds));
    }

    void calculateInitialNumberOfClouds() {
        initialNumberOfClouds = GameObject.FindGameObjectsWithTag("CloudRegionComponent").Length;
    }

    void playersCollidedEventHandler(PlayerInteractionHandler.PlayersCollidedEvent e) {
        playersHaveCollided = true;
    }

    void playersLoveTouchedEventHandler(PlayerInteractionHandler.PlayersLoveTouchedEvent e) {
        playerCollisionCount++;

        // Equality rather than >= unlocks exactly once, at the threshold; later touches move past
        // it.
        if (playerCollisionCount == AchievementConstants.NumberOfPlayerCollisionsInSingleLevel) {
            AchievementManager.UnlockAchievement(AchievementID.CrossPathsXTimes, PlayerNumber.PlayerAll);
        }
    }

    bool generosityAchievementTriggered1P, generosityAchievementTriggered2P;
    void crystalWillSocketEventHandler(ControlStation.CrystalWillSocketEvent e) {
        // None and Override do not count as socketing a crystal.
        if (e.crystalType != CrystalType.None && e.crystalType != CrystalType.Override) {
            crystalSocketed = true;
        }

        // Once both per-player generosity unlocks are done, the component lookup below is skipped.
        if (generosityAchievementTriggered1P && generosityAchievementTriggered2P) {
            return;
        }

        CrystalController crystalController;
        // Requires a real crystal type, a station owned by a player, and a crystal whose
        // CrystalController recorded who last held it.
        if (e.crystalType != CrystalType.None
                && e.crystalType != CrystalType.Override
                && e.controlStation.playerNumber != PlayerNumber.PlayerNone
                && e.crystal != null
                && e.crystal.GetComponent<CrystalController>(out crystalController)
                && crystalController.lastHeldPlayerNumber != PlayerNumber.PlayerNone) {
            // Each player's flag is set before the unlock, so that player unlocks at most once per
            // tracker.
            if (crystalController.lastHeldPlayerNumber == PlayerNumber.Player1) {
                if (generosityAchievementTriggered1P) {
                    return;
                }
                generosityAchievementTriggered1P = true;
            }
            else if (crystalController.lastHeldPlayerNumber == PlayerNumber.Player2) {
                if (generosityAchievementTriggered2P) {
                    return;
                }
                generosityAchievementTriggered2P = true;
            }

            AchievementManager.UnlockAchievement(AchievementID.ThrowGemIntoStationUsedByOtherPlayer, crystalController.lastHeldPlayerNumber);
        }
    }

    void enemyDestroyedBySecurityGunEventHandler(EnemyController.EnemyDestroyedBySecurityGunEvent e) {
        numberOfEnemiesDestroyedBySecurityGuns++;

        // Fires once, when the count equals NumberOfSecurityGunDeaths.
        if (numberOfEnemiesDestroyedBySecurityGuns == AchievementConstants.NumberOfSecurityGunDeaths) {
            AchievementManager.UnlockAchievement(AchievementID.KillXEnemiesWithSecuityGun, PlayerNumber.PlayerAll);
        }
    }
}
