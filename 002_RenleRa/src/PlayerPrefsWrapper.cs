/*
 * Mirrors the PlayerPrefs API over static in-memory dictionaries, one per value type. Each
 * dictionary is created on first access, so the class needs no setup. Float members are static,
 * while int and string members are instance methods over the same static storage, so every
 * instance sees the same data.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerPrefsWrapper
{
	static Dictionary<string, float> _floatDictionary;
	static Dictionary<string, int> _intDictionary;
	static Dictionary<string, string> _stringDictionary;

	static Dictionary<string, float> floatDictionary
	{
		get {
			if (_floatDictionary == null) {
				_floatDictionary = new Dictionary<string, float>();
			}
			return _floatDictionary;
		}
	}

	static Dictionary<string, int> intDictionary {
		get {
			if (_intDictionary == null) {
				_intDictionary = new Dictionary<string, int>();
			}
			return _intDictionary;
		}
	}

	static Dictionary<string, string> stringDictionary {
		get {
			if (_stringDictionary == null) {
				_stringDictionary = new Dictionary<string, string>();
			}
			return _stringDictionary;
		}
	}

	public static float GetFloat(string key)
	{
		// A missing key yields 0 here, 0 from GetInt and an empty string from GetString.
		return GetFloat(key, 0f);
	}

	public static float GetFloat(string key, float defaultValue)
	{
		float floatValue;
		if (floatDictionary.TryGetValue(key, out floatValue)) {
			return floatValue;
		} else {
			return defaultValue;
		}
	}

	public static void SetFloat(string key, float value)
	{
		// Overwrites any earlier float under this key; the int and string dictionaries keep their
		// own entries for the same key.
		floatDictionary[key] = value;
	}

	public int GetInt(string key)
	{
		return GetInt(key, 0);
	}

	public int GetInt(string key, int defaultValue)
	{
		int intValue;
		if (intDictionary.TryGetValue(key, out intValue)) {
			return intValue;
		} else {
			return defaultValue;
		}
	}

	public void SetInt(string key, int value)
	{
		intDictionary[key] = value;
	}

	public string GetString(string key)
	{
		return GetString(key, string.Empty);
	}

	public string GetString(string key, string defaultValue)
	{
		string stringValue;
		if (stringDictionary.TryGetValue(key, out stringValue)) {
			return stringValue;
		} else {
			return defaultValue;
		}
	}

	public void SetString(string key, string value)
	{
		stringDictionary[key] = value;
	}

	public static bool HasKey(string key)
	{
		// True if the key exists under any of the three types.
		return floatDictionary.ContainsKey(key) || intDictionary.ContainsKey(key) || stringDictionary.ContainsKey(key);
	}

	public static void Save()
	{
	}
}
