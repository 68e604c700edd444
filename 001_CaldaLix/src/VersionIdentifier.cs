/*
 * Reads the version text from the "version" resource on first access and caches it for every later
 * call.
 */
using UnityEngine;

public static class VersionIdentifier
{
	static string _currentVersion;
	public static string currentVersion
	{
		get
		{
			if(_currentVersion == null)
			{
				TextAsset versionResource = Resources.Load("version", typeof(TextAsset)) 
					as TextAsset;
				if(versionResource != null)
				{
					_currentVersion = versionResource.text;
				}
				else
				{
					// This fallback is cached as well, so a missing resource is not looked up
					// again.
					_currentVersion = "Unknown";
				}
			}
			return _currentVersion;
		}
	}
}
