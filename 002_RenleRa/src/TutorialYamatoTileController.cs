using System;
using UnityEngine;
using MoreLinq;

public class TutorialYamatoTileController : MonoBehaviour, IPlaceholderReplacementNotificationHandler {

	public Collider[] arenaSpawnColliders;

	private static readonly float ScreenRectInsetFactor = 0.07f;

	private static readonly float WaitTimeAfterReceivingYamato = 1.3f;

	private GameObject leftDoor;
	private GameObject rightDoor;

	/// <summary>
	/// Every placeholder here is assumed to become a pod case with a
	/// PowerupPodCaseButtonController.
	/// </summary>
	public void PlaceholderReplaced(GameObject placeholder, GameObject replacement) {
		replacement.GetComponent<PowerupPodCaseButtonController>().PowerupPodCaseTriggeredEvent += powerupPodCaseTriggeredEventHandler;
	}

	/// <summary>
	/// Returns null only when the screen search itself fails; the loop keeps retrying until a point
	/// lies inside one of the arena colliders, and never ends if none can.
	/// </summary>
	private Vector3? safeWarpSpawnPosition() {
		Vector3? spawnPoint;

		// First, find a random spawn point that's not colliding with terrain
		// Then check to see if that spawn point is in the arena
		// If it's in the arena, we can return
		// Otherwise, we try again
		do {
			spawnPoint = LoversUtilities.ChooseRandomPointOnScreenNotCollidingWithTerrain(2.0f, ScreenRectInsetFactor);
		} while (spawnPoint.HasValue && !arenaSpawnColliders.Contains(spawnPoint.Value));

		return spawnPoint;
	}

	private void powerupPodCaseTriggeredEventHandler(GameObject powerupPodCase, GameObject spawnedPowerup) {
		powerupPodCase.GetComponent<PowerupPodCaseButtonController>().PowerupPodCaseTriggeredEvent -= powerupPodCaseTriggeredEventHandler;
		spawnedPowerup.GetComponent<PowerupController>().PoofEvent += poofEventHandler;
	}

	private void poofEventHandler(GameObject powerup) {
		powerup.GetComponent<PowerupController>().PoofEvent -= poofEventHandler;

		CoroutineTimer.RunTimer(WaitTimeAfterReceivingYamato, gameObject, delegate() {
			SceneSingleton<ScreenEffects>.SharedSceneInstance.ShowAlarmFlash();

			WaveEncounterController waveController = GetComponent<WaveEncounterController>();
			// One wave, with every warp position drawn from the arena search above.
			waveController.Setup(1, this.safeWarpSpawnPosition);
			waveController.SpawnWave();
		});
	}
}
