/*
 * A stack backed by a list whose end is the top, which also allows searching and removing at any
 * depth.
 */
using System.Collections.Generic;
using System.Text;

public class RandomAccessStack<T>
{
	private List<T> items = new List<T>();

	public virtual void Push(T item)
	{
		items.Add(item);
	}

	public virtual T Pop()
	{
		// Pop and Peek return default on an empty stack rather than throwing.
		if (items.Count == 0) {
			return default(T);
		}

		T ret = items[items.Count - 1];
		items.RemoveAt(items.Count - 1);
		return ret;
	}

	public virtual T Peek()
	{
		if (items.Count == 0) {
			return default(T);
		}

		return items[items.Count - 1];
	}

	public int Count
	{
		get { return items.Count; }
	}

	public virtual void RemoveAt(int itemAtPosition)
	{
		items.RemoveAt(itemAtPosition);
	}

	public virtual bool Remove(T item)
	{
		// Removes the first match counting from the bottom of the stack.
		return items.Remove(item);
	}

	public virtual void Clear()
	{
		items.Clear();
	}

	public virtual int IndexOf(T item)
	{
		return items.IndexOf(item);
	}

	public override string ToString()
	{
		string listSeparator = ", ";
		
		StringBuilder builder = new StringBuilder();
		// Lists items from the top down: pushing a, b, c prints "c, b, a"; the trailing separator
		// is trimmed, so an empty stack gives an empty string.
		for (int i = items.Count - 1; i >= 0; i--) {
			builder.Append(items[i] + listSeparator);
		}

		if (builder.Length >= listSeparator.Length) {
			builder.Remove(builder.Length - listSeparator.Length, listSeparator.Length);
		}

		return builder.ToString();
	}
}
