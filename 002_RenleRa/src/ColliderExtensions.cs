using UnityEngine;

/// <summary>
/// A collider belongs to the object of its attached rigidbody when it has one (a child collider of
/// a compound body), otherwise to its own object.
/// </summary>
public static class ColliderExtensions
{
	public static HealthAndDamageNew GetAttachedHealthAndDamage(this Collider collider)
	{
		return attachedObject(collider).GetComponent<HealthAndDamageNew>();
	}

	public static EnemyController GetAttachedEnemyController(this Collider collider)
	{
		return attachedObject(collider).GetComponent<EnemyController>();
	}

	/// <summary>
	/// True when the point lies within the bounds of any of the colliders.
	/// </summary>
	public static bool Contains(this Collider[] colliders, Vector3 point)
	{
		foreach (Collider collider in colliders)
		{
			if (collider.bounds.Contains(point))
			{
				return true;
			}
		}
		return false;
	}

	private static GameObject attachedObject(Collider collider)
	{
		return collider.attachedRigidbody != null ? collider.attachedRigidbody.gameObject : collider.gameObject;
	}
}
