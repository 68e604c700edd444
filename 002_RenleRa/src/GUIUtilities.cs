using UnityEngine;

/// <summary>
/// Helpers for the old immediate-mode GUI. Layouts are written for a 1080-pixel-high screen and
/// scaled to the actual screen height.
/// </summary>
public static class GUIUtilities
{
	private static readonly float ReferenceScreenHeight = 1080f;

	public static float screenScale
	{
		get { return Screen.height / ReferenceScreenHeight; }
	}

	/// <summary>
	/// A rect of the given layout size, scaled to the screen, centred on a point in screen pixels.
	/// </summary>
	public static Rect CenteredRect(Vector2 center, Vector2 size)
	{
		Vector2 scaledSize = size * screenScale;
		return new Rect(center.x - scaledSize.x * 0.5f, center.y - scaledSize.y * 0.5f, scaledSize.x, scaledSize.y);
	}

	/// <summary>
	/// A rect given in layout units, scaled to the screen.
	/// </summary>
	public static Rect ResizedRect(float x, float y, float width, float height)
	{
		float scale = screenScale;
		return new Rect(x * scale, y * scale, width * scale, height * scale);
	}
}
