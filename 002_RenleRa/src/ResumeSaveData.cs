using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class containing the resume data needed to restore a campaign when paused
/// </summary>
public class ResumeSaveData
{
	/// <summary>
	/// This prefix must match a world known to the world manager, or resuming fails validation.
	/// </summary>
	public string worldPrefix;
	public string shipID;
	
	public GameDifficulty difficulty;
	
	/// <summary>
	/// Level numbers start at 1 and must not exceed the world's level count.
	/// GenerateRequiredResumeData checks both bounds.
	/// </summary>
	public int startLevelNumber;
	public int currentLevelNumber;
	
	/// Campaign level load properties associated with the current level number
	public CampaignLevelLoadProperties campaignLevelLoadProperties;

	/// Used when creating from JSON
	private ResumeSaveData()
	{

	}

	/// Actual construction of ResumeSaveData
	public ResumeSaveData(string worldPrefix, string shipID, GameDifficulty difficulty, int startLevelNumber, int currentLevelNumber, CampaignLevelLoadProperties levelLoadProperties)
	{
		this.worldPrefix = worldPrefix;
		this.shipID = shipID;
		this.difficulty = difficulty;
		this.startLevelNumber = startLevelNumber;
		this.currentLevelNumber = currentLevelNumber;
		this.campaignLevelLoadProperties = levelLoadProperties;
	}

	/// Create from JSON
	public static ResumeSaveData CreateFromDictionary(Dictionary<string,object> dictionary)
	{
		/// If there's no dictionary from the JSON deserialize, return null
		if (dictionary == null)
			return null;

		/// Otherwise...
		ResumeSaveData resumeSaveData = new ResumeSaveData();
		
		/// Simple types
		JSONHelper.GetString(ref resumeSaveData.worldPrefix, "worldPrefix", dictionary);
		JSONHelper.GetString(ref resumeSaveData.shipID, "shipID", dictionary);
		
		// Difficulty is stored as an int. When the key is missing it falls back to the enum value
		// 0.
		resumeSaveData.difficulty = (GameDifficulty)JSONHelper.GetInt32("difficulty", dictionary, 0);
		
		JSONHelper.GetInt32(ref resumeSaveData.startLevelNumber, "startLevelNumber", dictionary);
		JSONHelper.GetInt32(ref resumeSaveData.currentLevelNumber, "currentLevelNumber", dictionary);
		
		/// Complex types
		JSONHelper.GetObject<CampaignLevelLoadProperties>(ref resumeSaveData.campaignLevelLoadProperties, "campaignLevelLoadProperties", CampaignLevelLoadProperties.CreateFromDictionary, dictionary);
		
		return resumeSaveData;
	}
	
	public Dictionary<string,object> ToDictionary()
	{
		Dictionary<string,object> dictionary =
			new Dictionary<string, object>() {
			// Simple types
			{ "worldPrefix", worldPrefix },
			{ "shipID", shipID },
			
			{ "difficulty", (int)difficulty },
			
			{ "startLevelNumber", startLevelNumber },
			{ "currentLevelNumber", currentLevelNumber },
			
			// Complex types
			{ "campaignLevelLoadProperties", campaignLevelLoadProperties.ToDictionary() }
		};
		
		return dictionary;
	}
}
