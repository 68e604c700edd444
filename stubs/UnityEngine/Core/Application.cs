// Stand-in for UnityEngine.Application and UnityEngine.SceneManagement: level loading through
// EngineLoop.SceneBuilder, platform facts of a Linux player, Quit as a flag.
using System;
using System.IO;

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
		internal static int s_LoadedLevel;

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
		public static void LoadLevelAdditive(string name) { if (EngineLoop.SceneBuilder != null) EngineLoop.SceneBuilder(name); }
		public static string loadedLevelName => s_LoadedLevelName;
		public static int loadedLevel => s_LoadedLevel;
		public static int levelCount => Math.Max(1, s_LoadedLevel + 1);
		public static bool isLoadingLevel => EngineLoop.s_PendingLevel != null || EngineLoop.s_AsyncLoads.Count > 0;

		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static bool isMobilePlatform => false;
		public static bool isConsolePlatform => false;
		public static bool isWebPlayer => false;
		public static bool isFocused => true;
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static void Quit() { EngineLoop.OnQuit(); }
		public static void OpenURL(string url) { }
		public static void CaptureScreenshot(string filename) { }

		public static string persistentDataPath
		{
			get
			{
				string xdg = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
				if (string.IsNullOrEmpty(xdg)) xdg = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config");
				return Path.Combine(xdg, "unity3d", companyName, productName);
			}
		}
		public static string dataPath => AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
		public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
		public static string temporaryCachePath => Path.GetTempPath();
		public static string version { get; set; } = "1.0";
		public static string unityVersion => "5.3.4f1";
		public static string productName { get; set; } = "Game";
		public static string companyName { get; set; } = "DefaultCompany";
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal string m_Name;
		internal int m_Index;
		public string name => m_Name;
		public int buildIndex => m_Index;
		public bool isLoaded => true;
		public bool IsValid() => m_Name != null;
		public static bool operator ==(Scene a, Scene b) => a.m_Name == b.m_Name;
		public static bool operator !=(Scene a, Scene b) => a.m_Name != b.m_Name;
		public override bool Equals(object o) => o is Scene && (Scene)o == this;
		public override int GetHashCode() => m_Name == null ? 0 : m_Name.GetHashCode();
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => new Scene { m_Name = Application.loadedLevelName, m_Index = Application.loadedLevel };
		public static int sceneCount => 1;
		public static void LoadScene(string name) { Application.LoadLevel(name); }
		public static void LoadScene(int index) { Application.LoadLevel(index); }
		public static void LoadScene(string name, LoadSceneMode mode) { if (mode == LoadSceneMode.Single) Application.LoadLevel(name); else Application.LoadLevelAdditive(name); }
		public static AsyncOperation LoadSceneAsync(string name) => Application.LoadLevelAsync(name);
		public static AsyncOperation LoadSceneAsync(int index) => Application.LoadLevelAsync(index);
	}
}
