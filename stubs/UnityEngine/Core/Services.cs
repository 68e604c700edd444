// Stand-in for UnityEngine.Debug, PlayerPrefs, Random, Resources and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Debug
	{
		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			if (type == LogType.Log) Console.WriteLine(text);
			else Console.Error.WriteLine((type == LogType.Warning ? "Warning: " : type == LogType.Log ? "" : type + ": ") + text);
			Application.Log(text, "", type);
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		/// <summary>
		/// The context object is ignored here; in the editor, Unity uses it to highlight that
		/// object when the log entry is selected.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
		public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
		public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message); }
		public static void Assert(bool condition, object message, Object context) { if (!condition) Write(LogType.Assert, message); }
		/// <summary>
		/// DrawLine draws nothing here; in the editor, Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in this dictionary, so they are lost when the process exits, whereas
		/// Unity stores them on disk.
		/// </summary>
		static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
		public static void SetInt(string key, int value) { s_Values[key] = value; }
		public static void SetFloat(string key, float value) { s_Values[key] = value; }
		public static void SetString(string key, string value) { s_Values[key] = value; }
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) { object v; return s_Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) { object v; return s_Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) { object v; return s_Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) => s_Values.ContainsKey(key);
		public static void DeleteKey(string key) { s_Values.Remove(key); }
		public static void DeleteAll() { s_Values.Clear(); }
		/// <summary>
		/// Save does nothing here, whereas Unity writes the values to disk.
		/// </summary>
		public static void Save() { }
	}

	public static class Random
	{
		static System.Random s_Rng = new System.Random();
		/// <summary>
		/// NextDouble never returns 1, so value and the float Range never reach their upper end,
		/// whereas Unity's versions include the maximum.
		/// </summary>
		public static float value => (float)s_Rng.NextDouble();
		public static float Range(float min, float max) => min + (float)s_Rng.NextDouble() * (max - min);
		public static int Range(int min, int max) => max > min ? s_Rng.Next(min, max) : (max < min ? max + 1 + s_Rng.Next(min - max) : min);
		public static Vector3 insideUnitSphere => onUnitSphere * Mathf.Pow(value, 1f / 3f);
		public static Vector2 insideUnitCircle { get { float a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); } }
		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f), a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(1f - z * z);
				return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
			}
		}
		public static Quaternion rotation => new Quaternion(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)).normalized;
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public string text => Encoding.UTF8.GetString(m_Bytes);
		public byte[] bytes => m_Bytes;
		public override string ToString() => text;
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		// The folders named Resources that ship beside the code (searched up from the program's folder).
		static List<string> Roots()
		{
			List<string> roots = new List<string>();
			for (DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
			{
				DirectoryInfo[] subs;
				try { subs = d.GetDirectories(); } catch (Exception) { continue; }
				foreach (DirectoryInfo sub in subs)
				{
					if (sub.Name == "Resources") roots.Add(sub.FullName);
					else if (Directory.Exists(Path.Combine(sub.FullName, "Resources"))) roots.Add(Path.Combine(sub.FullName, "Resources"));
				}
				if (roots.Count > 0) break;
			}
			return roots;
		}

		public static Object Load(string path) => Load(path, typeof(Object));
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o;
			if (s_Loaded.TryGetValue(path, out o) && o && systemTypeInstance.IsInstanceOfType(o)) return o;
			// Only TextAsset can be loaded, read from a file beside a Resources folder on disk;
			// every other asset type gives null, whereas Unity loads any asset type from the built
			// Resources folders.
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			foreach (string root in Roots())
			{
				string dir = Path.GetDirectoryName(Path.Combine(root, path));
				if (!Directory.Exists(dir)) continue;
				foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
				{
					if (file.EndsWith(".meta") || Path.GetFileNameWithoutExtension(file) != Path.GetFileName(path)) continue;
					TextAsset t = new TextAsset(File.ReadAllBytes(file));
					t.name = Path.GetFileName(path);
					s_Loaded[path] = t;
					return t;
				}
			}
			return null;
		}
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object GetBuiltinResource(Type type, string path)
		{
			// A fresh, empty object of the asked type is created and named after the path, rather
			// than Unity's built-in asset being loaded.
			Object o = (Object)Activator.CreateInstance(type, true);
			o.name = Path.GetFileNameWithoutExtension(path);
			return o;
		}
		public static T GetBuiltinResource<T>(string path) where T : Object => (T)GetBuiltinResource(typeof(T), path);
	}
}
