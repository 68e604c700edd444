// Stand-in for UnityEngine Material, Shader, Texture, Texture2D, RenderTexture, Sprite, Mesh and
// Font: plain, values kept, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FilterMode { Point, Bilinear, Trilinear }

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader carrying that name, unlike Unity, where Shader.Find returns
		/// null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	/// <summary>A material keeps the properties set on it by name; _Color starts white.</summary>
	public class Material : Object
	{
		private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
			properties["_Color"] = Color.white;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			properties = new Dictionary<string, object>(source.properties);
		}

		private T get<T>(string name, T fallback)
		{
			object value;
			return properties.TryGetValue(name, out value) ? (T)value : fallback;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public void SetColor(string name, Color value) { properties[name] = value; }
		public Color GetColor(string name) { return get(name, Color.black); }
		public void SetFloat(string name, float value) { properties[name] = value; }
		public float GetFloat(string name) { return get(name, 0f); }
		public void SetInt(string name, int value) { properties[name] = (float)value; }
		public int GetInt(string name) { return (int)get(name, 0f); }
		public void SetTexture(string name, Texture value) { properties[name] = value; }
		public Texture GetTexture(string name) { return get<Texture>(name, null); }
		public void SetTextureOffset(string name, Vector2 value) { properties[name + "_ST.offset"] = value; }
		public Vector2 GetTextureOffset(string name) { return get(name + "_ST.offset", Vector2.zero); }
		public void SetTextureScale(string name, Vector2 value) { properties[name + "_ST.scale"] = value; }
		public Vector2 GetTextureScale(string name) { return get(name + "_ST.scale", Vector2.one); }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode = FilterMode.Bilinear;
	}

	/// <summary>Keeps its pixels (clear to start), row by row from the bottom.</summary>
	public class Texture2D : Texture
	{
		private Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		/// <summary>
		/// An array of any length is taken and kept as it is, with no check against width times
		/// height, which Unity requires of the array.
		/// </summary>
		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
		public void Apply(bool updateMipmaps = true) { }
	}

	public class RenderTexture : Texture
	{
		public int depth;
		public bool isPowerOfTwo;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}

		public bool Create() { return true; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; set; }
		public Rect rect { get; set; }
	}

	public class Mesh : Object
	{
	}

	public class Font : Object
	{
	}
}
