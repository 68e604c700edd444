// Stand-in for UnityEngine.UI Selectable, Navigation and ColorBlock: interactable state,
// selection through the EventSystem and navigation to neighbours (explicit or by position).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct Navigation
	{
		[System.Flags]
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

		public Mode mode;
		public Selectable selectOnUp;
		public Selectable selectOnDown;
		public Selectable selectOnLeft;
		public Selectable selectOnRight;

		public static Navigation defaultNavigation
		{
			get { Navigation n = new Navigation(); n.mode = Mode.Automatic; return n; }
		}
	}

	public struct ColorBlock
	{
		public Color normalColor;
		public Color highlightedColor;
		public float colorMultiplier;

		public static ColorBlock defaultColorBlock
		{
			get
			{
				ColorBlock c = new ColorBlock();
				c.normalColor = new Color32(255, 255, 255, 255);
				c.highlightedColor = new Color32(245, 245, 245, 255);
				c.colorMultiplier = 1f;
				return c;
			}
		}
	}

	public class Selectable : UIBehaviour, IMoveHandler, ISelectHandler, IDeselectHandler
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }

		private static readonly List<Selectable> s_List = new List<Selectable>();

		[SerializeField] private Navigation m_Navigation = Navigation.defaultNavigation;
		[SerializeField] private Transition m_Transition = Transition.ColorTint;
		[SerializeField] private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField] private Graphic m_TargetGraphic;
		[SerializeField] private bool m_Interactable = true;

		public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
		public Transition transition { get { return m_Transition; } set { m_Transition = value; } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
		public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		/// <summary>True while this object is the EventSystem's selected one.</summary>
		protected bool hasSelection { get; private set; }

		protected override void OnEnable()
		{
			base.OnEnable();
			s_List.Add(this);
		}

		protected override void OnDisable()
		{
			s_List.Remove(this);
			base.OnDisable();
		}

		/// <summary>Interactable, and no parent CanvasGroup (up to one ignoring its parents) forbids it.</summary>
		public virtual bool IsInteractable()
		{
			if (!m_Interactable)
				return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				// Only the first CanvasGroup on each object is read, where Unity weighs every
				// group on it.
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled)
				{
					if (!group.interactable)
						return false;
					if (group.ignoreParentGroups)
						break;
				}
			}
			return true;
		}

		public virtual void Select()
		{
			if (EventSystem.current == null || EventSystem.current.alreadySelecting)
				return;
			EventSystem.current.SetSelectedGameObject(gameObject);
		}

		public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; }
		public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; }

		public virtual void OnMove(AxisEventData eventData)
		{
			switch (eventData.moveDir)
			{
				case MoveDirection.Right: navigate(eventData, FindSelectableOnRight()); break;
				case MoveDirection.Up: navigate(eventData, FindSelectableOnUp()); break;
				case MoveDirection.Left: navigate(eventData, FindSelectableOnLeft()); break;
				case MoveDirection.Down: navigate(eventData, FindSelectableOnDown()); break;
			}
		}

		private void navigate(AxisEventData eventData, Selectable sel)
		{
			if (sel != null && sel.IsActive())
				eventData.selectedObject = sel.gameObject;
		}

		/// <summary>
		/// The interactable selectable whose position lies most nearly along dir (in world space),
		/// scored as Unity does: the cosine to dir over the distance.
		/// </summary>
		public Selectable FindSelectable(Vector3 dir)
		{
			dir = dir.normalized;
			// Distances run between transform positions, so rect sizes and pivots play no part;
			// Unity instead starts from the edge of this rect that faces dir and aims at the
			// centre of each candidate's rect.
			Vector3 origin = transform.position;
			float maxScore = Mathf.NegativeInfinity;
			Selectable best = null;
			foreach (Selectable sel in s_List)
			{
				if (sel == this || sel == null || !sel.IsInteractable() || sel.navigation.mode == Navigation.Mode.None)
					continue;
				Vector3 vec = sel.transform.position - origin;
				float dot = Vector3.Dot(dir, vec);
				if (dot <= 0f)
					continue;
				float score = dot / vec.sqrMagnitude;
				if (score > maxScore)
				{
					maxScore = score;
					best = sel;
				}
			}
			return best;
		}

		private Selectable find(Selectable explicitTarget, Navigation.Mode axis, Vector3 dir)
		{
			if (m_Navigation.mode == Navigation.Mode.Explicit)
				return explicitTarget;
			if ((m_Navigation.mode & axis) != 0)
				return FindSelectable(transform.rotation * dir);
			return null;
		}

		public virtual Selectable FindSelectableOnLeft() { return find(m_Navigation.selectOnLeft, Navigation.Mode.Horizontal, Vector3.left); }
		public virtual Selectable FindSelectableOnRight() { return find(m_Navigation.selectOnRight, Navigation.Mode.Horizontal, Vector3.right); }
		public virtual Selectable FindSelectableOnUp() { return find(m_Navigation.selectOnUp, Navigation.Mode.Vertical, Vector3.up); }
		public virtual Selectable FindSelectableOnDown() { return find(m_Navigation.selectOnDown, Navigation.Mode.Vertical, Vector3.down); }
	}
}
