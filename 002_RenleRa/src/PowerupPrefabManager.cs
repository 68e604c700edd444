/*
 * Scene-persistent singleton that maps crystal types to crystal prefabs, and a crystal grouping
 * plus control ID to station module prefabs. It also holds the crowbar prefab. Awake keeps its
 * object alive across scene loads so lookups keep working.
 */
using System;
using UnityEngine;

public class PowerupPrefabManager : Singleton<PowerupPrefabManager>
{
	[Serializable]
	public class CrystalMapperContainer
	{
		public CrystalType crystalType;
		public GameObject crystalPrefab;
	}
	public CrystalMapperContainer[] crystalMappers;

	[Serializable]
	public class ModuleMapperContainer
	{
		public ControlID controlID;
		public GameObject modulePrefab;
	}
	[Serializable]
	public class PowerupMapperContainer
	{
		public CrystalGrouping crystalGrouping;
		public ModuleMapperContainer[] moduleMappers;
	}
	public PowerupMapperContainer[] powerupMappers;

	[Header("Crowbar Prefab")]
	public GameObject crowbarPrefab;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Linear search where the first entry with a matching type wins. Returns null when no entry
	/// matches, and also when crystalMappers is empty.
	/// </summary>
	public GameObject GetCrystalPrefab(CrystalType crystalType)
	{
		foreach (CrystalMapperContainer crystalMapperContainer in crystalMappers)
		{
			if (crystalMapperContainer.crystalType == crystalType)
			{
				return crystalMapperContainer.crystalPrefab;
			}
		}
		return null;
	}

	/// <summary>
	/// Every grouping equal under EqualsCrystalGrouping is searched in order. If the first equal
	/// grouping lacks controlID, later equal groupings are still tried. Null means no grouping and
	/// control ID pair matched.
	/// </summary>
	public GameObject GetStationModulePrefab(CrystalGrouping crystalGrouping, ControlID controlID)
	{
		foreach (PowerupMapperContainer powerupMapperContainer in powerupMappers)
		{
			if (powerupMapperContainer.crystalGrouping.EqualsCrystalGrouping(crystalGrouping))
			{
				foreach (ModuleMapperContainer moduleMapperContainer in powerupMapperContainer.moduleMappers)
				{
					if (moduleMapperContainer.controlID == controlID)
					{
						return moduleMapperContainer.modulePrefab;
					}
				}
			}
		}
		return null;
	}
}
