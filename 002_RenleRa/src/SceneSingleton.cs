using UnityEngine;

/// <summary>
/// Base of a component placed once in a scene. SharedSceneInstance finds it in the loaded scene
/// and is null when the scene has none.
/// </summary>
public class SceneSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T sharedSceneInstance;

	public static T SharedSceneInstance
	{
		get
		{
			// A destroyed instance compares equal to null, so a new scene's instance is looked up.
			if (sharedSceneInstance == null)
			{
				sharedSceneInstance = FindObjectOfType(typeof(T)) as T;
			}
			return sharedSceneInstance;
		}
	}
}
