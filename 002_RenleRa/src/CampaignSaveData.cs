using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class containing the campaign-specific save data for a SaveSlot
/// </summary>
public class CampaignSaveData
{
	public Dictionary<string,WorldSaveData> worldDataMap; /// A map between the world prefix and the WorldSaveData
	
	public CampaignSaveData()
	{
		worldDataMap = new Dictionary<string, WorldSaveData>();
	}
	
	/// <summary>
	/// Each world entry is built by WorldSaveData.CreateFromDictionary. A missing key leaves the
	/// map empty.
	/// </summary>
	public static CampaignSaveData CreateFromDictionary(Dictionary<string,object> dictionary)
	{
		CampaignSaveData campaignSaveData = new CampaignSaveData();
		
		JSONHelper.GetObjectDictionary<WorldSaveData>(ref campaignSaveData.worldDataMap, "worldDataMap", WorldSaveData.CreateFromDictionary, dictionary);
		
		return campaignSaveData;
	}
	
	public Dictionary<string,object> ToDictionary()
	{
		Dictionary<string,object> dictionary =
			new Dictionary<string, object>() {
			{ "worldDataMap", worldDataMap.ProcessedCopy((string key, WorldSaveData originalValue) => { return originalValue.ToDictionary(); }) }
		};
		
		return dictionary;
	}
	
	/// <summary>
	/// If insertCreatedEntry is false, an unknown prefix returns a new blank WorldSaveData that is
	/// not stored, so reads never grow the map.
	/// </summary>
	public WorldSaveData GetWorldData(string worldPrefix, bool insertCreatedEntry = false)
	{
		WorldSaveData worldSaveData;
		
		if (!worldDataMap.TryGetValue(worldPrefix, out worldSaveData))
		{
			/// Create a new level save data object for this world for the save file and add to our map
			worldSaveData = new WorldSaveData(worldPrefix);
			
			if (insertCreatedEntry)
				worldDataMap.Add(worldPrefix, worldSaveData);
		}
		
		return worldSaveData;
	}
}
