/*
 * Runs the King Cepheus boss tile from level start to warp exit. On level start it disables input,
 * waits, and spawns the constellation. When the constellation sequence returns the boss, input
 * returns and the boss gets its blink arena and centering-force spheres. The boss's death clears
 * its missiles and starts a death sequence that produces an eyes container. Destroying all the
 * eyes unlocks the defeat achievement, freezes the player and runs the eyes death sequence. After
 * a short delay the warp exit appears. A separate listener unlocks a special achievement when
 * every soccer shield part is destroyed.
 */
using UnityEngine; 

public class KingCepheusTileController : MonoBehaviour {

    public Transform constellationSpawnPointTransform;
    public Transform blinkSphereCenterTransform;
    public Transform centeringForceCenterTransform;

    public GameObject kingCepheusConstellationPrefab;
    public GameObject kingCepheusEyesContainerPrefab;

	private GameObject kingCepheus;

    private static readonly float WarpInDelay = 4f;
    private static readonly float WarpOutDelay = 0.3f;
    /// <summary>
    /// These radii are paired with their own center transforms in constellationSequenceFinished.
    /// </summary>
    private static readonly float BlinkSphereRadius = 90f;
    private static readonly float CenteringForceRadius = 101.2f;
    /// <summary>
    /// Both listeners exist only while this component is enabled, because OnDisable removes the
    /// same two handlers.
    /// </summary>
    private void OnEnable() {
        EventManager.SharedInstance.AddListener<LevelWillStartEvent>(levelWillStartEventHandler);
        EventManager.SharedInstance.AddListener<SoccerShieldController.AllSoccerShieldPartsDestroyedEvent>(allSoccerShieldPartsDestroyedEventHandler);
    }

    private void OnDisable() {
        EventManager.SharedInstance.RemoveListener<LevelWillStartEvent>(levelWillStartEventHandler);
        EventManager.SharedInstance.RemoveListener<SoccerShieldController.AllSoccerShieldPartsDestroyedEvent>(allSoccerShieldPartsDestroyedEventHandler);
    }

    private void destroyBullets() {
        GameObject[] bullets = GameObject.FindGameObjectsWithTag("Bullet");
        for (int i = 0; i < bullets.Length; i++) {
            // Only bullets whose clean name is KingCepheusEnergyMissile are destroyed; every other
            // bullet is left alone.
            if (bullets[i].GetCleanName() == "KingCepheusEnergyMissile") {
                bullets[i].GetComponent<BulletController>().DestroyBullet();
            }
        }
    }

	private void levelWillStartEventHandler(LevelWillStartEvent e) { 
        Controls.playerInputEnabled = false;
        // The spawn runs WarpInDelay (4) seconds later on this object; input stays off until
        // constellationSequenceFinished.
        CoroutineTimer.RunTimer(WarpInDelay, gameObject, () => {
		    GameObject constellation = Instantiate(kingCepheusConstellationPrefab, constellationSpawnPointTransform.position, Quaternion.identity) as GameObject;
		    constellation.GetComponent<KingCepheusConstellationController>().StartSequence(constellationSequenceFinished);
        });
	}

    private void allSoccerShieldPartsDestroyedEventHandler(SoccerShieldController.AllSoccerShieldPartsDestroyedEvent e) {
        AchievementManager.UnlockAchievement(AchievementID.KingCepheusSpecial, PlayerNumber.PlayerAll);
    }

    private void constellationSequenceFinished(GameObject spawnedKingCepheus) {
        Controls.playerInputEnabled = true;

        spawnedKingCepheus.GetComponent<KingCepheusController>().SetArenaProperties(new SphereDefiner(blinkSphereCenterTransform, BlinkSphereRadius));
        spawnedKingCepheus.GetComponent<KingCepheusController>().SetCenteringForceProperties(new SphereDefiner(centeringForceCenterTransform, CenteringForceRadius));

		// The death handler is attached per spawned boss and removes itself when it fires.
		spawnedKingCepheus.GetComponent<HealthAndDamageNew>().DeathEvent += kingCepheusDeathEventHandler;
    }

    private void kingCepheusDeathEventHandler(GameObject sender, DeathEventArgs e) {
		// Missiles are cleared once here, when the boss dies, and again when the last eyes are
		// destroyed.
		destroyBullets();
        sender.GetComponent<HealthAndDamageNew>().DeathEvent -= kingCepheusDeathEventHandler;
        GetComponent<KingCepheusDeathSequence>()
                    .StartSequence(sender, delegate(GameObject eyesContainer) {
                        eyesContainer.GetComponent<KingCepheusEyesContainerController>().AllEyesDestroyedEvent += allEyesDestroyedEventHandler;
                    });
    }

    private void allEyesDestroyedEventHandler(GameObject remainingEye) {
        AchievementManager.UnlockAchievement(AchievementID.DefeatKingCepheus, PlayerNumber.PlayerAll);
		destroyBullets();
		GameObject ship = GameObject.FindWithTag("Ship");
        // The ship may already be gone or inactive here, so invincibility is set only when it is
        // present and active.
        if (GameObjectUtilities.NotNullAndActive(ship)) {
		    ship.GetComponent<HealthAndDamageNew>().isInvincible = true;
        }
		Controls.playerInputEnabled = false;
        GetComponent<KingCepheusEyesDeathSequence>().StartSequence(remainingEye, deathSequenceFinished);
    }	
	
	private void deathSequenceFinished() {
        // The campaign controller is looked up inside the callback, WarpOutDelay (0.3) seconds
        // after the eyes death sequence ends.
        CoroutineTimer.RunTimer(WarpOutDelay, gameObject, () => {
            CampaignLevelController campaignController = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();
			campaignController.ManuallyCreateWarpExit();
		});
	}
}
