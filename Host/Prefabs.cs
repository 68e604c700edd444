using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// What the Unity editor would hand the scripts: prefabs kept under an inactive root (so they run
/// nothing until instantiated) and inspector fields filled with plain new objects.
/// </summary>
public static class Prefabs
{
	private static GameObject root;

	/// <summary>
	/// A prefab: a GameObject under the inactive root, with the given components, fields filled.
	/// </summary>
	public static GameObject Make(string name, params Type[] components)
	{
		return make(name, 1, components);
	}

	private static GameObject make(string name, int depth, params Type[] components)
	{
		if (root == null)
		{
			root = new GameObject("Prefabs");
			root.SetActive(false);
			UnityEngine.Object.DontDestroyOnLoad(root);
		}
		GameObject prefab = new GameObject(name);
		prefab.transform.SetParent(root.transform, false);
		foreach (Type type in components)
		{
			Fill(prefab.AddComponent(type), depth);
		}
		return prefab;
	}

	/// <summary>
	/// A scene object with the given components, added as Unity loads a scene's objects: fields
	/// filled and set up before the object wakes.
	/// </summary>
	public static GameObject SceneObject(string name, Action<GameObject> setup, params Type[] components)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.SetActive(false);
		foreach (Type type in components)
		{
			Fill(gameObject.AddComponent(type), 1);
		}
		if (setup != null)
		{
			setup(gameObject);
		}
		gameObject.SetActive(true);
		return gameObject;
	}

	/// <summary>
	/// Sets every empty serialized field as the inspector would hold it: serializable classes,
	/// arrays and lists made empty, strings empty; a GameObject field becomes a plain prefab, a
	/// component field a plain object of that type and an asset a plain new one (to the given depth).
	/// </summary>
	public static void Fill(object target, int depth)
	{
		for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if ((!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) || field.IsInitOnly || field.GetValue(target) != null)
				{
					continue;
				}
				object value = Create(field.FieldType, depth);
				if (value != null)
				{
					field.SetValue(target, value);
				}
			}
		}
	}

	private static object Create(Type type, int depth)
	{
		if (type == typeof(string))
		{
			return "";
		}
		if (type.IsArray)
		{
			return Array.CreateInstance(type.GetElementType(), 0);
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
		{
			return Activator.CreateInstance(type);
		}
		if (type == typeof(GameObject))
		{
			return depth > 0 ? make("prefab", 0) : null;
		}
		if (typeof(Component).IsAssignableFrom(type))
		{
			if (depth <= 0 || type.IsAbstract || type == typeof(Transform))
			{
				return null;
			}
			return make(type.Name, depth - 1, type).GetComponent(type);
		}
		if (typeof(UnityEngine.Object).IsAssignableFrom(type) && depth > 0 && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
		{
			return Activator.CreateInstance(type);
		}
		if (typeof(UnityEngine.Object).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.IsValueType || type.IsGenericType)
		{
			return null;
		}
		if (type.GetCustomAttribute<SerializableAttribute>() != null && type.GetConstructor(Type.EmptyTypes) != null)
		{
			object value = Activator.CreateInstance(type);
			Fill(value, 0);
			return value;
		}
		return null;
	}
}
