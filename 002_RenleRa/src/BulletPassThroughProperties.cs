/*
 * Holds one flag per kind of object a bullet flies through without hitting; the bool constructor
 * sets all nine flags to one value, for a bullet that passes through everything or nothing.
 */
using System;

/// <summary>
/// Which kinds of object a bullet flies through without hitting.
/// </summary>
[Serializable]
public class BulletPassThroughProperties
{
	public bool ship;
	public bool shipExtensions;
	public bool enemies;
	public bool friends;
	public bool shields;
	public bool solidBullets;
	public bool props;
	public bool asteroids;
	public bool terrain;

	/// <summary>
	/// Declared because the bool constructor removes the implicit parameterless one; here every
	/// flag stays false.
	/// </summary>
	public BulletPassThroughProperties()
	{
	}

	public BulletPassThroughProperties(bool passThroughAll)
	{
		ship = passThroughAll;
		shipExtensions = passThroughAll;
		enemies = passThroughAll;
		friends = passThroughAll;
		shields = passThroughAll;
		solidBullets = passThroughAll;
		props = passThroughAll;
		asteroids = passThroughAll;
		terrain = passThroughAll;
	}
}
