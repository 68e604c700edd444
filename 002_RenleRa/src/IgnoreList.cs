using UnityEngine;

/// <summary>
/// Colliders a TerrainFinder on the same object must never pick.
/// </summary>
public class IgnoreList : MonoBehaviour
{
	public Collider[] ignoredColliders;

	public bool Contains(Collider collider)
	{
		return System.Array.IndexOf(ignoredColliders, collider) >= 0;
	}
}
