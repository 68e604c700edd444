/*
 * Keeps the player's display, audio, language and custom input settings, converts them to and from
 * JSON dictionaries, and pushes them into the engine. The constructor supplies defaults that
 * CreateFromDictionary then overwrites key by key. The static Apply methods hand a settings object
 * to Unity's Screen and QualitySettings, the audio manager and the localizer, and the Equals
 * methods compare settings group by group.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Class containing the settings-specific save data for a SaveSlot
/// </summary>
public class SettingsSaveData
{
	/// <summary>
	/// Values are cast straight to QualitySettings.vSyncCount, where 0 turns vsync off, 1 waits for
	/// every vertical blank and 2 for every second one, so the numbers must not be reordered.
	/// </summary>
	public enum VSyncSetting
	{
		DontSync = 0,
		EveryVBlank,
		EverySecondVBlank
	}
	
	/// <summary>
	/// Cast straight to QualitySettings.masterTextureLimit, which drops that many mipmap levels:
	/// High (0) keeps full size, Med (1) halves and Low (2) quarters texture resolution.
	/// </summary>
	public enum TextureQuality
	{
		High = 0,
		Med,
		Low
	}
	
	/// <summary>
	/// Enabled is 2 because the value is used as QualitySettings.antiAliasing's sample count.
	/// </summary>
	public enum AntiAliasing
	{
		Disabled = 0,
		Enabled = 2
	}

	private static readonly float DefaultVolume = 10f; /// 10f = MAX, 0f = MUTE
	
	public int version = 1;
	
	public bool fullscreen;
	public int width;
	public int height;
	public VSyncSetting vSyncSetting;
	public TextureQuality textureQuality;
	public AntiAliasing antiAliasing;
	
	public float musicVolume;
	public float sfxVolume;
	
	public string language;
	
	/// Custom input serializations
	public Dictionary<string,float> cInputFloats;
	public Dictionary<string,int> cInputInts;
	public Dictionary<string,string> cInputStrings;
	
	public SettingsSaveData()
	{
		fullscreen = true;
		// The default resolution is read from the current display each time an instance is built,
		// including at the start of CreateFromDictionary, before any stored width and height
		// replace it.
		width = Screen.currentResolution.width;
		height = Screen.currentResolution.height;
		vSyncSetting = VSyncSetting.EveryVBlank;
		textureQuality = TextureQuality.High;
		antiAliasing = AntiAliasing.Disabled;
		
		musicVolume = DefaultVolume;
		sfxVolume = DefaultVolume;
	}
	
	public static SettingsSaveData CreateFromDictionary(Dictionary<string,object> dictionary)
	{
		SettingsSaveData settingsSaveData = new SettingsSaveData();
		
		/// Simple types
		JSONHelper.GetInt32(ref settingsSaveData.version, "version", dictionary);
		
		JSONHelper.GetBool(ref settingsSaveData.fullscreen, "fullscreen", dictionary);
		JSONHelper.GetInt32(ref settingsSaveData.width, "width", dictionary);
		JSONHelper.GetInt32(ref settingsSaveData.height, "height", dictionary);
		// Enums are stored as ints, and each read passes the constructor's value as the fallback
		// argument.
		settingsSaveData.vSyncSetting = (VSyncSetting)JSONHelper.GetInt32("vSyncSetting", dictionary, (int)settingsSaveData.vSyncSetting);
		settingsSaveData.textureQuality = (TextureQuality)JSONHelper.GetInt32("textureQuality", dictionary, (int)settingsSaveData.textureQuality);
		settingsSaveData.antiAliasing = (AntiAliasing)JSONHelper.GetInt32("antiAliasing", dictionary, (int)settingsSaveData.antiAliasing);
		
		JSONHelper.GetSingle(ref settingsSaveData.musicVolume, "musicVolume", dictionary);
		JSONHelper.GetSingle(ref settingsSaveData.sfxVolume, "sfxVolume", dictionary);
		
		JSONHelper.GetString(ref settingsSaveData.language, "language", dictionary);

		/// Complex types
		JSONHelper.GetObject<Dictionary<string,float>>(ref settingsSaveData.cInputFloats, "cInputFloats", (Dictionary<string,object> subDictionary) => 
				{
					if (subDictionary == null)
						return null;
					
					return subDictionary.ProcessedCopy((string key, object originalValue) =>
					{
						return System.Convert.ToSingle(originalValue);
					});
				}, dictionary);
		
		JSONHelper.GetObject<Dictionary<string,int>>(ref settingsSaveData.cInputInts, "cInputInts", (Dictionary<string,object> subDictionary) => 
		{
			if (subDictionary == null)
				return null;
			
			return subDictionary.ProcessedCopy((string key, object originalValue) =>
			{
				return System.Convert.ToInt32(originalValue);
			});
		}, dictionary);
		
		JSONHelper.GetObject<Dictionary<string,string>>(ref settingsSaveData.cInputStrings, "cInputStrings", (Dictionary<string,object> subDictionary) => 
		{
			if (subDictionary == null)
				return null;
			
			return subDictionary.ProcessedCopy((string key, object originalValue) =>
			{
				return (string)originalValue;
			});
		}, dictionary);
		
		return settingsSaveData;
	}
	
	public Dictionary<string,object> ToDictionary()
	{
		// The input maps go in as the same dictionary instances this object holds, not as copies.
		Dictionary<string,object> dictionary =
			new Dictionary<string, object>() {
			// Simple types
			{ "version", version },
			
			{ "fullscreen", fullscreen },
			{ "width", width },
			{ "height", height },
			{ "vSyncSetting", (int)vSyncSetting },
			{ "textureQuality", (int)textureQuality },
			{ "antiAliasing", (int)antiAliasing },
			{ "musicVolume", musicVolume },
			{ "sfxVolume", sfxVolume },
			{ "language", language },
			
			// Complex types
			{ "cInputFloats", cInputFloats },
			{ "cInputInts", cInputInts },
			{ "cInputStrings", cInputStrings } };
		
		return dictionary;
	}
	
	public static void ApplyVisualSettings(SettingsSaveData settings)
	{
		// Display settings are applied only in Windows, macOS and Linux players and in the Windows
		// and macOS editors. On any other platform this method does nothing.
		if (Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.WindowsPlayer ||
			Application.platform == RuntimePlatform.OSXEditor ||
			Application.platform == RuntimePlatform.OSXPlayer ||
			Application.platform == RuntimePlatform.LinuxPlayer)
		{
			Screen.SetResolution(
				settings.width,
				settings.height,
				settings.fullscreen);
			
			QualitySettings.antiAliasing = (int)settings.antiAliasing;
			QualitySettings.vSyncCount = (int)settings.vSyncSetting;
			QualitySettings.masterTextureLimit = (int)settings.textureQuality;
		}
	}
	
	public static void ApplyAudioSettings(SettingsSaveData settings)
	{
		AudioManager.SharedInstance.SetMusicLevel(settings.musicVolume);
		AudioManager.SharedInstance.SetSFXLevel(settings.sfxVolume);
	}
	
	public static void ApplyOtherSettings(SettingsSaveData settings)
	{
		// A null language leaves the localizer's current language as it is.
		if (settings.language != null)
			Localizer.SharedInstance.SetCurrentLanguage(settings.language);
	}
	
	public SettingsSaveData CreateCopy()
	{
		// Object initializers run after the constructor, so every listed field overrides its
		// default. The input maps get new dictionaries, so changing the copy's maps leaves this
		// object's maps untouched.
		return new SettingsSaveData()
		{
			fullscreen = this.fullscreen,
			width = this.width,
			height = this.height,
			vSyncSetting = this.vSyncSetting,
			textureQuality = this.textureQuality,
			antiAliasing = this.antiAliasing,
			musicVolume = this.musicVolume,
			sfxVolume = this.sfxVolume,
			language = this.language,
			cInputFloats = ((cInputFloats != null) ? new Dictionary<string, float>(cInputFloats) : null),
			cInputInts = ((cInputInts != null) ? new Dictionary<string, int>(cInputInts) : null),
			cInputStrings = ((cInputStrings != null) ? new Dictionary<string, string>(cInputStrings) : null)
		};
	}
	
	public bool EqualsAudio(SettingsSaveData otherSettings)
	{
		// Volumes are compared with exact float equality.
		return	(musicVolume == otherSettings.musicVolume) &&
			(sfxVolume == otherSettings.sfxVolume);
	}
	
	public bool EqualsAudioVisual(SettingsSaveData otherSettings)
	{
		return	(fullscreen == otherSettings.fullscreen) &&
				(width == otherSettings.width) &&
				(height == otherSettings.height) &&
				(vSyncSetting == otherSettings.vSyncSetting) &&
				(textureQuality == otherSettings.textureQuality) &&
				(antiAliasing == otherSettings.antiAliasing) &&
			
				(musicVolume == otherSettings.musicVolume) &&
				(sfxVolume == otherSettings.sfxVolume);
	}

	public bool EqualsOther(SettingsSaveData otherSettings)
	{
		// Returns true for any argument.
		return true;
	}
}
