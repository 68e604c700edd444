/*
 * Runs the Ursa Major boss level. On level start, input is disabled and the constellation spawns
 * at a tile-relative position after constellationSpawnDelay, then plays its intro. When the boss
 * spawn finishes, the code subscribes to the boss's death and re-enables input three seconds
 * later. On death, achievements unlock, the ship and input are locked, and a gear pod sequence
 * runs before the warp exit.
 */
using UnityEngine;

public class UrsaMajorTileController : MonoBehaviour {
	
	public float constellationSpawnDelay;
	/// <summary>
	/// Converted to world space through LevelTileProperties when the constellation spawns.
	/// </summary>
	public Vector2 relativeUrsaSpawnPosition;

	public float warpSpawnDelay;

	public GameObject ursaConstellationPrefab;
	
	public GameObject gearPodPrefab;


	
	private GameObject constellation;

	// Achievement unlock tracking since it's easier to do so here...
	private bool clawsBulletDamagedShip;


	GameObject ship;

	void OnEnable () {
		EventManager.SharedInstance.AddListener<LevelWillStartEvent>(levelWillStartEventHandler);
		EventManager.SharedInstance.AddListener<ClawsBulletDamagedShipEvent>(clawsBulletDamagedShipEventHandler);
	}
	
	void OnDisable () {
		EventManager.SharedInstance.RemoveListener<LevelWillStartEvent>(levelWillStartEventHandler);
		EventManager.SharedInstance.RemoveListener<ClawsBulletDamagedShipEvent>(clawsBulletDamagedShipEventHandler);
	}

	void Start() {
		ship = GameObject.FindWithTag("Ship");
	}

	void levelWillStartEventHandler(LevelWillStartEvent e) {
		Controls.playerInputEnabled = false;

		CoroutineTimer constellationSpawnTimer = new CoroutineTimer(constellationSpawnDelay);
		constellationSpawnTimer.Start(gameObject, delegate {
			constellation = Instantiate(ursaConstellationPrefab, GetComponent<LevelTileProperties>().RelativePositionToWorldSpace(relativeUrsaSpawnPosition), Quaternion.identity) as GameObject;
			
			UrsaConstellationController constellationController = constellation.GetComponent<UrsaConstellationController>();
			constellationController.spawnSequenceFinishedDelegate = bossSpawnFinishedHandler;
			constellationController.PlayIntro();
		});
	}

	private void bossSpawnFinishedHandler(GameObject boss) {
		// Clearing the delegate keeps the constellation from calling this handler again.
		constellation.GetComponent<UrsaConstellationController>().spawnSequenceFinishedDelegate = null;

		boss.GetComponent<HealthAndDamageNew>().DeathEvent += deathEventHandler;
		
		// Input stays disabled for three seconds after the boss finishes spawning.
		CoroutineTimer timer = new CoroutineTimer(3f);
		timer.Start(gameObject, delegate {
			Controls.playerInputEnabled = true;
		});
	}

	void deathEventHandler (GameObject sender, DeathEventArgs eventArgs) {
		AchievementManager.UnlockAchievement(AchievementID.DefeatUrsaMajor, PlayerNumber.PlayerAll);
		if(!clawsBulletDamagedShip) {
			AchievementManager.UnlockAchievement(AchievementID.UrsaMajorSpecial, PlayerNumber.PlayerAll);
		}


		ship.GetComponent<HealthAndDamageNew>().isInvincible = true;
		
		Controls.playerInputEnabled = false;

		// Waits warpSpawnDelay, then the gear pod sequence, then DelayAfterObtainingGear, and only
		// then creates the warp exit.
		CoroutineTimer.RunTimer(warpSpawnDelay, gameObject, delegate {

			GameObject gearPod = Instantiate(gearPodPrefab);
			gearPod.GetComponent<VictoryGearPodController>().StartSequence(delegate {

				CoroutineTimer.RunTimer(DelayAfterObtainingGear, gameObject, delegate {

					CampaignLevelController campaignController = GameObject.FindWithTag("CampaignLevel")
						.GetComponent<CampaignLevelController>();

					campaignController.ManuallyCreateWarpExit();
				});
			});
		});

	}

	void clawsBulletDamagedShipEventHandler(ClawsBulletDamagedShipEvent e) {
		clawsBulletDamagedShip = true;
	}


	/// <summary>
	/// Used by the innermost timer in deathEventHandler.
	/// </summary>
	private static readonly float DelayAfterObtainingGear = 0.7f;

}
