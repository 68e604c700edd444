// Stand-in for UnityEngine.EventSystems.EventSystem: keeps the selected object and, each Update,
// ticks its input modules and lets the active one Process().
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

		[SerializeField] private GameObject m_FirstSelected;
		[SerializeField] private bool m_sendNavigationEvents = true;

		private GameObject m_CurrentSelected;
		private GameObject m_LastSelected;
		private BaseInputModule m_CurrentInputModule;
		private bool m_SelectionGuard;
		private BaseEventData m_DummyData;

		/// <summary>The first enabled event system; setting one moves it to the front.</summary>
		public static EventSystem current
		{
			get { return s_EventSystems.Count > 0 ? s_EventSystems[0] : null; }
			set
			{
				int index = s_EventSystems.IndexOf(value);
				if (index >= 0)
				{
					s_EventSystems.RemoveAt(index);
					s_EventSystems.Insert(0, value);
				}
			}
		}

		public bool sendNavigationEvents { get { return m_sendNavigationEvents; } set { m_sendNavigationEvents = value; } }
		public GameObject firstSelectedGameObject { get { return m_FirstSelected; } set { m_FirstSelected = value; } }
		public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
		/// <summary>The object selected before the current one.</summary>
		public GameObject lastSelectedGameObject { get { return m_LastSelected; } }
		public BaseInputModule currentInputModule { get { return m_CurrentInputModule; } }
		public bool alreadySelecting { get { return m_SelectionGuard; } }

		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (m_SelectionGuard)
			{
				Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
				return;
			}
			m_SelectionGuard = true;
			if (selected == m_CurrentSelected)
			{
				m_SelectionGuard = false;
				return;
			}
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
			// This stub records the previous selection, whereas Unity's lastSelectedGameObject
			// always gives null.
			m_LastSelected = m_CurrentSelected;
			m_CurrentSelected = selected;
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
			m_SelectionGuard = false;
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			if (m_DummyData == null)
				m_DummyData = new BaseEventData(this);
			m_DummyData.Reset();
			SetSelectedGameObject(selected, m_DummyData);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			s_EventSystems.Add(this);
		}

		protected override void OnDisable()
		{
			if (m_CurrentInputModule != null)
			{
				m_CurrentInputModule.DeactivateModule();
				m_CurrentInputModule = null;
			}
			s_EventSystems.Remove(this);
			base.OnDisable();
		}

		private void changeEventModule(BaseInputModule module)
		{
			if (m_CurrentInputModule == module)
				return;
			if (m_CurrentInputModule != null)
				m_CurrentInputModule.DeactivateModule();
			if (module != null)
				module.ActivateModule();
			m_CurrentInputModule = module;
		}

		/// <summary>Ticks the enabled modules, activates the first that wants to be, and processes it.</summary>
		protected virtual void Update()
		{
			if (current != this)
				return;
			List<BaseInputModule> modules = new List<BaseInputModule>();
			foreach (BaseInputModule module in GetComponents<BaseInputModule>())
			{
				if (module.IsActive())
				{
					modules.Add(module);
					module.UpdateModule();
				}
			}
			bool changedModule = false;
			foreach (BaseInputModule module in modules)
			{
				if (module.IsModuleSupported() && module.ShouldActivateModule())
				{
					if (m_CurrentInputModule != module)
					{
						changeEventModule(module);
						changedModule = true;
					}
					break;
				}
			}
			if (m_CurrentInputModule == null)
			{
				foreach (BaseInputModule module in modules)
				{
					if (module.IsModuleSupported())
					{
						changeEventModule(module);
						changedModule = true;
						break;
					}
				}
			}
			if (!changedModule && m_CurrentInputModule != null)
				m_CurrentInputModule.Process();
		}
	}
}
