// Stand-in for UnityEngine.RectTransform: a Transform keeping its pivot, anchored position and
// size; rect is computed from size and pivot.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		[SerializeField] private Vector2 m_AnchoredPosition = Vector2.zero;
		[SerializeField] private Vector2 m_SizeDelta = new Vector2(100f, 100f);
		[SerializeField] private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; } }
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
		public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }

		/// <summary>sizeDelta placed around the pivot (the anchors meet at the parent's centre).</summary>
		public Rect rect
		{
			get
			{
				return new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y);
			}
		}
	}
}
