/*
 * Spins its object about the Z axis at rotateSpeed degrees per second, scaled by frame time.
 */
using UnityEngine;

public class RadialRotater : MonoBehaviour {
    public float rotateSpeed = 5.0f;
    
    void Start() {
	}

    void Update() {
		transform.Rotate(new Vector3(0, 0, rotateSpeed * Time.deltaTime));
	}
}
