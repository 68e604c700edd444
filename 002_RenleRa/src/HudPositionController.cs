/*
 * Places this object inside hudCamera's orthographic view, treating xPosition and yPosition as
 * fractions of its half-width and half-height and keeping z. For example, size 5, aspect 1.6 and x
 * 0.5 give x 4.
 */
using UnityEngine;

public class HudPositionController : MonoBehaviour
{
    public Camera hudCamera;
	public float xPosition;
    public float yPosition;

    private void Update()
    {
        updatePosition();
    }

    private void OnValidate()
    {
        updatePosition();
    }

    private void updatePosition()
    {
        transform.position = new Vector3(xPosition * hudCamera.orthographicSize * hudCamera.aspect, yPosition * hudCamera.orthographicSize, transform.position.z);
    }
}
