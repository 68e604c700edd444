/*
 * Reads typed values out of a parsed JSON object held as a string-to-object dictionary. Every
 * reader looks up the key; on a hit it converts the value, writes it to the ref argument and
 * returns true, and on a miss it logs the key, returns false and leaves the ref argument
 * untouched, so callers can preload defaults. The object, dictionary and list readers hand nested
 * dictionaries to a caller-supplied transformation, letting one model type's parser call these
 * helpers for its children.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class JSONHelper
{
	public static bool GetInt32(ref Int32 value, string key, Dictionary<string, object> dictionary)
	{
		object intValue;
		if (dictionary.TryGetValue(key, out intValue)) {
			// Convert.ToInt32 rounds doubles to the nearest even integer (2.5 becomes 2) and
			// throws when the value cannot be converted or does not fit in 32 bits.
			value = Convert.ToInt32(intValue);
			return true;
		} else {
			Debugger.Log("NO INT FOUND " + key);
			return false;
		}
	}

	public static bool GetSingle(ref Single value, string key, Dictionary<string, object> dictionary)
	{
		object singleValue;
		if (dictionary.TryGetValue(key, out singleValue)) {
			value = Convert.ToSingle(singleValue);
			return true;
		} else {
			Debugger.Log("NO FLOAT FOUND " + key);
			return false;
		}
	}

	public static bool GetDouble(ref Double value, string key, Dictionary<string, object> dictionary) {
		object doubleValue;
		if (dictionary.TryGetValue(key, out doubleValue)) {
			value = Convert.ToDouble(doubleValue);
			return true;
		} else {
			Debugger.Log("NO DOUBLE FOUND " + key);
			return false;
		}
	}

	/// <summary>
	/// Goes through GetDouble, so a missing key is logged twice, once per method.
	/// </summary>
	public static bool GetFloat(ref float value, string key, Dictionary<string, object> dictionary) {
		double doubleValue = 0f;
		if (GetDouble(ref doubleValue, key, dictionary)) {
			value = (float)doubleValue;
			return true;
		} else {
			Debugger.Log("NO FLOAT FOUND " + key);
			return false;
		}
	}

	public static bool GetBool(ref Boolean value, string key, Dictionary<string, object> dictionary)
	{
		object boolValue;
		if (dictionary.TryGetValue(key, out boolValue)) {
			value = Convert.ToBoolean(boolValue);
			return true;
		} else {
			Debugger.Log("NO BOOL FOUND " + key);
			return false;
		}
	}

	public static bool GetString(ref string value, string key, Dictionary<string, object> dictionary)
	{
		object stringValue;
		if (dictionary.TryGetValue(key, out stringValue)) {
			// A value that is present but not a string still returns true, with value set to null.
			value = stringValue as string;
			return true;
		} else {
			Debugger.Log("NO STRING FOUND " + key);
			return false;
		}
	}

	public static bool GetObject<T>(ref T value, string key, Func<Dictionary<string, object>, T> transformationFunction, Dictionary<string, object> dictionary)
	{
		object objectValue;
		if (dictionary.TryGetValue(key, out objectValue)) {
			// If the stored value is not a dictionary, the transformation receives null and must
			// handle it.
			value = transformationFunction(objectValue as Dictionary<string, object>);
			return true;
		} else {
			Debugger.Log("NO OBJECT FOUND " + key);
			return false;
		}
	}

	public static bool GetObjectDictionary<T>(ref Dictionary<string, T> value, string key, Func<Dictionary<string, object>, T> transformationFunction, Dictionary<string, object> dictionary)
	{
		object dictionaryOfObject;
		if (dictionary.TryGetValue(key, out dictionaryOfObject)) {
			// Each entry's value is passed through the transformation as a dictionary; the key
			// itself is not passed on.
			value = (dictionaryOfObject as Dictionary<string, object>).ProcessedCopy((string subKey, object subValue) => { return transformationFunction(subValue as Dictionary<string, object>); });
			return true;
		} else {
			Debugger.Log("NO OBJECT DICTIONARY FOUND " + key);
			return false;
		}
	}

	public static bool GetPrimitiveList<T>(ref List<T> value, string key, Func<object, T> transformationFunction, Dictionary<string, object> dictionary)
	{
		object listOfObject;
		if (dictionary.TryGetValue(key, out listOfObject)) {
			// If the stored value is not a List<object>, the cast yields null and ProcessedCopy
			// throws when it reads Count; the output keeps the source order.
			value = (listOfObject as List<object>).ProcessedCopy(subValue => transformationFunction(subValue));
			return true;
		} else {
			Debugger.Log("NO LIST FOUND " + key);
			return false;
		}
	}

	public static bool GetObjectList<T>(ref List<T> value, string key, Func<Dictionary<string, object>, T> transformationFuction, Dictionary<string, object> dictionary)
	{
		object listOfDictionary;
		if (dictionary.TryGetValue(key, out listOfDictionary)) {
			value = (listOfDictionary as List<object>).ProcessedCopy(subValue => transformationFuction(subValue as Dictionary<string, object>));
			return true;
		} else {
			Debugger.Log("NO OBJECT LIST FOUND " + key);
			return false;
		}
	}

	/// <summary>
	/// Unlike the ref overloads, this one neither logs nor reports whether the key was found; the
	/// result is whatever dictionary.GetValue returns for the key and default, converted to int.
	/// </summary>
	public static int GetInt32(string key, Dictionary<string, object> dictionary, int defaultValue)
	{
		return Convert.ToInt32(dictionary.GetValue(key, defaultValue));
	}
}
