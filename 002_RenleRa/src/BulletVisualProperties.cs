using System;
using UnityEngine;

/// <summary>
/// The hit effects a bullet shows, by what it hits.
/// </summary>
[Serializable]
public class BulletVisualProperties
{
	public GameObject bulletHit;
	public GameObject bulletHitInvincible;
	public GameObject bulletHitShield;
	public GameObject bulletHitAsteroid;
	public GameObject bulletHitFriend;
}
