using UnityEngine;

/// <summary>
/// A target that makes its own effect when a bullet hits it, instead of the bullet's.
/// </summary>
public interface IBulletHitProvider
{
	void CreateBulletHit(BulletController bullet, GameObject bulletObject);
}
