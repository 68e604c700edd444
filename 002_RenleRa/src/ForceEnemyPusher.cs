/*
 * Applies impact force to this rigidbody only when the impact comes from an object tagged
 * EnemyPusher.
 */
using UnityEngine;

public class ForceEnemyPusher: MonoBehaviour {
	WalkerMovementCommand movementCommand;

	void OnEnable() {
		GetComponent<HealthAndDamageNew>().ImpactEvent += impactEventHandler;
	}

	void OnDisable() {
		GetComponent<HealthAndDamageNew>().ImpactEvent -= impactEventHandler;
	}
	
	void impactEventHandler(GameObject sender, ImpactEventArgs eventArgs) {
		if(eventArgs.other != null && eventArgs.other.CompareTag("EnemyPusher")) {
			// Uses the event's force mode, Impulse by its default.
			GetComponent<Rigidbody>().AddForce(eventArgs.direction * eventArgs.impactForce, eventArgs.forceMode);
		}
	}
}
