/*
 * Every frame, spins each listed object at a rate set by this rigidbody's velocity along one local
 * axis. Forward motion uses a larger factor than backward motion, and a constant idle spin is
 * added on top.
 */
using UnityEngine;

public class VelocityRotator : MonoBehaviour {
	
	public enum RotatorWatchAxis {
		X, Y, Z
	};
	public GameObject[] rotationObjects;
	public RotatorWatchAxis watchAxis;
	public float forwardRotationFactor = 180f;
	public float backwardRotationFactor = 45f;
	public float idlingRotationFactor = 10f;
	public Vector3 rotationAxis;
	
	private Transform selfTransform;
	private Rigidbody selfRigidbody;
	
	void Start() {
		selfTransform = transform;
		selfRigidbody = GetComponent<Rigidbody>();
	}
	
	void Update() {
		// Converting to local space makes the watched axis follow this object's orientation.
		Vector3 localSelfVelocity = selfTransform.InverseTransformDirection(selfRigidbody.velocity);
		
		float watchedVelocityAcceleration = 0f;
		
		if(watchAxis == RotatorWatchAxis.X) {
			watchedVelocityAcceleration = localSelfVelocity.x;
		}
		else if(watchAxis == RotatorWatchAxis.Y) {
			watchedVelocityAcceleration = localSelfVelocity.y;
		}
		else if(watchAxis == RotatorWatchAxis.Z) {
			watchedVelocityAcceleration = localSelfVelocity.z;
		}
		
		float rotatorFactor;
		if(watchedVelocityAcceleration > 0f) {
			rotatorFactor = watchedVelocityAcceleration * forwardRotationFactor;
		}
		else {
			rotatorFactor = watchedVelocityAcceleration * backwardRotationFactor;
		}
		
		foreach(GameObject rotationObject in rotationObjects) {
			// Example: a local speed of 2 with forward factor 180 and idle 10 gives 370 per second
			// times rotationAxis, while −2 with backward factor 45 gives −80.
			rotationObject.transform.Rotate(rotationAxis * (rotatorFactor + idlingRotationFactor) * Time.deltaTime);
		}
	}
	
}
