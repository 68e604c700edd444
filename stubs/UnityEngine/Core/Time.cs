// Stand-in for UnityEngine.Time: simulated clock advanced by EngineLoop.FixedStep each frame.
namespace UnityEngine
{
	public static class Time
	{
		static float s_Time, s_Unscaled, s_TimeScale = 1f, s_FixedDelta = 1f / 60f;
		static int s_Frame;
		internal static float s_FixedTime, s_LevelLoadTime;
		internal static bool s_InFixed;

		public static float time => s_InFixed ? s_FixedTime : s_Time;
		/// <summary>
		/// Every frame here lasts exactly EngineLoop.FixedStep of simulated time, scaled by
		/// timeScale, whereas Unity measures the real time that each frame took.
		/// </summary>
		public static float deltaTime => s_InFixed ? s_FixedDelta : EngineLoop.FixedStep * s_TimeScale;
		public static float smoothDeltaTime => deltaTime;
		public static float unscaledTime => s_Unscaled;
		public static float unscaledDeltaTime => EngineLoop.FixedStep;
		public static float realtimeSinceStartup => s_Unscaled;
		public static float fixedDeltaTime { get { return s_FixedDelta; } set { s_FixedDelta = value; } }
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value < 0f ? 0f : value; } }
		public static int frameCount => s_Frame;
		public static float timeSinceLevelLoad => s_Time - s_LevelLoadTime;

		internal static void Advance(float step)
		{
			s_Time += step * s_TimeScale;
			s_Unscaled += step;
			s_Frame++;
		}
		internal static void ResetAll()
		{
			s_Time = s_Unscaled = s_FixedTime = s_LevelLoadTime = 0f;
			s_TimeScale = 1f;
			s_FixedDelta = 1f / 60f;
			s_Frame = 0;
			s_InFixed = false;
		}
	}
}
