/*
 * Stores the best results for one level, the highest MacGuffin count and two fastest completion
 * times, and converts them to and from the dictionary form used for JSON.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class containing the level-specific save data for a SaveSlot
/// </summary>
public class LevelSaveData
{
	public int maximumNumberOfMacGuffinsAcquired;
	
	public double minimumCompletionTime = -1; /// This is in fractional seconds (whereas TimeSpan has μS accuracy)
	/// <summary>
	/// Both time fields start at -1 and keep that value until a loaded or recorded value replaces
	/// it. ToDictionary writes -1 out unchanged.
	/// </summary>
	public double minimumCompletionTimeAllMacGuffins = -1;
	
	public LevelSaveData()
	{
	}
	
	public static LevelSaveData CreateFromDictionary(Dictionary<string,object> dictionary)
	{
		LevelSaveData levelSaveData = new LevelSaveData();
		
		JSONHelper.GetInt32(ref levelSaveData.maximumNumberOfMacGuffinsAcquired, "maximumNumberOfMacGuffinsAcquired", dictionary);
		JSONHelper.GetDouble(ref levelSaveData.minimumCompletionTime, "minimumCompletionTime", dictionary);
		JSONHelper.GetDouble(ref levelSaveData.minimumCompletionTimeAllMacGuffins, "minimumCompletionTimeAllMacGuffins", dictionary);
		
		return levelSaveData;
	}
	
	public Dictionary<string,object> ToDictionary()
	{
		Dictionary<string,object> dictionary =
			new Dictionary<string, object>() {
			{ "maximumNumberOfMacGuffinsAcquired", maximumNumberOfMacGuffinsAcquired },
			{ "minimumCompletionTime", minimumCompletionTime },
			{ "minimumCompletionTimeAllMacGuffins", minimumCompletionTimeAllMacGuffins }
		};
		
		return dictionary;
	}
}
