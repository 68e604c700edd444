/*
 * Holds the progress that belongs to a whole save slot rather than to one world or level: the
 * intro and tutorial flags, the running MacGuffin total, the chosen upgrades and optional resume
 * data. CreateFromDictionary starts from a default instance and has JSONHelper fill each field
 * from its key. ToDictionary writes the same keys back, so both methods must change together when
 * a field is added.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class containing the global save data for a SaveSlot
/// </summary>
public class GlobalSaveData
{
	public bool introCutsceneComplete;
	public bool tutorialComplete;
	
	public int totalNumberOfMacGuffinsAcquired; /// Sum total of all MacGuffins acquired, used for unlocking worlds
	
	public UpgradeSaveData selectedUpgrades;
	
	public ResumeSaveData resumeData;
	
	/// <summary>
	/// Only selectedUpgrades gets an instance here. resumeData stays null until a resume point is
	/// set or loaded, which is why ToDictionary checks it for null before serializing.
	/// </summary>
	public GlobalSaveData()
	{
		selectedUpgrades = new UpgradeSaveData();
	}
	
	public static GlobalSaveData CreateFromDictionary(Dictionary<string,object> dictionary)
	{
		GlobalSaveData globalSaveData = new GlobalSaveData();
		
		JSONHelper.GetBool(ref globalSaveData.introCutsceneComplete, "introCutsceneComplete", dictionary);
		JSONHelper.GetBool(ref globalSaveData.tutorialComplete, "tutorialComplete", dictionary);
		
		JSONHelper.GetInt32(ref globalSaveData.totalNumberOfMacGuffinsAcquired, "totalNumberOfMacGuffinsAcquired", dictionary);
		
		JSONHelper.GetObject<UpgradeSaveData>(ref globalSaveData.selectedUpgrades, "selectedUpgrades", UpgradeSaveData.CreateFromDictionary, dictionary);
		
		JSONHelper.GetObject<ResumeSaveData>(ref globalSaveData.resumeData, "resumeData", ResumeSaveData.CreateFromDictionary, dictionary);
		
		return globalSaveData;
	}
	
	public Dictionary<string,object> ToDictionary()
	{
		Dictionary<string,object> dictionary =
			new Dictionary<string, object>() {
			{ "introCutsceneComplete", introCutsceneComplete },
			{ "tutorialComplete", tutorialComplete },
			
			{ "totalNumberOfMacGuffinsAcquired", totalNumberOfMacGuffinsAcquired },
			
			{ "selectedUpgrades", selectedUpgrades.ToDictionary() },
			{ "resumeData", ((resumeData != null) ? resumeData.ToDictionary() : null) }
		};

		return dictionary;
	}
}
