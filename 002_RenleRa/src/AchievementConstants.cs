/*
 * Holds fixed integer counts for crystals, Yamatos, collisions, shield cells and security gun
 * deaths as static read-only values.
 */
using UnityEngine;

public static class AchievementConstants
{
	public static readonly int NumberOfConcurrentUnslottedCrystals = 10;
	public static readonly int NumberOfDifferentYamatosUsedInBossFight = 3;
	public static readonly int NumberOfPlayerCollisionsInSingleLevel = 15;
	public static readonly int NumberOfMetalBeamShieldCells = 20;
	public static readonly int NumberOfSecurityGunDeaths = 20;
}
