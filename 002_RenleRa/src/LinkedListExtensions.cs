/*
 * Removes every node ahead of the given one; ignores nodes from other lists.
 */
using System.Collections.Generic;

public static class LinkedListExtensions
{
	public static void RemoveBefore<T>(this LinkedList<T> list, LinkedListNode<T> node)
	{
		if (node.List != list) {
			return;
		}

		while (list.First != node) {
			list.RemoveFirst();
		}
	}
}
