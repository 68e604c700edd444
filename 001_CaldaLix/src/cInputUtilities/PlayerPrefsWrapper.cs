using UnityEngine;
using System.Collections.Generic;

namespace cInputUtilities
{
	/// <summary>
	/// In-memory store of float, int and string settings keyed by name; the maps are static, so
	/// every caller shares one store.
	/// </summary>
	public class PlayerPrefsWrapper
	{
		private static Dictionary<string, float> _floats;
		private static Dictionary<string, int> _ints;
		private static Dictionary<string, string> _strings;
	
		/// <summary>
		/// Creates the map on first use so reads and writes never see a null map before Initialize
		/// runs.
		/// </summary>
		private static Dictionary<string, float> floats
		{
			get {
				if(_floats == null)
				{
					_floats = new Dictionary<string, float>();
				}
				return _floats;
			}
		}
	
		private static Dictionary<string, int> ints
		{
			get {
				if(_ints == null)
				{
					_ints = new Dictionary<string, int>();
				}
				return _ints;
			}
		}
	
		private static Dictionary<string, string> strings
		{
			get {
				if(_strings == null)
				{
					_strings = new Dictionary<string, string>();
				}
				return _strings;
			}
		}
	
		public PlayerPrefsWrapper()
		{
		
		}
	
		/// <summary>
		/// Replaces a map only when the given one is non-null and non-empty; an empty or null
		/// argument keeps the current values. The passed map is used directly, so later edits by
		/// the caller show up here.
		/// </summary>
		public static void Initialize(Dictionary<string, float> floats, Dictionary<string, int> ints, Dictionary<string, string> strings)
		{
			if(floats != null && floats.Count > 0)
			{
				_floats = floats;
			}
			if(ints != null && ints.Count > 0)
			{
				_ints = ints;
			}
			if(strings != null && strings.Count > 0)
			{
				_strings = strings;
			}
		}
	
		/// <summary>
	    /// Gets value of a float object in the dictionary by the key provided,
		/// acts very similar to PlayerPrefs.GetFloat.
	    /// Returns 0 if the key is not in the dictionary.
	    /// </summary>
		public static float GetFloat(string key)
		{
			return GetFloat(key, 0);
		}

		/// <summary>
	    /// Gets value of a float object in the dictionary by the key provided,
		/// acts very similar to PlayerPrefs.GetFloat.
	    /// Returns defaultValue if the key is not in the dictionary.
	    /// </summary>
		public static float GetFloat(string key, float defaultValue)
		{
			float value;
			// Looks only in the float map, so a key stored as int or string returns the default.
			if(floats.TryGetValue(key, out value))
			{
				return value;
			}
	
			return defaultValue;
		}

		/// <summary>
	    /// Sets value of a float object in the dictionary by the key provided,
		/// acts very similar to PlayerPrefs.SetFloat.
	    /// </summary>
		public static void SetFloat(string key, float value)
		{
			// Overwrites any earlier value; the same key may also exist in the other two maps.
			floats[key] = value;
		}

		/// <summary>
	    /// Gets value of an integer object in the dictionary by the key provided,
		/// acts very similar to PlayerPrefs.GetInt.
	    /// Returns 0 if the key is not in the dictionary.
	    /// </summary>
		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		/// <summary>
	    /// Gets value of an integer object in the dictionary by the key provided,
		/// acts very similar to PlayerPrefs.GetInt.
	    /// </summary>
		public static int GetInt(string key, int defaultValue)
		{
			int value;
			if(ints.TryGetValue(key, out value))
			{
				return value;
			}
	
			return defaultValue;
		}

		/// <summary>
	    /// Sets value of an integer object in the dictionary by the key provided,
		/// acts very similar to PlayerPrefs.SetInt.
	    /// </summary>
		public static void SetInt(string key, int value)
		{
			ints[key] = value;
		}

		/// <summary>
	    /// Gets value of a string object in the dictionary by the key provided,
		/// acts very similar to PlayerPrefs.GetString.
	    /// Returns default value of emmpty string if the key is not in the dictionary.
	    /// </summary>
		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		/// <summary>
	    /// Gets value of a string object in the dictionary by the key provided,
		/// acts very similar to PlayerPrefs.GetString.
	    /// </summary>
		public static string GetString(string key, string defaultValue)
		{
			string value;
			if(strings.TryGetValue(key, out value))
			{
				return value;
			}
	
			return defaultValue;
		}

		/// <summary>
	    /// Sets value of a string object in the dictionary by the key provided,
		/// acts very similar to PlayerPrefs.SetString.
	    /// </summary>
		public static void SetString(string key, string value)
		{
			strings[key] = value;
		}
	
		/// <summary>
	    /// Returns true if a value of any type exists for the key provided,
		/// acts very similar to PlayerPrefs.HasKey.
	    /// </summary>
		public static bool HasKey(string key)
		{
			// True if the key exists under any of the three types.
			return floats.ContainsKey(key) || ints.ContainsKey(key) || strings.ContainsKey(key);
		}
	
		/// <summary>
	    /// Removes any values for the key provided,
		/// acts very similar to PlayerPrefs.DeleteKey.
	    /// </summary>
		public static void DeleteKey(string key)
		{
			// Removes the key from all three maps; a missing key is ignored.
			floats.Remove(key);
			ints.Remove(key);
			strings.Remove(key);
		}

		/// <summary>
	    /// Counterpart of PlayerPrefs.Save; values are kept in memory only.
	    /// </summary>
		public static void Save()
		{
		}

		/// <summary>
	    /// Returns list of all float values.
	    /// </summary>
		public static Dictionary<string, float> FloatValues()
		{
			// Returns the backing field, not the lazy property, so this is null until something
			// has been set, read or initialized.
			return _floats;
		}

		/// <summary>
	    /// Returns list of all int values.
	    /// </summary>
		public static Dictionary<string, int> IntValues()
		{
			return _ints;
		}

		/// <summary>
	    /// Returns list of all string values.
	    /// </summary>
		public static Dictionary<string, string> StringValues()
		{
			return _strings;
		}
	}
}
