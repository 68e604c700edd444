// Stand-in for UnityEngine.EventSystems.EventTrigger: invokes the entries whose eventID matches
// the event received.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public enum EventTriggerType
	{
		PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll,
		UpdateSelected, Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel
	}

	/// <summary>
	/// Only the selection and navigation handler interfaces are implemented, so entries for the
	/// pointer, drag, drop, scroll and InitializePotentialDrag types are kept but never invoked
	/// here, including the default PointerClick, whereas Unity's EventTrigger handles every
	/// EventTriggerType.
	/// </summary>
	public class EventTrigger : MonoBehaviour, IUpdateSelectedHandler, ISelectHandler, IDeselectHandler,
		IMoveHandler, ISubmitHandler, ICancelHandler
	{
		[System.Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		[System.Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		[SerializeField] private List<Entry> m_Delegates;

		public List<Entry> triggers
		{
			get
			{
				if (m_Delegates == null)
					m_Delegates = new List<Entry>();
				return m_Delegates;
			}
			set { m_Delegates = value; }
		}

		public List<Entry> delegates { get { return triggers; } set { triggers = value; } }

		private void execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (Entry entry in triggers.ToArray())
			{
				if (entry.eventID == id && entry.callback != null)
					entry.callback.Invoke(eventData);
			}
		}

		public virtual void OnUpdateSelected(BaseEventData eventData) { execute(EventTriggerType.UpdateSelected, eventData); }
		public virtual void OnSelect(BaseEventData eventData) { execute(EventTriggerType.Select, eventData); }
		public virtual void OnDeselect(BaseEventData eventData) { execute(EventTriggerType.Deselect, eventData); }
		public virtual void OnMove(AxisEventData eventData) { execute(EventTriggerType.Move, eventData); }
		public virtual void OnSubmit(BaseEventData eventData) { execute(EventTriggerType.Submit, eventData); }
		public virtual void OnCancel(BaseEventData eventData) { execute(EventTriggerType.Cancel, eventData); }
	}
}
