using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Looks up display text by key in the current language. The table is the tab-separated
/// resource "Localization": a header row "key" plus one language code per column, then one row
/// per key. A key missing in the current language falls back to English, then to the key itself.
/// </summary>
public class Localizer
{
	/// <summary>
	/// Raised each time SetCurrentLanguage picks a language, so texts can relabel themselves.
	/// </summary>
	public class LanguageChangedEvent : GameEvent
	{
	}

	private static readonly string TableResourceName = "Localization";

	private static Localizer _instance = null;
	public static Localizer SharedInstance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new Localizer();
			}
			return _instance;
		}
	}

	/// <summary>
	/// In the order the language screen steps through them.
	/// </summary>
	public Language[] supportedLanguages { get; private set; }
	public Language currentLanguage { get; private set; }

	// Language code to (key to text).
	private Dictionary<string, Dictionary<string, string>> strings = new Dictionary<string, Dictionary<string, string>>();

	private Localizer()
	{
		supportedLanguages = new Language[] { Language.en_us, Language.ru_ru, Language.it_it };
		currentLanguage = Language.en_us;
		loadTable();
	}

	/// <summary>
	/// An unknown code leaves the language unchanged and raises nothing.
	/// </summary>
	public void SetCurrentLanguage(string code)
	{
		foreach (Language language in supportedLanguages)
		{
			if (language.code == code)
			{
				currentLanguage = language;
				EventManager.SharedInstance.Raise(new LanguageChangedEvent());
				return;
			}
		}
	}

	public string GetStringValue(string key)
	{
		string value;
		if (tryGetString(currentLanguage, key, out value) || tryGetString(Language.en_us, key, out value))
		{
			return value;
		}
		return key;
	}

	public string[] GetStringValue(string[] keys)
	{
		string[] values = new string[keys.Length];
		for (int i = 0; i < keys.Length; i++)
		{
			values[i] = GetStringValue(keys[i]);
		}
		return values;
	}

	public bool CurrentLanguageHasNonStandardSpacing()
	{
		return currentLanguage.hasNonStandardSpacing;
	}

	public bool CurrentLanguageShouldAlwaysLeftAlign()
	{
		return currentLanguage.shouldAlwaysLeftAlign;
	}

	private bool tryGetString(Language language, string key, out string value)
	{
		Dictionary<string, string> table;
		value = null;
		return strings.TryGetValue(language.code, out table) && table.TryGetValue(key, out value) && value.Length > 0;
	}

	private void loadTable()
	{
		TextAsset tableAsset = Resources.Load(TableResourceName, typeof(TextAsset)) as TextAsset;
		string[] lines = tableAsset.text.Replace("\r", "").Split('\n');
		string[] codes = lines[0].Split('\t');
		for (int column = 1; column < codes.Length; column++)
		{
			strings[codes[column]] = new Dictionary<string, string>();
		}
		for (int row = 1; row < lines.Length; row++)
		{
			string[] cells = lines[row].Split('\t');
			for (int column = 1; column < cells.Length; column++)
			{
				strings[codes[column]][cells[0]] = cells[column];
			}
		}
	}
}
