/*
 * Records which upgrades and alternate ships a save slot has unlocked as nine flags, and maps each
 * flag to a key of the same name for JSON. Adding a flag means updating CreateFromDictionary,
 * ToDictionary and the counters in UpgradeSaveDataExtensions together.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class containing the upgrade-specific save data for a SaveSlot
/// </summary>
public class UpgradeSaveData
{
	public bool turrets;
	public bool shield;
	public bool engine;
	public bool yamato;

	/// <summary>
	/// These five ship flags have no ControlID match in UpgradeUnlocked, but
	/// GetNumberOfUpgradesUnlocked counts them.
	/// </summary>
	public bool divorcedShip;
	public bool rotatingShip;
	public bool powerShip;
	public bool metalShip;
	public bool beamShip;

	public UpgradeSaveData()
	{
	}
	
	/// <summary>
	/// Starts from a new instance whose flags are all false before reading each key.
	/// </summary>
	public static UpgradeSaveData CreateFromDictionary(Dictionary<string,object> dictionary)
	{
		UpgradeSaveData upgradeSaveData = new UpgradeSaveData();

		JSONHelper.GetBool(ref upgradeSaveData.turrets, "turrets", dictionary);
		JSONHelper.GetBool(ref upgradeSaveData.shield, "shield", dictionary);
		JSONHelper.GetBool(ref upgradeSaveData.engine, "engine", dictionary);
		JSONHelper.GetBool(ref upgradeSaveData.yamato, "yamato", dictionary);

		JSONHelper.GetBool(ref upgradeSaveData.divorcedShip, "divorcedShip", dictionary);
		JSONHelper.GetBool(ref upgradeSaveData.rotatingShip, "rotatingShip", dictionary);
		JSONHelper.GetBool(ref upgradeSaveData.powerShip, "powerShip", dictionary);
		JSONHelper.GetBool(ref upgradeSaveData.metalShip, "metalShip", dictionary);
		JSONHelper.GetBool(ref upgradeSaveData.beamShip, "beamShip", dictionary);

		return upgradeSaveData;
	}
	
	public Dictionary<string,object> ToDictionary()
	{
		Dictionary<string,object> dictionary =
			new Dictionary<string, object>() {
			{ "turrets", turrets },
			{ "shield", shield },
			{ "engine", engine },
			{ "yamato", yamato },
			{ "divorcedShip", divorcedShip },
			{ "rotatingShip", rotatingShip },
			{ "powerShip", powerShip },
			{ "metalShip", metalShip },
			{ "beamShip", beamShip }
		};
		
		return dictionary;
	}
}
