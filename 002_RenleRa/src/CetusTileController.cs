/*
 * Drives the Cetus boss tile from level start to warp exit. On the level-start event it disables
 * input, waits, spawns the constellation above the planet stored by PlaceholderReplaced, and lets
 * the constellation sequence run. When that sequence hands back the spawned Cetus, input returns,
 * the camera gains a focus target and the planet's orbit is enabled. Destroying every segment
 * unlocks achievements and undoes those links. It then makes the ship invincible, disables input
 * and runs the death sequence. After a short delay, the campaign's warp exit is created.
 * PlaceholderReplaced must run before the start timer fires, because later steps read planet.
 */
using UnityEngine;

public class CetusTileController : MonoBehaviour, IPlaceholderReplacementNotificationHandler {

	public GameObject cetusConstellationPrefab;

	/// <summary>
	/// Null until PlaceholderReplaced runs; the spawn, orbit and defeat steps all read it.
	/// </summary>
	private GameObject planet;

	/// <summary>
	/// The constellation spawns 70 units straight up from the planet's position.
	/// </summary>
	private static readonly Vector3 ConstellationPositionRelativeToPlanet = Vector3.up * 70f;
	/// <summary>
	/// WarpInDelay (4) is the wait before the constellation spawns; WarpOutDelay (0.3) is the wait
	/// between the end of the death sequence and the warp exit.
	/// </summary>
	private static readonly float WarpInDelay = 4f;
	private static readonly float WarpOutDelay = 0.3f;

	/// <summary>
	/// The listener exists only while this component is enabled, because OnDisable removes the same
	/// handler.
	/// </summary>
	private void OnEnable() {
		EventManager.SharedInstance.AddListener<LevelWillStartEvent>(levelWillStartEventHandler);
	}

	private void OnDisable() {
		EventManager.SharedInstance.RemoveListener<LevelWillStartEvent>(levelWillStartEventHandler);
	}

	public void PlaceholderReplaced(GameObject placeholder, GameObject replacement) {
		planet = replacement;
	}

	private void levelWillStartEventHandler(LevelWillStartEvent e) { 
		// Input stays off through the delay and the whole constellation sequence, until
		// constellationSequenceFinished turns it back on.
		Controls.playerInputEnabled = false;
        var delayTimer = new CoroutineTimer(WarpInDelay);
        delayTimer.Start(gameObject, () => {
		    GameObject cetusConstellation = Instantiate(cetusConstellationPrefab, planet.transform.position + ConstellationPositionRelativeToPlanet, Quaternion.identity) as GameObject;
		    cetusConstellation.GetComponent<CetusConstellationController>().StartSequence(planet.transform, constellationSequenceFinished);
        });
	}

	private void constellationSequenceFinished(GameObject spawnedCetus) {
		Controls.playerInputEnabled = true;
		CetusController cetusController = spawnedCetus.GetComponent<CetusController>();
		// The handler is attached to this particular spawned Cetus and removes itself when it
		// fires.
		cetusController.AllSegmentsDestroyedEvent += allSegmentsDestroyedEventHandler;
		// allSegmentsDestroyedEventHandler unregisters the same head and focus objects, so these
		// two calls stay paired.
		GameObject.FindWithTag("CameraTarget").GetComponent<CameraTarget>().RegisterCameraFocusTarget(cetusController.headTransform.gameObject, cetusController.cameraFocusObjectTransform.gameObject, spawnedCetus.GetComponent<CameraFocusTarget>());
		planet.GetComponent<WaterSphereController>().orbitEnabled = true;
	}

	private void allSegmentsDestroyedEventHandler(GameObject cetus) {
		CetusController cetusController = cetus.GetComponent<CetusController>();
        // DefeatCetus is awarded on every defeat; CetusSpecial is awarded only if the head is
        // fully submerged at that moment.
        AchievementManager.UnlockAchievement(AchievementID.DefeatCetus, PlayerNumber.PlayerAll);
		if (cetusController.HeadFullySubmerged()) {
            AchievementManager.UnlockAchievement(AchievementID.CetusSpecial, PlayerNumber.PlayerAll);
		}
		cetusController.AllSegmentsDestroyedEvent -= allSegmentsDestroyedEventHandler;
		GameObject.FindWithTag("CameraTarget").GetComponent<CameraTarget>().UnregisterCameraFocusTarget(cetusController.headTransform.gameObject, cetusController.cameraFocusObjectTransform.gameObject);

		planet.GetComponent<WaterSphereController>().shipOrbit.GetComponent<PlanetShipOrbit>().TurnOffOrbit();

		GameObject ship = GameObject.FindWithTag("Ship");
        // Invincibility and the input lock keep the ship from being hurt or steered while the
        // death sequence plays.
        ship.GetComponent<HealthAndDamageNew>().isInvincible = true;
		Controls.playerInputEnabled = false;

		// CetusDeathSequence must sit on this same object; it receives deathSequenceFinished as
		// its completion callback.
		GetComponent<CetusDeathSequence>().StartSequence(cetus, planet, deathSequenceFinished);
	}

	private void deathSequenceFinished() {
		CampaignLevelController campaignController = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();
        var delayTimer = new CoroutineTimer(WarpOutDelay);
        delayTimer.Start(gameObject, () => {
			campaignController.ManuallyCreateWarpExit();
		});
	}
}
