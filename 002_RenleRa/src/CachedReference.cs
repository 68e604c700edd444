using UnityEngine;

/// <summary>
/// A component of a GameObject, looked up until it is found and then kept.
/// </summary>
public class CachedReference<T> where T : Component
{
	private GameObject gameObject;
	private T cachedReference;

	public CachedReference(GameObject gameObject)
	{
		this.gameObject = gameObject;
	}

	public T reference
	{
		get
		{
			if (cachedReference == null)
			{
				cachedReference = gameObject.GetComponent<T>();
			}
			return cachedReference;
		}
	}

	public bool hasReference
	{
		get { return reference != null; }
	}
}
