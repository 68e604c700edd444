/*
 * On entering a WaterTerrain trigger, scales the rigidbody velocity to 35 percent, so 10 units per
 * second becomes 3.5.
 */
using UnityEngine;

public class SlowDownOnEnteringWater : MonoBehaviour {
	private static readonly float VelocityFactor = 0.35f;

	private Rigidbody selfRigidbody;

	void Awake() {
		selfRigidbody = GetComponent<Rigidbody>();
	}

	void OnTriggerEnter(Collider other) {
		if (other.CompareTag("WaterTerrain")) {
			selfRigidbody.velocity *= VelocityFactor;
		}
	}
}
