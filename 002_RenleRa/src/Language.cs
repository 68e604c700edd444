using UnityEngine;

/// <summary>
/// A language the game can be shown in. The code names its column in the Localizer's string
/// table and is what settings.dat stores.
/// </summary>
public class Language
{
	public static readonly Language en_us = new Language("en_us", "English", SystemLanguage.English);
	public static readonly Language ru_ru = new Language("ru_ru", "Русский", SystemLanguage.Russian);
	public static readonly Language it_it = new Language("it_it", "Italiano", SystemLanguage.Italian);

	public readonly string code;
	/// <summary>
	/// The language's own name for itself, shown on the language button.
	/// </summary>
	public readonly string name;
	public readonly SystemLanguage systemLanguage;
	/// <summary>
	/// Set for scripts without spaces between words, which wrap per character.
	/// </summary>
	public readonly bool hasNonStandardSpacing;
	public readonly bool shouldAlwaysLeftAlign;

	public Language(string code, string name, SystemLanguage systemLanguage)
	{
		this.code = code;
		this.name = name;
		this.systemLanguage = systemLanguage;
	}
}
