using UnityEngine;

/// <summary>
/// How strongly a registered camera focus target draws the camera: while the ship is within
/// focusRadius of the focus point, the camera sits focusWeight of the way from the ship to it.
/// </summary>
public class CameraFocusTarget : MonoBehaviour
{
	public float focusRadius = 60f;
	public float focusWeight = 0.5f;
}
