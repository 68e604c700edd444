/*
 * Forces world rotation to identity every LateUpdate, overriding rotations applied earlier in the
 * frame; the quaternion used is set in Awake.
 */
using UnityEngine;

[AddComponentMenu("Utility/ZeroRotations")]
public class ZeroRotations : MonoBehaviour {
    public Vector3 defaultRotation;
    Quaternion defaultRotationQuaternion;

    void Awake()
    {
        defaultRotationQuaternion = Quaternion.identity;
    }

    void LateUpdate()
    {
        transform.rotation = defaultRotationQuaternion;
    }
}
