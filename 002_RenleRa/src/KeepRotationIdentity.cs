/*
 * Sets the world rotation back to identity each frame, cancelling any rotation from parents or
 * physics.
 */
using UnityEngine;

public class KeepRotationIdentity : MonoBehaviour {
	private Transform selfTransform;

	void Awake() {
		selfTransform = GetComponent<Transform>();
	}

	void Update() {
		selfTransform.rotation = Quaternion.identity;
	}
}
