/*
 * Finds the ship in Start and optionally spawns the minibosses at once. Each miniboss's death
 * removes it as a camera focus target and is counted. When the count equals the number of
 * minibosses, the shared health bar ends, the ship becomes invincible, and the campaign warp exit
 * appears after warpSpawnDelay.
 */
using UnityEngine;

public class MinibossTileController : MonoBehaviour {

	public float minibossSpawnDelay;
	public bool autoSpawnMinibosses;

	public string minibossesName;
	public Miniboss[] minibosses;

	public float warpSpawnDelay;

	public GameObject healthBarPrefab;

	/// <summary>
	/// Compared by equality with minibosses.Length. With three minibosses, the third death ends the
	/// fight.
	/// </summary>
	private int numberOfBossesDestroyed;

	private BossHealthBarController healthBarController;

	/// <summary>
	/// Found in Start; made invincible once every miniboss is dead.
	/// </summary>
	GameObject ship;
	
	void Start () {
		ship = GameObject.FindWithTag("Ship");
		if(autoSpawnMinibosses) {
			SpawnMinibosses();
		}
	}

	// After minibossSpawnDelay, spawn every miniboss at its spawn point, register it as a camera focus target
	// and track all of them in a single boss health bar.
	public void SpawnMinibosses() {
		CoroutineTimer minibossSpawnTimer = new CoroutineTimer(minibossSpawnDelay);
		minibossSpawnTimer.Start(gameObject, delegate () {
			HealthAndDamageNew[] healthBarBosses = new HealthAndDamageNew[minibosses.Length];
			for(int i = 0; i < minibosses.Length; i++) {
				// Keeps the spawn point's x and y but forces z to 0.
				GameObject newMiniboss = Instantiate(minibosses[i].prefab, new Vector3(minibosses[i].minibossSpawnPoint.transform.position.x, 
				                                                               minibosses[i].minibossSpawnPoint.transform.position.y, 
				                                                               0), Quaternion.identity) as GameObject;
				HealthAndDamageNew health = newMiniboss.GetComponent<HealthAndDamageNew>();
				health.DeathEvent += deathEventHandler;
				healthBarBosses[i] = health;
				
				GameObject.FindWithTag("CameraTarget").GetComponent<CameraTarget>().RegisterCameraFocusTarget(newMiniboss);
				// The spawn point object is removed once its miniboss has been placed.
				Destroy(minibosses[i].minibossSpawnPoint);
			}
			
			GameObject BossHealthBarInstance = Instantiate(healthBarPrefab);
			healthBarController = BossHealthBarInstance.GetComponent<BossHealthBarController>();
			healthBarController.Begin(minibossesName, healthBarBosses);
		});
	}

	private void deathEventHandler(GameObject sender, DeathEventArgs eventArgs) {
		GameObject.FindWithTag("CameraTarget").GetComponent<CameraTarget>().UnregisterCameraFocusTarget(sender);
		this.numberOfBossesDestroyed++;

		if(numberOfBossesDestroyed == minibosses.Length) {
			healthBarController.End();

			// Keeps the ship from taking damage while it waits for the warp exit.
			ship.GetComponent<HealthAndDamageNew>().isInvincible = true;

			CampaignLevelController campaignController = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();
			CoroutineTimer offScreenExit = new CoroutineTimer(warpSpawnDelay);
			offScreenExit.Start(gameObject, delegate () {
				campaignController.ManuallyCreateWarpExit();
			});
		}
	}
}
