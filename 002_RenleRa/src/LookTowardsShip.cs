/*
 * Moves each listed transform within its parent toward the ship's direction, scaled per axis, so
 * parts appear to follow the ship.
 */
using UnityEngine;

public class LookTowardsShip : MonoBehaviour {
	public Transform[] lookingObjectTransforms;
	public Vector3 translationAmounts;
	public Vector3 offset;

	GameObject ship;
	Transform shipTransform;

	void Start() {
		ship = GameObject.FindWithTag("Ship");
		shipTransform = ship.transform;
	}
	// Unity says this should be done in LateUpdate.
	void LateUpdate() {
		// Held still while time scale is inactive or the ship is gone or inactive.
		if (ship != null && ship.activeSelf && TimeManager.timeScaleActive) {
			foreach (var transform in lookingObjectTransforms) {
				Vector3 direction = (shipTransform.position - transform.position).normalized;
				// Per-component product: direction (0.6, 0.8, 0) with translationAmounts (0.1,
				// 0.2, 0) gives (0.06, 0.16, 0) before offset is added.
				transform.localPosition = MathUtilities.HadamardProduct(direction, translationAmounts) + offset;
			}
		}
	}
}
