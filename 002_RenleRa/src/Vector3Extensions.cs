using UnityEngine;

public static class Vector3Extensions
{
	/// <summary>
	/// The largest of x, y and z.
	/// </summary>
	public static float MaximumComponent(this Vector3 vector)
	{
		return Mathf.Max(vector.x, Mathf.Max(vector.y, vector.z));
	}
}
