// Stand-in for UnityEngine.LayerMask, Screen, Cursor, QualitySettings, Resolution, SystemInfo and
// Gizmos: values kept, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		int m_Mask;
		// Unity's built-in layers, then the game's own (user layers from 8)
		static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Terrain", "WaterTerrain", "EnemyShip", "Bullet", "Shield", "ShieldCollider", "ShipHitSphere", "ShipTriggerZones",
			"AsteroidCollider", "ScreenBox" };
		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask m) => m.m_Mask;
		public static implicit operator LayerMask(int v) => new LayerMask { m_Mask = v };
		public static string LayerToName(int layer) => layer >= 0 && layer < s_Names.Length ? s_Names[layer] : "";
		public static int NameToLayer(string name) { int i = Array.IndexOf(s_Names, name); return string.IsNullOrEmpty(name) ? -1 : i; }
		public static int GetMask(params string[] names)
		{
			int m = 0;
			foreach (string n in names) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
			return m;
		}
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
		public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
	}


	public static class Screen
	{
		static int s_Width = 1920, s_Height = 1080;
		static bool s_Full = true;
		public static int width => s_Width;
		public static int height => s_Height;
		public static float dpi => 96f;
		public static bool fullScreen { get { return s_Full; } set { s_Full = value; } }
		public static bool showCursor { get { return Cursor.visible; } set { Cursor.visible = value; } }
		public static bool lockCursor { get { return Cursor.lockState == CursorLockMode.Locked; } set { Cursor.lockState = value ? CursorLockMode.Locked : CursorLockMode.None; } }
		public static int sleepTimeout { get; set; }
		public static Resolution currentResolution => new Resolution { width = s_Width, height = s_Height, refreshRate = 60 };
		public static Resolution[] resolutions => new[]
		{
			new Resolution { width = 1280, height = 720, refreshRate = 60 },
			new Resolution { width = 1600, height = 900, refreshRate = 60 },
			new Resolution { width = 1920, height = 1080, refreshRate = 60 },
		};
		public static void SetResolution(int width, int height, bool fullscreen) { s_Width = width; s_Height = height; s_Full = fullscreen; }
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { SetResolution(width, height, fullscreen); }
	}

	public enum CursorLockMode { None, Locked, Confined }
	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
	}

	public static class QualitySettings
	{
		static int s_Level = 5;
		public static string[] names => new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int vSyncCount { get; set; } = 1;
		public static int antiAliasing { get; set; }
		public static int masterTextureLimit { get; set; }
		public static int pixelLightCount { get; set; } = 4;
		public static float shadowDistance { get; set; } = 150f;
		public static int GetQualityLevel() => s_Level;
		public static void SetQualityLevel(int index) { s_Level = index; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = index; }
		public static void IncreaseLevel() { if (s_Level < names.Length - 1) s_Level++; }
		public static void DecreaseLevel() { if (s_Level > 0) s_Level--; }
	}

	public static class SystemInfo
	{
		public static string operatingSystem => Environment.OSVersion.ToString();
		public static string deviceUniqueIdentifier => Environment.MachineName;
		public static string deviceName => Environment.MachineName;
		public static int processorCount => Environment.ProcessorCount;
		public static int systemMemorySize => 8192;
		public static string graphicsDeviceName => "Stand-in";
		public static bool supportsImageEffects => true;
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawRay(Ray r) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}
}
