using UnityEngine;
using Steamworks;

/// <summary>
/// Starts Steam once for the whole run, on the first question asked of it, keeps it across scene
/// loads, runs its callbacks every frame and shuts it down when destroyed.
/// </summary>
public class SteamManager : MonoBehaviour
{
	private static SteamManager instance;

	private bool initialized;

	/// <summary>
	/// True once SteamAPI.Init has succeeded; every Steam call in the game is guarded by it.
	/// </summary>
	public static bool Initialized
	{
		get
		{
			if (instance == null)
			{
				new GameObject("SteamManager").AddComponent<SteamManager>();
			}
			return instance.initialized;
		}
	}

	private void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);

		SteamAPI.ExceptionHandler = CallbackDispatcher.ExceptionHandler;
		initialized = SteamAPI.Init();
	}

	private void Update()
	{
		if (initialized)
		{
			SteamAPI.RunCallbacks();
		}
	}

	private void OnDestroy()
	{
		instance = null;
		if (initialized)
		{
			SteamAPI.Shutdown();
		}
	}
}
