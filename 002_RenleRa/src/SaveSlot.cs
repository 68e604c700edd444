using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class containing the data members for a single save slot
/// </summary>
public class SaveSlot
{
	public GlobalSaveData globalData;
	
	public CampaignSaveData campaignData;
	
	public SaveSlot()
	{
		globalData = new GlobalSaveData();
		campaignData = new CampaignSaveData();
	}

	/// Create from JSON
	public static SaveSlot CreateFromDictionary(Dictionary<string,object> dictionary)
	{
		/// If there's no dictionary from the JSON deserialize, return null
		if (dictionary == null)
			return null;

		/// Otherwise...
		SaveSlot saveSlot = new SaveSlot();

		/// Complex types
		JSONHelper.GetObject<GlobalSaveData>(ref saveSlot.globalData, "globalData", GlobalSaveData.CreateFromDictionary, dictionary);
		JSONHelper.GetObject<CampaignSaveData>(ref saveSlot.campaignData, "campaignData", CampaignSaveData.CreateFromDictionary, dictionary);
		
		return saveSlot;
	}

	/// Serialize to JSON
	public Dictionary<string,object> ToDictionary()
	{
		// Both parts must be non-null here. The constructor always sets them, but loading could
		// overwrite them with null if the JSON holds null.
		Dictionary<string,object> dictionary =
			new Dictionary<string, object>() {			
			{ "globalData", globalData.ToDictionary() },
			{ "campaignData", campaignData.ToDictionary() }
		};
		
		return dictionary;
	}
}
