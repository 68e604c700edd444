using UnityEngine;

/// <summary>
/// Base of a component that exists once for the whole game. SharedInstance returns the one in the
/// loaded scenes, or makes it on a new GameObject on first use; subclasses keep it across loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T sharedInstance;

	public static T SharedInstance
	{
		get
		{
			if (sharedInstance == null)
			{
				sharedInstance = FindObjectOfType(typeof(T)) as T;
				if (sharedInstance == null)
				{
					sharedInstance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return sharedInstance;
		}
	}

	public virtual void OnDestroy()
	{
		// Only the instance in use clears the reference, so the next access finds or makes another.
		if (sharedInstance == this)
		{
			sharedInstance = null;
		}
	}
}
