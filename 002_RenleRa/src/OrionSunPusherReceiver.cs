/*
 * Pushes an Orion body out of any trigger that carries OrionSunPusher. Entry applies an instant
 * velocity change; staying inside applies continuous acceleration.
 */
using UnityEngine;

public class OrionSunPusherReceiver : MonoBehaviour {

	public Rigidbody orionRigidbody;
	public Transform orionTransform;
	/// <summary>
	/// Walkers are pushed only sideways along their own right axis; other bodies are pushed
	/// straight away from the pusher in the XY plane.
	/// </summary>
	public bool isWalker;

	void OnTriggerEnter (Collider other) {

		OrionSunPusher orionSunPusher = other.GetComponent<OrionSunPusher>();
		if (orionSunPusher != null) {
			if (orionSunPusher.zeroVelocityOnEnter) {
				orionRigidbody.velocity = Vector3.zero;
			}
			if (isWalker) {
				Vector3 towardVector = orionTransform.position - other.GetComponent<Transform>().position;
				Vector3 forceDirection;
				// A positive similarity between the away vector and right picks +right, otherwise
				// -right, so the walker is pushed away along its walking line.
				if (MathUtilities.VectorSimilarity(towardVector, orionTransform.right) > 0f) {
					forceDirection = orionTransform.right;
				} else {
					forceDirection = -orionTransform.right;
				}
				orionRigidbody.AddForce(forceDirection * orionSunPusher.enterPushForce, ForceMode.VelocityChange);
			} else {
				// The away direction is normalized and flattened with XY before being scaled by
				// enterPushForce.
				orionRigidbody.AddForce((orionTransform.position - other.GetComponent<Transform>().position).normalized.XY() *
				                         orionSunPusher.enterPushForce, ForceMode.VelocityChange);
			}
		}

	}

	void OnTriggerStay (Collider other) {

		OrionSunPusher orionSunPusher = other.GetComponent<OrionSunPusher>();
		if (orionSunPusher != null) {
			if (isWalker) {
				Vector3 towardVector = orionTransform.position - other.GetComponent<Transform>().position;
				Vector3 forceDirection;
				if (MathUtilities.VectorSimilarity(towardVector, orionTransform.right) > 0f) {
					forceDirection = orionTransform.right;
				} else {
					forceDirection = -orionTransform.right;
				}
				// Acceleration mode ignores mass, so stayPushForce acts the same on every body.
				orionRigidbody.AddForce(forceDirection * orionSunPusher.stayPushForce, ForceMode.Acceleration);
			} else {
				orionRigidbody.AddForce((orionTransform.position - other.GetComponent<Transform>().position).normalized.XY() *
				                         orionSunPusher.stayPushForce, ForceMode.Acceleration);
			}
		}

	}

}
