/*
 * Persists across a level load, resets the time scale, then on the next loaded level runs the
 * caller's handler and destroys itself.
 */
using UnityEngine;
using System;

public class LevelLoaderController : MonoBehaviour
{
	private Action completionHandler;

	private void Awake()
	{
		// Without this the object would be destroyed by the load and never receive
		// OnLevelWasLoaded.
		DontDestroyOnLoad(gameObject);
	}

	public void LoadLevel(string levelName, Action completionHandler)
	{
		this.completionHandler = completionHandler;

		TimeManager.ResetTimeScale();
		Application.LoadLevel(levelName);
	}

	private void OnLevelWasLoaded(int level)
	{
		if (completionHandler != null) {
			completionHandler();
		}

		Destroy(gameObject);
	}
}
