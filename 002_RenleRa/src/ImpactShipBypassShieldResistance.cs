/*
 * Pushes the ship straight away from this object when a ship hit sphere or shield enters its
 * trigger, adding a velocity change to the ship's rigidbody directly instead of calling
 * HealthAndDamageNew.Impact, so impactResistance plays no part.
 */
using UnityEngine;

public class ImpactShipBypassShieldResistance : MonoBehaviour {
	public float impactForce;

	private Transform selfTransform;
	private GameObject ship;
	private Transform shipTransform;
	private Rigidbody shipRigidbody;

	void Awake() {
		selfTransform = GetComponent<Transform>();
	}

	void Start() {
		ship = GameObject.FindWithTag("Ship");
		if (GameObjectUtilities.NotNullAndActive(ship)) {
			shipTransform = ship.GetComponent<Transform>();
			shipRigidbody = ship.GetComponent<Rigidbody>();
		}
	}

	void OnTriggerEnter(Collider other) {
		if (other.CompareTag("ShipHitSphere") || other.CompareTag("Shield")) {
			if (GameObjectUtilities.NotNullAndActive(ship)) {
				Vector3 diff = shipTransform.position - selfTransform.position;
				// Keeps the push in the XY plane; VelocityChange ignores the ship's mass.
				diff.z = 0f;
				shipRigidbody.AddForce(diff.normalized * impactForce, ForceMode.VelocityChange);
			}
		}
	}
}
