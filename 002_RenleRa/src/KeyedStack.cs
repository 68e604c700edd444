/*
 * Keeps values in last-pushed order under unique keys: a list of keys records the order and a
 * dictionary holds each key's value. Pushing an existing key moves it to the top and replaces its
 * value, and popping by key removes it from any depth. Listeners are raised after the state has
 * changed, and the pop event reports whether the top entry, and so the Peek result, changed.
 */
using System;
using System.Collections.Generic;

public class KeyedStackValuePushedEventArgs : EventArgs
{
}

public class KeyedStackValuePoppedEventArgs : EventArgs
{
	/// <summary>
	/// True when the popped key was the top entry, meaning Peek now returns a different value.
	/// </summary>
	public bool wasTopOfStack;
}

public class KeyedStack<TKey, TValue>
{
	public event ValuePushed ValuePushedEvent;
	public event ValuePopped ValuePoppedEvent;

	public delegate void ValuePushed(KeyedStack<TKey, TValue> keyedStack, KeyedStackValuePushedEventArgs e);
	public delegate void ValuePopped(KeyedStack<TKey, TValue> keyedStack, KeyedStackValuePoppedEventArgs e);

	private RandomAccessStack<TKey> stack;
	private Dictionary<TKey, TValue> dictionary;

	public KeyedStack() : this(null)
	{
	}

	/// <summary>
	/// The comparer applies only to the dictionary; the key order list matches keys with default
	/// equality.
	/// </summary>
	public KeyedStack(IEqualityComparer<TKey> equalityComparer)
	{
		stack = new RandomAccessStack<TKey>();

		if (equalityComparer != null) {
			dictionary = new Dictionary<TKey, TValue>(equalityComparer);
		} else {
			dictionary = new Dictionary<TKey, TValue>();
		}
	}

	public TValue Peek()
	{
		// On an empty stack the dictionary is empty too, so this lookup throws rather than
		// returning a default.
		return dictionary[stack.Peek()];
	}

	public void Push(TKey key, TValue value)
	{
		if (dictionary.ContainsKey(key)) {
			// Removing the old position first keeps each key in the order list only once.
			stack.Remove(key);
		}

		stack.Push(key);
		dictionary[key] = value;

		if (ValuePushedEvent != null) {
			ValuePushedEvent(this, new KeyedStackValuePushedEventArgs());
		}
	}

	public void Pop(TKey key)
	{
		if (!dictionary.ContainsKey(key)) {
			throw new System.ArgumentException("Cannot pop key " + key + ", doesn't exist in stack");
		}

		int keyIndex = stack.IndexOf(key);

		if (keyIndex == -1) {
			throw new System.ArgumentException("Cannot pop key " + key + ", doesn't exist in stack");
		}

		bool wasTopOfStack;
		if (keyIndex == stack.Count - 1) {
			stack.Pop();
			wasTopOfStack = true;
		} else {
			stack.RemoveAt(keyIndex);
			wasTopOfStack = false;
		}

		dictionary.Remove(key);

		if (ValuePoppedEvent != null) {
			KeyedStackValuePoppedEventArgs eventArgs = new KeyedStackValuePoppedEventArgs();
			eventArgs.wasTopOfStack = wasTopOfStack;

			ValuePoppedEvent(this, eventArgs);
		}
	}
}
