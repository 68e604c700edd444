/*
 * On start, turns the object by a random angle about z within plus or minus maxStartRotation and,
 * if a Rigidbody is present, spins it with a random-signed torque between half and all of
 * maxStartTorque.
 */
using UnityEngine;

public class RandomizeStartRotation : MonoBehaviour {
	public float maxStartRotation;
	public float maxStartTorque;

	void Start() {
		//Rotate
		GetComponent<Transform>().Rotate(0, 0, Random.Range(-maxStartRotation, maxStartRotation));

		//Torque
		int torque = Random.Range(0, 2);
		// The integer Range excludes its maximum, so torque starts as 0 or 1 and ends as -1 or 1.
		if (torque == 0)
			torque = -1;

		Rigidbody rigidbody = GetComponent<Rigidbody>();
		if (rigidbody != null)
			rigidbody.AddTorque(new Vector3(0, 0, Random.Range(maxStartTorque * .5f, maxStartTorque) * torque));
	}
}
