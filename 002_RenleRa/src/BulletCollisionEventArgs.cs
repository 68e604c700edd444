using System;
using UnityEngine;

/// <summary>
/// Sent to a bullet's collision listeners: what it hit and whether it was reflected, stopped by
/// invincibility or hit normally.
/// </summary>
public class BulletCollisionEventArgs : EventArgs
{
	public enum CollisionType
	{
		Normal,
		Reflected,
		Invincible
	}

	public GameObject other;
	public CollisionType impactType;

	public BulletCollisionEventArgs(GameObject other, CollisionType impactType)
	{
		this.other = other;
		this.impactType = impactType;
	}
}
