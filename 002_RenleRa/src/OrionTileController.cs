/*
 * Runs the Orion boss level. On level start, input is disabled and the constellation spawns after
 * WarpInDelay. Its sequence reports when Orion is instantiated, which creates the health bar, and
 * when it finishes, which restores input and subscribes to Orion's death. Orion's death starts a
 * split sequence that yields a top and bottom half; the health bar then tracks only the top. The
 * top's death unlocks achievements, locks the ship and input, and runs the death sequence. After
 * WarpOutDelay the warp exit opens.
 */
using UnityEngine;
using System.Collections.Generic;

public class OrionTileController : MonoBehaviour {
	
	public Transform constellationSpawnPointTransform;
	
	public float blinkIncludeSpheresRadius;
	public Transform blinkIncludeSphereCenterPointParent;

	public GameObject terrainContainer;

	public GameObject orionConstellationPrefab;
	public GameObject orionPrefab;
	public GameObject orionTopPrefab;
	public GameObject orionBottomPrefab;

	public GameObject healthBarPrefab;

	private GameObject healthBar;

	/// <summary>
	/// Stored by the split callback and handed to OrionDeathSequence.
	/// </summary>
	private GameObject orionTop;
	private GameObject orionBottom;

	private static readonly float WarpInDelay = 4f;
	private static readonly float WarpOutDelay = 0.3f;

	void OnEnable () {
		EventManager.SharedInstance.AddListener<LevelWillStartEvent>(levelWillStartEventHandler);
	}
	
	void OnDisable () {
		EventManager.SharedInstance.RemoveListener<LevelWillStartEvent>(levelWillStartEventHandler);
	}

	/// <summary>
	/// Only fires while this component is enabled.
	/// </summary>
	void levelWillStartEventHandler(LevelWillStartEvent e) {
		Controls.playerInputEnabled = false;

		CoroutineTimer.RunTimer(WarpInDelay, gameObject, delegate {
			GameObject spawnedObject = Instantiate(orionConstellationPrefab, constellationSpawnPointTransform.position, Quaternion.identity) as GameObject;
			spawnedObject.GetComponent<OrionConstellationController>().StartSequence(orionInstantiatedHandler, constellationSequenceFinished);
		});
	}

	private void orionInstantiatedHandler(GameObject orion) {
		healthBar = Instantiate(healthBarPrefab);
		// Passes the health value of orionTopPrefab, not of the live Orion, together with the live
		// Orion to track.
		healthBar.GetComponent<BossHealthBarController>().Begin(Localizer.SharedInstance.GetStringValue("World.DisplayName.Orion").ToUpper(),
		                                                        orionTopPrefab.GetComponent<HealthAndDamageNew>().health, 
		                                                        new HealthAndDamageNew[] { orion.GetComponent<HealthAndDamageNew>() });
	}

	private void constellationSequenceFinished(GameObject orion) {
		Controls.playerInputEnabled = true;

		orion.GetComponent<HealthAndDamageNew>().DeathEvent += orionDeathEventHandler;
	}

	private void orionDeathEventHandler(GameObject sender, DeathEventArgs e) {
		// Unsubscribing makes this handler one-shot.
		sender.GetComponent<HealthAndDamageNew>().DeathEvent -= orionDeathEventHandler;


		// Grab all the sphere defining properties.
		List<SphereDefiner> blinkIncludeSpheres = new List<SphereDefiner>(blinkIncludeSphereCenterPointParent.childCount);
		// Enumerating a Transform yields its direct children, giving one sphere per child with a
		// shared radius.
		foreach(Transform sphereTransform in blinkIncludeSphereCenterPointParent) {
			blinkIncludeSpheres.Add(new SphereDefiner(sphereTransform, blinkIncludeSpheresRadius));
		}

		// Begin the actual sequence.
		GetComponent<OrionSplitSequence>().StartSequence(sender, blinkIncludeSpheres, delegate (GameObject top, GameObject bottom) {
			
			// Update the health bar.
			healthBar.GetComponent<BossHealthBarController>().ChangeTrackedObjects(0f, new HealthAndDamageNew[] { top.GetComponent<HealthAndDamageNew>() });
			
			// Setup next step.
			top.GetComponent<HealthAndDamageNew>().DeathEvent += orionTopDeathEventHandler;
			
			orionTop = top;
			orionBottom = bottom;
			
			// This will enabled the focus controller and control the targets of the CameraTarget.
			GetComponent<OrionTopBottomFocusController>().Begin(top, bottom);
		});
	}

	private void orionTopDeathEventHandler(GameObject sender, DeathEventArgs e) {
		AchievementManager.UnlockAchievement(AchievementID.DefeatOrion, PlayerNumber.PlayerAll);
		// The special achievement needs a non-null killer whose clean name is SunBullet.
		if(e != null && e.other != null && e.other.GetCleanName() == "SunBullet") {
			AchievementManager.UnlockAchievement(AchievementID.OrionSpecial, PlayerNumber.PlayerAll);
		}

		sender.GetComponent<HealthAndDamageNew>().DeathEvent -= orionTopDeathEventHandler;

		GameObject ship = GameObject.FindWithTag("Ship");
		ship.GetComponent<HealthAndDamageNew>().isInvincible = true;
		Controls.playerInputEnabled = false;

		GetComponent<OrionTopBottomFocusController>().End();
		// The first callback only ends the health bar; deathSequenceFinished then schedules the
		// warp exit.
		GetComponent<OrionDeathSequence>().StartSequence(orionTop, orionBottom, terrainContainer, delegate {
			healthBar.GetComponent<BossHealthBarController>().End();
		}, deathSequenceFinished);
	}

	private void deathSequenceFinished() {
		CoroutineTimer.RunTimer(WarpOutDelay, gameObject, delegate {

			CampaignLevelController campaignController = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();
			campaignController.ManuallyCreateWarpExit();

		});
	}
}
