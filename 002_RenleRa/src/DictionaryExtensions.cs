using System;
using System.Collections.Generic;

public static class DictionaryExtensions
{
	/// <summary>
	/// A new dictionary with the same keys, each value made by processingFunction(key, value).
	/// </summary>
	public static Dictionary<TKey, U> ProcessedCopy<TKey, TValue, U>(this Dictionary<TKey, TValue> original, Func<TKey, TValue, U> processingFunction)
	{
		Dictionary<TKey, U> processedCopy = new Dictionary<TKey, U>(original.Count);
		foreach (KeyValuePair<TKey, TValue> pair in original)
		{
			processedCopy.Add(pair.Key, processingFunction(pair.Key, pair.Value));
		}
		return processedCopy;
	}

	/// <summary>
	/// The value under key, or defaultValue when the key is absent.
	/// </summary>
	public static TValue GetValue<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
	{
		TValue value;
		return dictionary.TryGetValue(key, out value) ? value : defaultValue;
	}
}
