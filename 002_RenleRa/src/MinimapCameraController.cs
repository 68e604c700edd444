/*
 * Keeps the minimap camera over the ship each physics step, copying the ship's x and y while
 * keeping the camera's own z.
 */
using UnityEngine;

public class MinimapCameraController : MonoBehaviour {

    // Private component references
    private Transform selfTransform;
    private Transform shipTransform;

    private void Start() {
        // Grab component references
        selfTransform = transform;
        shipTransform = GameObject.FindWithTag("Ship").transform;
    }

    private void FixedUpdate() {
        selfTransform.position = new Vector3(shipTransform.position.x, shipTransform.position.y, selfTransform.position.z);
    }

}
