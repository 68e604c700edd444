// Stand-in for UnityEngine.Input: state that the host or a test sets (SetKey, SetAxis and
// SetJoystickNames are the stand-in's own setters); Down/Up edges are per frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_PrevKeys = new HashSet<KeyCode>();
		static readonly HashSet<string> s_Buttons = new HashSet<string>(), s_PrevButtons = new HashSet<string>();
		static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		static string[] s_Joysticks = new string[0];

		public static void SetKey(KeyCode key, bool down) { if (down) s_Keys.Add(key); else s_Keys.Remove(key); }
		public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }
		public static void SetJoystickNames(params string[] names) { s_Joysticks = names ?? new string[0]; }

		internal static void EndFrame()
		{
			s_PrevKeys.Clear(); s_PrevKeys.UnionWith(s_Keys);
			s_PrevButtons.Clear(); s_PrevButtons.UnionWith(s_Buttons);
		}
		internal static void ResetAll()
		{
			s_Keys.Clear(); s_PrevKeys.Clear(); s_Buttons.Clear(); s_PrevButtons.Clear(); s_Axes.Clear();
			s_Joysticks = new string[0];
		}

		public static bool GetKey(KeyCode key) => s_Keys.Contains(key);
		public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key) && !s_PrevKeys.Contains(key);
		public static bool GetKey(string name) => GetKey(KeyFromName(name));
		public static bool GetKeyDown(string name) => GetKeyDown(KeyFromName(name));
		public static bool GetButton(string name) => s_Buttons.Contains(name);
		public static bool GetButtonDown(string name) => s_Buttons.Contains(name) && !s_PrevButtons.Contains(name);
		public static bool GetButtonUp(string name) => !s_Buttons.Contains(name) && s_PrevButtons.Contains(name);
		/// <summary>
		/// An axis that was never set reads 0 here, and an unknown button reads as not pressed.
		/// Unity throws an ArgumentException for an axis or button that is not set up in its input
		/// manager.
		/// </summary>
		public static float GetAxis(string name) { float v; return s_Axes.TryGetValue(name, out v) ? v : 0f; }
		/// <summary>
		/// This returns exactly the value set with SetAxis, the same as GetAxis. In Unity, GetAxis
		/// applies smoothing and sensitivity while GetAxisRaw does not.
		/// </summary>
		public static float GetAxisRaw(string name) => GetAxis(name);
		public static bool anyKey => s_Keys.Count > 0 || s_Buttons.Count > 0;
		public static string[] GetJoystickNames() => (string[])s_Joysticks.Clone();
		/// <summary>
		/// Always zero here. Unity reports the device's measured acceleration.
		/// </summary>
		public static Vector3 acceleration => Vector3.zero;

		// Unity's key names: "a", "1", "[1]", "up", "left shift", "space", "f1", "mouse 0", "joystick 1 button 3" ...
		static readonly Dictionary<string, KeyCode> s_Names = BuildNames();
		static Dictionary<string, KeyCode> BuildNames()
		{
			Dictionary<string, KeyCode> d = new Dictionary<string, KeyCode>();
			for (char c = 'a'; c <= 'z'; c++) d[c.ToString()] = KeyCode.A + (c - 'a');
			for (int i = 0; i <= 9; i++) { d[i.ToString()] = KeyCode.Alpha0 + i; d["[" + i + "]"] = KeyCode.Keypad0 + i; }
			for (int i = 1; i <= 15; i++) d["f" + i] = KeyCode.F1 + (i - 1);
			for (int i = 0; i <= 6; i++) d["mouse " + i] = KeyCode.Mouse0 + i;
			for (int b = 0; b < 20; b++)
			{
				d["joystick button " + b] = KeyCode.JoystickButton0 + b;
				for (int j = 1; j <= 8; j++) d["joystick " + j + " button " + b] = KeyCode.JoystickButton0 + 20 * j + b;
			}
			string[] named = { "up", "UpArrow", "down", "DownArrow", "left", "LeftArrow", "right", "RightArrow", "space", "Space",
				"return", "Return", "enter", "KeypadEnter", "escape", "Escape", "backspace", "Backspace", "tab", "Tab", "delete", "Delete",
				"insert", "Insert", "home", "Home", "end", "End", "page up", "PageUp", "page down", "PageDown",
				"left shift", "LeftShift", "right shift", "RightShift", "left ctrl", "LeftControl", "right ctrl", "RightControl",
				"left alt", "LeftAlt", "right alt", "RightAlt", "left cmd", "LeftCommand", "right cmd", "RightCommand",
				"[", "LeftBracket", "]", "RightBracket", "-", "Minus", "=", "Equals", ",", "Comma", ".", "Period", "/", "Slash",
				";", "Semicolon", "'", "Quote", "`", "BackQuote", "\\", "Backslash", "pause", "Pause", "caps lock", "CapsLock",
				"[+]", "KeypadPlus", "[-]", "KeypadMinus", "[*]", "KeypadMultiply", "[/]", "KeypadDivide", "[.]", "KeypadPeriod" };
			for (int i = 0; i < named.Length; i += 2) d[named[i]] = (KeyCode)Enum.Parse(typeof(KeyCode), named[i + 1]);
			return d;
		}
		static KeyCode KeyFromName(string name)
		{
			KeyCode k;
			if (name != null && s_Names.TryGetValue(name.ToLowerInvariant(), out k)) return k;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}
	}
}
