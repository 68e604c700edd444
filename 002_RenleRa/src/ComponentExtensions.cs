using UnityEngine;

public static class ComponentExtensions
{
	/// <summary>
	/// True when the component's object has any of the tags.
	/// </summary>
	public static bool CompareTags(this Component component, params string[] tags)
	{
		return component.gameObject.CompareTags(tags);
	}

	/// <summary>
	/// Returns whether the component's object has a component of type T, handing it out.
	/// </summary>
	public static bool GetComponent<T>(this Component component, out T result) where T : Component
	{
		return component.gameObject.GetComponent<T>(out result);
	}

	public static T GetInterface<T>(this Component component) where T : class
	{
		return component.gameObject.GetInterface<T>();
	}

	/// <summary>
	/// Returns whether the component's object has a component implementing T, handing it out.
	/// </summary>
	public static bool GetInterface<T>(this Component component, out T result) where T : class
	{
		result = component.GetInterface<T>();
		return result != null;
	}
}
