// Stand-in for UnityEngine Renderer and its kinds, MeshFilter and TextMesh: plain, values kept,
// nothing drawn (so no renderer is ever visible and bounds have no size).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }

	public class Renderer : Component
	{
		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private Material[] m_Materials = new Material[0];
		/// <summary>The materials this renderer copied for itself (a copied renderer starts with none).</summary>
		private readonly List<Material> ownMaterials = new List<Material>();

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isVisible { get { return false; } }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { m_Materials = new Material[] { value }; }
		}

		/// <summary>This renderer's own copies of its materials, made on first use (a plain one if none).</summary>
		public Material[] materials
		{
			get
			{
				if (m_Materials.Length == 0)
					m_Materials = new Material[1];
				for (int i = 0; i < m_Materials.Length; i++)
				{
					if (!ownMaterials.Contains(m_Materials[i]))
					{
						m_Materials[i] = m_Materials[i] == null ? new Material((Shader)null) : new Material(m_Materials[i]);
						ownMaterials.Add(m_Materials[i]);
					}
				}
				return (Material[])m_Materials.Clone();
			}
			set { m_Materials = (Material[])value.Clone(); ownMaterials.AddRange(m_Materials); }
		}

		public Material material
		{
			get { return materials[0]; }
			set { m_Materials = new Material[] { value }; ownMaterials.Add(value); }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		private Vector3[] positions = new Vector3[0];

		public Color startColor = Color.white;
		public Color endColor = Color.white;

		public int positionCount
		{
			get { return positions.Length; }
			set { System.Array.Resize(ref positions, value); }
		}

		public void SetVertexCount(int count) { positionCount = count; }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public Color color = Color.white;
		public Font font;
		public int fontSize;
		public TextAnchor anchor;
		public TextAlignment alignment;
	}
}
