// Stand-in for UnityEngine.RectTransform: a Transform keeping its anchors, pivot, anchored
// position and size; rect is computed from size and pivot.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		[SerializeField] private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		[SerializeField] private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		[SerializeField] private Vector2 m_AnchoredPosition = Vector2.zero;
		[SerializeField] private Vector2 m_SizeDelta = new Vector2(100f, 100f);
		[SerializeField] private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
		public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
		public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; } }
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
		public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }

		/// <summary>sizeDelta plus the parent's size spanned by the anchors, placed around the pivot.</summary>
		public Rect rect
		{
			get
			{
				Vector2 size = m_SizeDelta;
				RectTransform parentRect = parent as RectTransform;
				if (parentRect != null)
				{
					Rect p = parentRect.rect;
					size += Vector2.Scale(new Vector2(p.width, p.height), m_AnchorMax - m_AnchorMin);
				}
				return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
			}
		}
	}
}
