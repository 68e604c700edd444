/*
 * List helpers: in-place Fisher–Yates shuffles, random and end picks that return default on empty
 * lists, reference replacement, and an order-preserving mapped copy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ListExtensions
{
	public static void Shuffle<T>(this IList<T> list, System.Random random)
	{
		int count = list.Count;
		// Walks the tail down: each pass swaps slot count with a random slot in 0..count, so every
		// permutation is equally likely.
		while (count > 1) {
			count--;
			int swapSlot = random.Next(count + 1);
			T swapSlotValue = list[swapSlot];
			list[swapSlot] = list[count];
			list[count] = swapSlotValue;
		}
	}

	public static void Shuffle<T>(this IList<T> list)
	{
		int count = list.Count;
		while (count > 1) {
			count--;
			// Unity's integer Range excludes its maximum, so this picks from 0..count, matching
			// Next(count + 1) above.
			int swapSlot = UnityEngine.Random.Range(0, count + 1);
			T swapSlotValue = list[swapSlot];
			list[swapSlot] = list[count];
			list[count] = swapSlotValue;
		}
	}

	public static T RandomValue<T>(this IList<T> list)
	{
		if (list.Count == 0) {
			return default(T);
		} else {
			return list[UnityEngine.Random.Range(0, list.Count)];
		}
	}

	public static void Replace<T>(this IList<T> list, T objectToReplace, T replacementObject) where T : class
	{
		int slot = 0;
		foreach (T listItem in list) {
			// Compares references because of the class constraint; only the first match is
			// replaced.
			if (listItem == objectToReplace) {
				list[slot] = replacementObject;
				break;
			}
			slot++;
		}
	}

	public static T First<T>(this IList<T> list)
	{
		if (list.Count == 0) {
			return default(T);
		} else {
			return list[0];
		}
	}

	public static T Last<T>(this IList<T> list)
	{
		if (list.Count == 0) {
			return default(T);
		} else {
			return list[list.Count - 1];
		}
	}

	public static void RemoveLast<T>(this IList<T> list)
	{
		// Throws on an empty list.
		list.RemoveAt(list.Count - 1);
	}

	public static List<U> ProcessedCopy<T, U>(this List<T> original, Func<T, U> processingFunction)
	{
		List<U> processedCopy = new List<U>(original.Count);

		for (int i = 0; i < original.Count; i++) {
			processedCopy.Add(processingFunction(original[i]));
		}

		return processedCopy;
	}
}
