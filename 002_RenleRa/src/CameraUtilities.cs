using UnityEngine;

public static class CameraUtilities
{
	/// <summary>
	/// The larger of the main camera's half-height and half-width in world units: the distance from
	/// the centre to the farther screen edge.
	/// </summary>
	public static float LargestOrthographicsScreenDimension()
	{
		Camera camera = Camera.main;
		return Mathf.Max(camera.orthographicSize, camera.orthographicSize * camera.aspect);
	}

	/// <summary>
	/// The world rectangle an orthographic camera shows, in its x-y plane.
	/// </summary>
	public static Rect OrthographicScreenBoundsInWorldSpace(Camera camera)
	{
		float halfHeight = camera.orthographicSize;
		float halfWidth = halfHeight * camera.aspect;
		Vector3 position = camera.transform.position;
		return new Rect(position.x - halfWidth, position.y - halfHeight, 2 * halfWidth, 2 * halfHeight);
	}
}
