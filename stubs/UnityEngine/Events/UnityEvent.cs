// Stand-in for UnityEngine.Events (UnityEvent, UnityAction): listeners are kept and really called.
// The events are serializable, so a copied object gets its own event with the same listeners.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>Keeps the listeners of one event in the order they were added.</summary>
	public abstract class UnityEventBase<D> where D : class
	{
		protected readonly List<D> listeners = new List<D>();

		public void AddListener(D call) { listeners.Add(call); }
		public void RemoveListener(D call) { listeners.Remove(call); }
		protected D[] Calls() { return listeners.ToArray(); }
	}

	[System.Serializable]
	public class UnityEvent : UnityEventBase<UnityAction>
	{
		public void Invoke() { foreach (UnityAction a in Calls()) a(); }
	}

	[System.Serializable]
	public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
	{
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Calls()) a(arg0); }
	}

	[System.Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>>
	{
		public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in Calls()) a(arg0, arg1); }
	}
}
