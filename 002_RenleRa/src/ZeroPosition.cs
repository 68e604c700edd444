/*
 * Forces the local position to defaultPosition every LateUpdate, after other updates have moved
 * it.
 */
using UnityEngine;

[AddComponentMenu("Utility/ZeroPosition")]
public class ZeroPosition : MonoBehaviour {

    public Vector3 defaultPosition;

    void LateUpdate()
    {
        transform.localPosition = Vector3.zero + defaultPosition;
    }

}
