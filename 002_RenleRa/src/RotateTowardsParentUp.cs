/*
 * Each late update, turns this object's up axis toward its parent's up axis by at most
 * rotationRate radians per second, so it trails and eases after parent rotations.
 */
using UnityEngine;

public class RotateTowardsParentUp : MonoBehaviour {
	public float rotationRate;

	private Vector3 previousUpVector;


	private Transform selfTransform;
	private Transform parentTransform;

	void Awake() {
		selfTransform = GetComponent<Transform>();

		parentTransform = selfTransform.parent;
	}

	void Start() {
		previousUpVector = selfTransform.up;
	}

	void LateUpdate() {
		Vector3 turnTowards = Vector3.RotateTowards(previousUpVector, parentTransform.up, rotationRate * Time.deltaTime, float.PositiveInfinity);

		selfTransform.AlignUpAxisToVector(turnTowards);

		// This is stored after aligning, so the next frame steps from where the object actually
		// ended up.
		previousUpVector = selfTransform.up;
	}
}
