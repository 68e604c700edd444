using UnityEngine;

/// <summary>
/// Shield trigger: bounces and damages asteroids, pushes and damages enemies, and passes reduced
/// impacts on to the ship.
/// </summary>
public class ShieldCollider : MonoBehaviour {
	public ShieldModuleController shieldModuleController;
	public GameObject audioHitPrefab;

	private HealthAndDamageNew healthAndDamage;
	private HealthAndDamageNew shipHealthAndDamage;
	private GameObject ship;

	void Start() {
		ship = GameObject.FindWithTag("Ship");
		healthAndDamage = GetComponent<HealthAndDamageNew>();
		shipHealthAndDamage = ship.GetComponent<HealthAndDamageNew>();
	}

	void OnEnable()
	{
		// Subscribed in OnEnable and removed in OnDisable so a disabled shield never forwards
		// impacts.
		GetComponent<HealthAndDamageNew>().ImpactEvent+=impactEventHandler;
	}
	
	void OnDisable()
	{
		GetComponent<HealthAndDamageNew>().ImpactEvent-=impactEventHandler;
	}

	// Recieve trigger collisions from child object
	void OnTriggerEnter (Collider other)
	{
		if (other.CompareTag("Asteroid")) {

			// Determine the health and damage script on the attached object of the collider

			HealthAndDamageNew otherHealthAndDamage = ColliderExtensions.GetAttachedHealthAndDamage(other);
			// If this healthanddamage is a reflector, let the otherHealthAndDamage deal with being bounced away
			if (healthAndDamage.reflectionProperties.reflector) {

				// A reflector only bounces asteroids; otherwise they are also damaged.
				otherHealthAndDamage.Impact(shieldModuleController.impactForceDealt, (other.transform.position - transform.position).normalized, false, ForceMode.Impulse);
			} 
			// Otherwise bounce the asteroid that hit it and damage it
			else {

				// Bounce the asteroid that hit the shield
				otherHealthAndDamage.Impact(shieldModuleController.impactForceDealt, (other.transform.position - transform.position).normalized, false, ForceMode.Impulse);

				// Damage the asteroid that hit the shield
				otherHealthAndDamage.Damage(shieldModuleController.impactDamageDealt, gameObject);
			}


		}

		if (other.CompareTags("Terrain", "Enemy", "Friend")) {
			GameObject asteroidShield = GameObject.FindWithTag("AsteroidShield");
			// Turns the hit effect's parent to face the contact before playing it.
			asteroidShield.transform.parent.transform.LookAt(other.gameObject.transform.position);

			asteroidShield.GetComponent<ParticleSystem>().Play();
			if (audioHitPrefab != null) {
				Instantiate(audioHitPrefab, asteroidShield.GetComponent<Transform>().position, Quaternion.identity);
			}
		}


	}

	// Recieve trigger stays from child object
	void OnTriggerStay (Collider other) {

		if (other.CompareTag("Asteroid")) {
		} else if (other.CompareTag("Enemy") || other.CompareTag("Friend")) {
			processPush(other);
		}

	}

	void processPush(Collider other) {

		EnemyController enemyController = ColliderExtensions.GetAttachedEnemyController(other);
		if (enemyController != null) {
			GameObject enemyGameObj = enemyController.gameObject;

			// z is dropped so the push stays in the play plane; the step is one unit per physics
			// step while overlapping.
			Vector3 directionToShip = (enemyGameObj.transform.position - ship.transform.position).normalized;
			directionToShip.z = 0;
			enemyGameObj.transform.position = enemyGameObj.transform.position + directionToShip;

			if (enemyController != null) {
				enemyController.Wobble();
			}
		}

		HealthAndDamageNew otherHealthAndDamage = ColliderExtensions.GetAttachedHealthAndDamage(other.GetComponent<Collider>());

		// They're still moving towards the ship, so push them..
		if (!other.CompareTag("Friend")) {
			otherHealthAndDamage.Impact(shieldModuleController.impactForceDealt, (other.gameObject.transform.position - ship.transform.position).normalized, false, ForceMode.Impulse);
		}

		// ... and apply damage
		otherHealthAndDamage.Damage(shieldModuleController.impactDamageDealt, gameObject);
	}
	
	// Listen for the asteroid shield sphere to send an impact (which it receives from it's trigger relay). This should cause some damage
	private void impactEventHandler (GameObject sender, ImpactEventArgs eventArgs) {
		// Resistance is subtracted from the shared args, so later handlers see the reduced force;
		// zero or less reaches the ship not at all.
		eventArgs.impactForce -= shieldModuleController.impactForceResistance;
		if (eventArgs.impactForce > 0) {
			shipHealthAndDamage.Impact(eventArgs.impactForce, eventArgs.direction, eventArgs.zeroVelocityBeforeApplyingForce, ForceMode.Impulse);
		}
	}
}
