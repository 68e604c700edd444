/*
 * A singleton, created on first access, that dispatches GameEvent instances by their exact runtime
 * type. AddListener wraps each typed handler in an untyped delegate that casts back to T, combines
 * the wrappers into one delegate per type, and remembers which wrapper belongs to which handler.
 * RemoveListener uses that record to subtract the same wrapper later. Raise calls only the
 * listeners added for the event's own type, not for its base types.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class GameEvent
{
}

public class EventManager
{
	private Dictionary<Type, EventDelegate> delegates = new Dictionary<Type, EventDelegate>();
	/// <summary>
	/// Maps each caller handler to its wrapper, since a new wrapper would not be equal to the one
	/// stored in the combined delegate.
	/// </summary>
	private Dictionary<Delegate, EventDelegate> delegateLookup = new Dictionary<Delegate, EventDelegate>();

	private delegate void EventDelegate(GameEvent e);
	public delegate void EventDelegate<T> (T e) where T : GameEvent;

	private static EventManager _instance = null;
	public static EventManager SharedInstance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new EventManager();
			}

			return _instance;
		}
	}

	public void AddListener<T>(EventDelegate<T> del) where T : GameEvent
	{
		// Early-out if we've already registered this delegate
		if (delegateLookup.ContainsKey(del))
		{
			// Adding a handler that is already registered does nothing, so it is still called only
			// once per Raise.
			return;
		}

		// The cast succeeds because Raise calls this type's delegate only with events whose
		// runtime type is exactly T.
		EventDelegate internalDelegate = (e) => { del((T)e); };
		delegateLookup[del] = internalDelegate;

		EventDelegate tempDel;
		if (delegates.TryGetValue(typeof(T), out tempDel))
		{
			// Combine appends, so handlers run in the order they were added.
			delegates[typeof(T)] = (EventDelegate)Delegate.Combine(tempDel, internalDelegate);
		}
		else
		{
			delegates[typeof(T)] = internalDelegate;
		}
	}

	public void RemoveListener<T>(EventDelegate<T> del) where T : GameEvent
	{
		EventDelegate internalDelegate;
		if (delegateLookup.TryGetValue(del, out internalDelegate))
		{
			EventDelegate tempDel;
			if (delegates.TryGetValue(typeof(T), out tempDel))
			{
				// Removing the last wrapper gives null, and the type's entry is then dropped.
				tempDel -= internalDelegate;
				if (tempDel == null)
				{
					delegates.Remove(typeof(T));
				}
				else
				{
					delegates[typeof(T)] = tempDel;
				}
			}

			// The lookup entry is removed even if no delegate for T was found.
			delegateLookup.Remove(del);
		}
	}

	public void Raise(GameEvent e)
	{
		EventDelegate del;
		// With no listeners for the type, nothing happens. An exception from one handler stops the
		// handlers after it.
		if (delegates.TryGetValue(e.GetType(), out del))
		{
			del(e);
		}
	}
}
