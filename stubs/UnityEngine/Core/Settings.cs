// Stand-in for UnityEngine.LayerMask, Screen, QualitySettings, Resolution and Gizmos: values kept,
// nothing drawn.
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
		/// <summary>
		/// Layer names come from this fixed table, not from the project's layer settings as in
		/// Unity.
		/// </summary>
		public static int NameToLayer(string name) { int i = Array.IndexOf(s_Names, name); return string.IsNullOrEmpty(name) ? -1 : i; }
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
		public static bool fullScreen { get { return s_Full; } set { s_Full = value; } }
		public static Resolution currentResolution => new Resolution { width = s_Width, height = s_Height, refreshRate = 60 };
		/// <summary>
		/// The list is always these three modes, whereas Unity lists the modes that the monitor
		/// supports.
		/// </summary>
		public static Resolution[] resolutions => new[]
		{
			new Resolution { width = 1280, height = 720, refreshRate = 60 },
			new Resolution { width = 1600, height = 900, refreshRate = 60 },
			new Resolution { width = 1920, height = 1080, refreshRate = 60 },
		};
		/// <summary>
		/// The new size takes effect at once here, whereas Unity applies the switch when the
		/// current frame ends.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) { s_Width = width; s_Height = height; s_Full = fullscreen; }
		/// <summary>
		/// The preferred refresh rate is ignored.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { SetResolution(width, height, fullscreen); }
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
		public static int antiAliasing { get; set; }
		public static int masterTextureLimit { get; set; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
