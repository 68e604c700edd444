/*
 * Spawns a wave from the sibling WaveEncounterController the first time a collider tagged
 * ShipHitSphere enters this trigger, and shows a defeat message once that controller reports all
 * waves completed.
 */
using UnityEngine;

public class ShipEnteredTileStartWave : MonoBehaviour {

	private bool triggered;

	void OnEnable () {
		GetComponent<WaveEncounterController>().AllWavesCompletedEvent += allWavesCompletedEventHandler;
	}

	void OnDisable() {
		GetComponent<WaveEncounterController>().AllWavesCompletedEvent -= allWavesCompletedEventHandler;
	}

	void OnTriggerEnter(Collider other) {
		if (!triggered && other.CompareTag(Tags.ShipHitSphere)) {
			triggered = true;
			GetComponent<WaveEncounterController>().SpawnWave();
		}
	}

	private void allWavesCompletedEventHandler() {
		SceneSingleton<MissionTextDisplayController>.SharedSceneInstance.DisplayText(new string[] {"ALL WAVES DEFEATED"});
	}

}
