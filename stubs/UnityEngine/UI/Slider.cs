// Stand-in for UnityEngine.UI.Slider: value clamped to min/max (whole if asked), onValueChanged
// fired on change, left/right moves step a horizontal slider.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Every value change goes through Set, which the maxValue and wholeNumbers setters also call
	/// so that the stored value stays inside the new limits. Move events change the value only
	/// along the slider's own axis, and only when no neighbour is found in that direction. Unlike
	/// Unity's Slider, this stub has no pointer dragging and updates no fill or handle graphics.
	/// </summary>
	public class Slider : Selectable
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

		[System.Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] private Direction m_Direction = Direction.LeftToRight;
		[SerializeField] private float m_MinValue = 0f;
		[SerializeField] private float m_MaxValue = 1f;
		[SerializeField] private bool m_WholeNumbers;
		[SerializeField] protected float m_Value;
		[SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

		public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value); } }
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		public virtual float value
		{
			get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
			set { Set(value); }
		}

		private bool horizontal { get { return m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft; } }
		private bool reversed { get { return m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom; } }
		private float stepSize { get { return m_WholeNumbers ? 1f : (m_MaxValue - m_MinValue) * 0.1f; } }

		protected virtual void Set(float input, bool sendCallback = true)
		{
			float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_WholeNumbers)
				newValue = Mathf.Round(newValue);
			if (m_Value == newValue)
				return;
			m_Value = newValue;
			if (sendCallback)
				m_OnValueChanged.Invoke(newValue);
		}

		public override void OnMove(AxisEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
			{
				base.OnMove(eventData);
				return;
			}
			bool sideways = eventData.moveDir == MoveDirection.Left || eventData.moveDir == MoveDirection.Right;
			bool upDown = eventData.moveDir == MoveDirection.Up || eventData.moveDir == MoveDirection.Down;
			bool increase = eventData.moveDir == MoveDirection.Right || eventData.moveDir == MoveDirection.Up;
			if ((sideways && horizontal && find(eventData.moveDir) == null) || (upDown && !horizontal && find(eventData.moveDir) == null))
				Set(value + ((increase != reversed) ? stepSize : -stepSize));
			else
				base.OnMove(eventData);
		}

		private Selectable find(MoveDirection dir)
		{
			switch (dir)
			{
				case MoveDirection.Left: return FindSelectableOnLeft();
				case MoveDirection.Right: return FindSelectableOnRight();
				case MoveDirection.Up: return FindSelectableOnUp();
				default: return FindSelectableOnDown();
			}
		}

		/// <summary>Automatic navigation leaves the slider's own axis to the value.</summary>
		public override Selectable FindSelectableOnLeft() { return navigation.mode == Navigation.Mode.Automatic && horizontal ? null : base.FindSelectableOnLeft(); }
		public override Selectable FindSelectableOnRight() { return navigation.mode == Navigation.Mode.Automatic && horizontal ? null : base.FindSelectableOnRight(); }
		public override Selectable FindSelectableOnUp() { return navigation.mode == Navigation.Mode.Automatic && !horizontal ? null : base.FindSelectableOnUp(); }
		public override Selectable FindSelectableOnDown() { return navigation.mode == Navigation.Mode.Automatic && !horizontal ? null : base.FindSelectableOnDown(); }
	}
}
