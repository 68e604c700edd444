// Stand-in for UnityEngine.EventSystems.ExecuteEvents: calls the handler interfaces of the
// active, enabled components on an object.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static T ValidateEventData<T>(BaseEventData data) where T : class
		{
			T cast = data as T;
			if (cast == null)
				throw new System.ArgumentException(string.Format("Invalid type: {0} passed to event expecting {1}", data.GetType(), typeof(T)));
			return cast;
		}

		public static readonly EventFunction<IUpdateSelectedHandler> updateSelectedHandler = delegate(IUpdateSelectedHandler h, BaseEventData d) { h.OnUpdateSelected(d); };
		public static readonly EventFunction<ISelectHandler> selectHandler = delegate(ISelectHandler h, BaseEventData d) { h.OnSelect(d); };
		public static readonly EventFunction<IDeselectHandler> deselectHandler = delegate(IDeselectHandler h, BaseEventData d) { h.OnDeselect(d); };
		public static readonly EventFunction<IMoveHandler> moveHandler = delegate(IMoveHandler h, BaseEventData d) { h.OnMove(ValidateEventData<AxisEventData>(d)); };
		public static readonly EventFunction<ISubmitHandler> submitHandler = delegate(ISubmitHandler h, BaseEventData d) { h.OnSubmit(d); };
		public static readonly EventFunction<ICancelHandler> cancelHandler = delegate(ICancelHandler h, BaseEventData d) { h.OnCancel(d); };

		/// <summary>The components of target implementing T that are enabled on an active object.</summary>
		private static List<T> handlersOf<T>(GameObject target) where T : IEventSystemHandler
		{
			List<T> results = new List<T>();
			if (target == null || !target.activeInHierarchy)
				return results;
			foreach (Component component in target.GetComponents<Component>())
			{
				Behaviour behaviour = component as Behaviour;
				if (component is T && (behaviour == null || behaviour.isActiveAndEnabled))
					results.Add((T)(object)component);
			}
			return results;
		}

		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			List<T> handlers = handlersOf<T>(target);
			foreach (T handler in handlers)
			{
				try
				{
					functor(handler, eventData);
				}
				catch (System.Exception e)
				{
					Debug.LogException(e);
				}
			}
			return handlers.Count > 0;
		}

		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			GameObject handler = GetEventHandler<T>(root);
			if (handler != null)
				Execute(handler, eventData, callbackFunction);
			return handler;
		}

		public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
		{
			return handlersOf<T>(go).Count > 0;
		}

		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
			{
				if (CanHandleEvent<T>(t.gameObject))
					return t.gameObject;
			}
			return null;
		}
	}
}
