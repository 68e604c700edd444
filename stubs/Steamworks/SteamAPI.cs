// Stands in for Steamworks.NET's SteamAPI (the Steam client's start, stop and callback pump).
// Steam is a service that is not rebuilt: this in-memory client is always present and logged in,
// and the answers it owes the game (callbacks) are queued and handed out by RunCallbacks.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamAPI
	{
		/// <summary>
		/// Receives any exception a callback handler throws during RunCallbacks; the game points it
		/// at its own CallbackDispatcher.ExceptionHandler. While unset, the exception propagates.
		/// </summary>
		public static Action<Exception> ExceptionHandler;

		internal static bool initialized;
		internal static AppId_t appID; // the running app's id: none is set here, so 0

		private static readonly List<object> pendingCallbacks = new List<object>();
		private static readonly List<KeyValuePair<Type, Action<object>>> handlers = new List<KeyValuePair<Type, Action<object>>>();

		public static bool Init()
		{
			initialized = true;
			return true;
		}

		/// <summary>
		/// Ends the session: unanswered results and registered callbacks are dropped; the stored
		/// stats stay, as they would on Steam's side.
		/// </summary>
		public static void Shutdown()
		{
			initialized = false;
			pendingCallbacks.Clear();
			handlers.Clear();
		}

		/// <summary>
		/// Hands every queued result to the handlers registered for its type; results queued while
		/// dispatching wait for the next call.
		/// </summary>
		public static void RunCallbacks()
		{
			object[] results = pendingCallbacks.ToArray();
			pendingCallbacks.Clear();

			foreach (object result in results)
			{
				foreach (KeyValuePair<Type, Action<object>> handler in handlers.ToArray())
				{
					if (handler.Key != result.GetType())
					{
						continue;
					}

					try
					{
						handler.Value(result);
					}
					catch (Exception e)
					{
						if (ExceptionHandler == null)
						{
							throw;
						}
						ExceptionHandler(e);
					}
				}
			}
		}

		internal static void Post(object result)
		{
			pendingCallbacks.Add(result);
		}

		internal static void Register(Type type, Action<object> handler)
		{
			handlers.Add(new KeyValuePair<Type, Action<object>>(type, handler));
		}
	}
}
