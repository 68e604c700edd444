/*
 * Strips every "(Clone)" that Unity appends to instantiated object names.
 */
using UnityEngine;

public static class ObjectExtensions
{
	public static string GetCleanName(this Object obj)
	{
		return obj.name.Replace("(Clone)", string.Empty);
	}
}
