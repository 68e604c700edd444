/*
 * Spawns one powerup as soon as the object starts, then destroys the spawner. If an active ship
 * exists, the powerup is a health powerup, with a probability that rises as the ship's health
 * fraction falls; otherwise it is a present powerup. The item is placed one unit from the spawner,
 * away from the ship.
 */
using UnityEngine;

public class CapsuleItemSpawner : MonoBehaviour {
	
	public GameObject presentPowerupPrefab;
	public GameObject healthPowerupPrefab;
	
	private static readonly float LowShipHealthCutoff = 0.0f;
	private static readonly float HighShipHealthCutoff = 0.6f;
	
	private static readonly float HighShipHealthPowerupProbability = 0.0f;
	private static readonly float LowShipHealthPowerupProbability = 0.8f;
	
	// Use this for initialization
	void Start () {
		spawnItem();
		Destroy(gameObject);
	}

	private void spawnItem() {
		GameObject ship = GameObject.FindWithTag(Tags.Ship);
		if (ship == null || !ship.activeSelf) {
			return;
		}

		GameObject powerupPrefab = choosePowerupPrefab(ship);
		Vector3 pushDir = (transform.position - ship.transform.position).normalized;
		Instantiate(powerupPrefab, transform.position + pushDir, Quaternion.identity);
	}

	private GameObject choosePowerupPrefab(GameObject ship) {
		HealthAndDamageNew shipHealth = ship.GetComponent<HealthAndDamageNew>();
		float healthPercentage = shipHealth.health / shipHealth.initialHealth;
		if (Random.Range(0.0f, 1.0f) <= healthProbability(healthPercentage)) {
			return healthPowerupPrefab;
		} else {
			return presentPowerupPrefab;
		}
	}

	private static float healthProbability(float shipHealthPercentage) {
		if (shipHealthPercentage >= HighShipHealthCutoff) {
			return HighShipHealthPowerupProbability;
			
		} else if (shipHealthPercentage < HighShipHealthCutoff && shipHealthPercentage > LowShipHealthCutoff) {
			// This is a linear ramp between the cutoffs. For a fraction of 0.3, m = (0 - 0.8) /
			// 0.6 ≈ -1.333, and the result is -1.333 * 0.3 + 0 + 0.8 = 0.4. A fraction at or above
			// 0.6 gives 0, and one at or below 0 gives 0.8.
			float m = (HighShipHealthPowerupProbability - LowShipHealthPowerupProbability) /
					  (HighShipHealthCutoff - LowShipHealthCutoff);
			return (m * shipHealthPercentage) + HighShipHealthPowerupProbability - (HighShipHealthCutoff * m);

		} else {
			return LowShipHealthPowerupProbability;
		}
	}
}
