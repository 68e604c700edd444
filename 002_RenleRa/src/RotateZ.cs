/*
 * Spins the object about its local z axis by rotationSpeed degrees per scaled second.
 */
using UnityEngine;

public class RotateZ : MonoBehaviour {

    public float rotationSpeed;

    void Update() {
        this.transform.Rotate(new Vector3(0, 0, rotationSpeed * Time.deltaTime));
    }

}
