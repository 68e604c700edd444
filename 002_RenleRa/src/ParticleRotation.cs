/*
 * Each frame, sets the particle start rotation from another transform's z angle.
 */
using UnityEngine;

public class ParticleRotation : MonoBehaviour {

	public Transform rotationSourceObjectTransform;
	private ParticleSystem particles;

	void Start () {
		particles = GetComponent<ParticleSystem>();
	}

	// Update is called once per frame
	void Update () {
	    // A z of 180 gives 180 / 20400 * 360 ≈ 3.18.
	    particles.startRotation = rotationSourceObjectTransform.eulerAngles.z / 20400 * 360;
	}
}
