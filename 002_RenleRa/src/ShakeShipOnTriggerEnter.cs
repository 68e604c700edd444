/*
 * When a collider tagged ShipHitSphere enters this trigger, shakes the camera along this object's
 * up direction, scaled by shakeForce.
 */
using UnityEngine;

public class ShakeShipOnTriggerEnter : MonoBehaviour {
	public CameraShakeAnimationType shakeType;
	public float shakeForce;

	void OnTriggerEnter(Collider other) {
		if (other.CompareTag("ShipHitSphere")) {
			GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraDirectional(transform.up * shakeForce);
		}
	}
}
