/*
 * Top-level save record: a format version plus three optional save slots, each serialized under
 * its own key, with null standing for an empty slot. Callers address slots by index 0 to 2, which
 * GetSaveSlot, CreateSaveSlot and DeleteSaveSlot map to saveSlot1 through saveSlot3. Each of these
 * methods rejects any other index with an ArgumentException.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class containing the user save data members that are created  by our UserSaveManager
/// </summary>
public class UserSaveData
{
	public int version = 1;
	
	public SaveSlot	saveSlot1;
	public SaveSlot	saveSlot2;
	public SaveSlot	saveSlot3;

	public UserSaveData()
	{
	}

	/// Create from JSON
	public static UserSaveData CreateFromDictionary(Dictionary<string,object> dictionary)
	{
		UserSaveData userData = new UserSaveData();

		/// Simple types
		JSONHelper.GetInt32(ref userData.version, "version", dictionary);
		
		/// Complex types
		JSONHelper.GetObject<SaveSlot>(ref userData.saveSlot1, "saveSlot1", SaveSlot.CreateFromDictionary, dictionary);
		// SaveSlot.CreateFromDictionary turns a null dictionary into a null slot, matching the
		// null that ToDictionary writes for an empty slot.
		JSONHelper.GetObject<SaveSlot>(ref userData.saveSlot2, "saveSlot2", SaveSlot.CreateFromDictionary, dictionary);
		JSONHelper.GetObject<SaveSlot>(ref userData.saveSlot3, "saveSlot3", SaveSlot.CreateFromDictionary, dictionary);
		
		return userData;
	}

	/// Serialize to JSON
	public Dictionary<string,object> ToDictionary()
	{
		Dictionary<string,object> dictionary =
			new Dictionary<string, object>() {
			// Simple types
			{ "version", version },
			
			// Complex types
			{ "saveSlot1", ((saveSlot1 != null) ? saveSlot1.ToDictionary() : null) },
			{ "saveSlot2", ((saveSlot2 != null) ? saveSlot2.ToDictionary() : null) },
			{ "saveSlot3", ((saveSlot3 != null) ? saveSlot3.ToDictionary() : null) },
		};
		
		return dictionary;
	}
	
	/// <summary>
	/// May return null, because a slot exists only after CreateSaveSlot or a load has filled it.
	/// </summary>
	public SaveSlot GetSaveSlot(int index)
	{
		if (index < 0 || index > 2)
			throw new System.ArgumentException("Save slot index must be between 0 and 2");
		
		if (index == 0)
			return saveSlot1;
		else if (index == 1)
			return saveSlot2;
		else if (index == 2)
			return saveSlot3;
		
		return null;
	}
	
	/// <summary>
	/// Throws if the slot already holds data, so an existing slot must be deleted first. On success
	/// it returns the new empty slot.
	/// </summary>
	public SaveSlot CreateSaveSlot(int index)
	{
		if (index < 0 || index > 2)
			throw new System.ArgumentException("Save slot index must be between 0 and 2");
		
		if (index == 0)
			doCreateSaveSlot( ref saveSlot1 );
		else if (index == 1)
			doCreateSaveSlot( ref saveSlot2 );
		else if (index == 2)
			doCreateSaveSlot( ref saveSlot3 );
		
		return GetSaveSlot(index);
	}
	
	public void DeleteSaveSlot(int index)
	{
		if (index < 0 || index > 2)
			throw new System.ArgumentException("Save slot index must be between 0 and 2");
		
		if (index == 0)
			saveSlot1 = null;
		else if (index == 1)
			saveSlot2 = null;
		else if (index == 2)
			saveSlot3 = null;
	}
	
	/// <summary>
	/// Takes the field by ref so the new SaveSlot is stored directly into whichever slot field the
	/// caller named.
	/// </summary>
	private void doCreateSaveSlot( ref SaveSlot saveSlot )
	{
		if (saveSlot != null)
			throw new System.ArgumentException("This save slot already exists");
		
		saveSlot = new SaveSlot();
	}
}
