/*
 * On death, may spawn a health powerup here. The ship must be active at or below half its starting
 * health, a roll must pass probabilityOfGivingHealth, and enough real time must have passed since
 * the last powerup.
 */
using UnityEngine;

public class GiveHealthOnDeath: MonoBehaviour {
	/// <summary>
	/// Static, so all instances share one cooldown; starting at zero, the first award needs the
	/// minimum time since startup.
	/// </summary>
	private static float LastTimeHealthWasGiven;
    private static readonly float ShipHealthMaximumToAwardHealth = 0.5f;

    [Range(0.0f, 1.0f)]
	public float probabilityOfGivingHealth;
	public GameObject healthPowerupPrefab;
	public float minimumTimeBetweenHealthPowerups = 40.0f;
	
	void OnEnable() {
		GetComponent<HealthAndDamageNew>().DeathEvent += deathEventHandler;
	}

	void OnDisable() {
		GetComponent<HealthAndDamageNew>().DeathEvent -= deathEventHandler;
	}

	void deathEventHandler(GameObject sender, DeathEventArgs eventArgs) {
		GameObject ship = GameObject.FindWithTag("Ship");
		// Example: health 30 of 100 is 0.3, which qualifies.
		if(ship != null && ship.activeSelf &&
		   ship.GetComponent<HealthAndDamageNew>().health / ship.GetComponent<HealthAndDamageNew>().initialHealth <= ShipHealthMaximumToAwardHealth &&
		   MathUtilities.DecideFromProbability(probabilityOfGivingHealth) &&
		   Time.realtimeSinceStartup - LastTimeHealthWasGiven >= minimumTimeBetweenHealthPowerups) {
			
			Instantiate(healthPowerupPrefab, transform.position, Quaternion.identity);
			LastTimeHealthWasGiven = Time.realtimeSinceStartup;
		}
	}
}
