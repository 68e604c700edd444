using UnityEngine;

public static class GameObjectUtilities
{
	/// <summary>
	/// False for a missing or destroyed object and for one inactive in the hierarchy.
	/// </summary>
	public static bool NotNullAndActive(this GameObject gameObject)
	{
		return gameObject != null && gameObject.activeInHierarchy;
	}

	/// <summary>
	/// True when the object has any of the tags.
	/// </summary>
	public static bool CompareTags(this GameObject gameObject, params string[] tags)
	{
		foreach (string tag in tags)
		{
			if (gameObject.CompareTag(tag))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns whether the object has a component of type T, handing it out.
	/// </summary>
	public static bool GetComponent<T>(this GameObject gameObject, out T component) where T : Component
	{
		component = gameObject.GetComponent<T>();
		return component != null;
	}

	/// <summary>
	/// The object's first component implementing interface T, or null.
	/// </summary>
	public static T GetInterface<T>(this GameObject gameObject) where T : class
	{
		return gameObject.GetComponent<T>();
	}

	public static T[] GetInterfaces<T>(this GameObject gameObject) where T : class
	{
		return gameObject.GetComponents<T>();
	}
}
