// Stands in for Steamworks.NET's Callback<T>: a handler for one kind of Steam result, called from
// SteamAPI.RunCallbacks.
namespace Steamworks
{
	public sealed class Callback<T> where T : struct
	{
		public delegate void DispatchDelegate(T param);

		private DispatchDelegate func;

		public static Callback<T> Create(DispatchDelegate func)
		{
			Callback<T> callback = new Callback<T>();
			callback.func = func;
			SteamAPI.Register(typeof(T), delegate(object result) { callback.func((T)result); });
			return callback;
		}
	}
}
