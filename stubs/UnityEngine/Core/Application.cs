// Stand-in for UnityEngine.Application and UnityEngine.SceneManagement: level loading through
// EngineLoop.SceneBuilder, platform facts of a Linux player, Quit as a flag.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, NaCl = 12, LinuxPlayer = 13,
		FlashPlayer = 15, LinuxEditor = 16, WebGLPlayer = 17, MetroPlayerX86 = 18, WSAPlayerX86 = 18, MetroPlayerX64 = 19,
		WSAPlayerX64 = 19, MetroPlayerARM = 20, WSAPlayerARM = 20, WP8Player = 21, BlackBerryPlayer = 22, TizenPlayer = 23,
		PSP2 = 24, PS4 = 25, PSM = 26, XboxOne = 27, SamsungTVPlayer = 28, WiiU = 30, tvOS = 31, Switch = 32
	}
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }

	public static class Application
	{
		internal static string s_LoadedLevelName = "";

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void Log(string message, string stack, LogType type) { if (logMessageReceived != null) logMessageReceived(message, stack, type); }

		public static void LoadLevel(string name) { EngineLoop.RequestLoad(name); }
		public static void LoadLevel(int index) { LoadLevel(EngineLoop.LevelName(index)); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation { m_Scene = name };
			EngineLoop.s_AsyncLoads.Add(op);
			return op;
		}
		public static AsyncOperation LoadLevelAsync(int index) => LoadLevelAsync(EngineLoop.LevelName(index));
		public static string loadedLevelName => s_LoadedLevelName;

		/// <summary>
		/// These values are fixed here: platform is always LinuxPlayer, isPlaying is always true
		/// and systemLanguage is always English, where Unity reports the running platform, play
		/// state and user language.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static bool isPlaying => true;
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static void Quit() { EngineLoop.OnQuit(); }

		public static string version { get; set; } = "1.0";
		public static int targetFrameRate { get; set; } = -1;
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// This class is empty here, unlike Unity's SceneManager, which loads and queries scenes.
	/// </summary>
	public static class SceneManager
	{
	}
}
