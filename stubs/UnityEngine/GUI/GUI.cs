// Stand-in for the immediate-mode UnityEngine GUI, GUISkin, GUIStyle, GUIStyleState, GUIContent,
// RectOffset and GUIText: plain, values kept, nothing drawn. A button reports a press when its
// label is in GUI.PressedButtons, which the host or a test sets.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		/// <summary>Labels of the buttons that report a press (not a Unity member: the host's hook).</summary>
		public static readonly HashSet<string> PressedButtons = new HashSet<string>();

		private static GUISkin s_Skin;

		public static int depth;

		/// <summary>
		/// When no skin has been set, this hands out a blank GUISkin with default styles, unlike
		/// Unity's built-in skin, whose box, button and label styles come with fonts, backgrounds
		/// and padding.
		/// </summary>
		public static GUISkin skin
		{
			get
			{
				if (s_Skin == null)
					s_Skin = new GUISkin();
				return s_Skin;
			}
			set { s_Skin = value; }
		}

		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, GUIContent content) { }

		/// <summary>
		/// The position is ignored, so every button whose label is listed reports a press, even
		/// when two share a label; Unity instead tests the mouse against the rect.
		/// </summary>
		public static bool Button(Rect position, string text) { return PressedButtons.Contains(text); }

		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }

		/// <summary>Controls are not drawn, so there is nothing to name or focus.</summary>
		public static void SetNextControlName(string name) { }
		public static void FocusControl(string name) { }
	}

	[System.Serializable]
	public class RectOffset
	{
		public int left;
		public int right;
		public int top;
		public int bottom;

		public RectOffset() { }

		public RectOffset(int left, int right, int top, int bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}
	}

	[System.Serializable]
	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	[System.Serializable]
	public class GUIStyle
	{
		public string name = string.Empty;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public RectOffset padding = new RectOffset();
		public RectOffset margin = new RectOffset();
		public Font font;
		public int fontSize;
		public TextAnchor alignment;
		public bool wordWrap;

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			normal = copy(other.normal);
			hover = copy(other.hover);
			active = copy(other.active);
			padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
			margin = new RectOffset(other.margin.left, other.margin.right, other.margin.top, other.margin.bottom);
			font = other.font;
			fontSize = other.fontSize;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
		}

		private static GUIStyleState copy(GUIStyleState state)
		{
			GUIStyleState result = new GUIStyleState();
			result.background = state.background;
			result.textColor = state.textColor;
			return result;
		}
	}

	public class GUISkin : Object
	{
		public Font font;
		public GUIStyle box = new GUIStyle();
		public GUIStyle button = new GUIStyle();
		public GUIStyle label = new GUIStyle();
	}

	public class GUIContent
	{
		public string text;
		public Texture image;

		public GUIContent() : this(string.Empty) { }
		public GUIContent(string text) : this(text, null) { }

		public GUIContent(string text, Texture image)
		{
			this.text = text;
			this.image = image;
		}
	}

	public class GUIText : Behaviour
	{
		public string text = string.Empty;
		public TextAnchor anchor;
		public TextAlignment alignment;
		public Font font;
		public int fontSize;
		public Color color = Color.white;
	}
}
