/*
 * Resets world rotation to identity once, one frame after Start, through a next-frame callback.
 */
using UnityEngine;

[AddComponentMenu("Utility/ZeroRotationAfterStart")]
public class ZeroRotationAfterStart : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(CoroutineUtilities.WaitForNextFrame(() => {
            transform.rotation = Quaternion.identity;
        }));
    }
}
