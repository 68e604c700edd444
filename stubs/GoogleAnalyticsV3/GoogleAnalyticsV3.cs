// Stands in for the Google Analytics plugin for Unity (GoogleAnalyticsV3): nothing is sent anywhere;
// each hit the game logs is kept, in order, in the instance's sentHits list.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	private static GoogleAnalyticsV3 instance;

	public readonly List<EventHitBuilder> sentHits = new List<EventHitBuilder>();

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	/// <summary>
	/// The tracker object of the scene, or a new one kept across scene loads when there is none.
	/// </summary>
	public static GoogleAnalyticsV3 getInstance()
	{
		if (instance == null)
		{
			GameObject tracker = new GameObject("GoogleAnalytics");
			DontDestroyOnLoad(tracker);
			instance = tracker.AddComponent<GoogleAnalyticsV3>();
		}
		return instance;
	}

	public void LogEvent(EventHitBuilder builder)
	{
		sentHits.Add(builder);
	}
}
