using System;

public static class ArrayExtensions
{
	/// <summary>
	/// A new array holding processingFunction of each element, in order.
	/// </summary>
	public static U[] ProcessedCopy<T, U>(this T[] original, Func<T, U> processingFunction)
	{
		U[] processedCopy = new U[original.Length];
		for (int i = 0; i < original.Length; i++)
		{
			processedCopy[i] = processingFunction(original[i]);
		}
		return processedCopy;
	}

	public static bool Contains<T>(this T[] array, T item)
	{
		return Array.IndexOf(array, item) >= 0;
	}
}
