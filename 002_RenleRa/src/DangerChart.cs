/*
 * Looks up a fixed danger point value for an enemy by its object name, after removing Unity's
 * "(Clone)" suffix so that instantiated objects match their prefab keys.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class DangerChart
{
	/// <summary>
	/// Returned for names not in the table, and turned into the float 0 on return.
	/// </summary>
	private static readonly int DefaultPoints = 0;
	/// <summary>
	/// Keys are matched exactly and are case-sensitive, and values may be fractional, such as 2.5.
	/// </summary>
	private static readonly Dictionary<String, float> PointsDictionary = new Dictionary<string, float>()
	{
		{ "Shooter", 1 },
		{ "StaticBomb", 1 },
		{ "GasTank", 1 },
		{ "BulletMine", 1 },
		{ "Bomber", 5 },
		{ "FragBomber", 10 },
		{ "Ceraf", 9 },
		{ "ShrimpSwarmParent", 6 },
		{ "Walker", 2 },
		{ "UndeadWalker", 4 },
		{ "UndeadMissileWalker", 8 },
		{ "JumboWalker", 20 },
		{ "MissileWalker", 4 },
		{ "UmbrellaWalker", 3 },
		{ "TurtleWalker", 7 },
		{ "MissileBoater", 4 },
		{ "UmbrellaBoater", 3 },
		{ "Insect", 2.5f },
		{ "MultiShotInsect", 5 },
		{ "IceInsect", 5 },
		{ "InsectSergeant", 6 },
		{ "IceSergeant", 16 },
		{ "WoolySergeant", 12 },
		{ "UnidirectionalShooter", 2.5f },
		{ "InsectBarrager", 23 },
		{ "AsteroidBarrager", 20 },
		{ "FireInsect", 2 },
		{ "ArmouredInsect", 12 },
		{ "ArmouredQueen", 25 },
		{ "EggSacFloating", 1.5f },
		{ "EggSacGrounded", 1.5f },
		{ "ChomperLarva", 1 },
		{ "Sumo", 40 },
		{ "MissileSumo", 40 },
		{ "BubbleFish", 20 },
		{ "WaterJumper", 3 },
		{ "SpinnyShooter", 12 },
		{ "Barfer", 20 },
		{ "UrsaMajor", 100 },
		{ "Asteroid", 2 },
		{ "AsteroidIce", 2 }
	};

	public static float GetPoints(String name)
	{
		// Removes every "(Clone)" in the name, so "Walker(Clone)" becomes "Walker" and scores 2. A
		// null name throws here.
		name = name.Replace("(Clone)", string.Empty);

		float value;
		if (PointsDictionary.TryGetValue(name, out value))
		{
			return value;
		}

		// Each unknown name logs an error on every call, then scores DefaultPoints.
		Debugger.LogError("COULD NOT FIND POINTS: " + name);

		return DefaultPoints;
	}
}
