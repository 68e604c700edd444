using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The scenes the code loads by name, each built from the project's controller it centres on,
/// with plain new objects in its inspector fields. No scene files and no art.
/// </summary>
public static partial class SceneTable
{
	public static void Install()
	{
		EngineLoop.SceneBuilder = Build;
	}

	public static void Build(string name)
	{
		Console.WriteLine("Scene: " + name);
		switch (name)
		{
			case "Logo":
				Prefabs.SceneObject("ShowLogo", null, typeof(ShowLogoController));
				break;
			case "GamepadRecommended":
				Prefabs.SceneObject("GamepadRecommended", null, typeof(CanvasGroup), typeof(ShowGamepadRecommended));
				break;
			case "InitialLoading":
				Prefabs.SceneObject("InitialLoading", null, typeof(InitialLoading));
				break;
			case "TitleScreen":
				buildTitleScreen();
				break;
			case "CharacterSelectMenu":
				buildCharacterSelectMenu();
				break;
			case "CampaignSelectMenu":
				buildCampaignSelectMenu();
				break;
			case "Level":
				buildLevel();
				buildLevelDebug();
				break;
			case "MissionComplete":
				buildMissionComplete();
				break;
			case "IntroCutscene":
				buildIntroCutscene();
				break;
			case "EndingCutscene":
				buildEndingCutscene();
				break;
			case "Credits":
				buildCredits();
				break;
			case "ThanksForPlaying":
				buildThanksForPlaying();
				break;
			default:
				Console.WriteLine("Scene not in the table: " + name);
				break;
		}
	}

	// Each scene's objects are built in its own file beside this one.
	static partial void buildCharacterSelectMenu();
	static partial void buildCampaignSelectMenu();
	static partial void buildLevel();
	static partial void buildMissionComplete();
	static partial void buildIntroCutscene();
	static partial void buildEndingCutscene();
	static partial void buildCredits();
	static partial void buildThanksForPlaying();

	/// <summary>
	/// The first scene: the bootstrap with the components that boot beside it; the global objects
	/// (the game manager and the audio managers) come from GlobalInitializationController.
	/// </summary>
	public static void BuildFirstScene()
	{
		Console.WriteLine("Scene: Bootstrap");
		GameObject managers = Prefabs.Make("GlobalObjects", typeof(GameManager), typeof(AudioSource), typeof(Animator), typeof(AudioManager), typeof(GUIAudioManager), typeof(AxisButtonHandler), typeof(EventSystem), typeof(ControllerInputModule), typeof(SteamStatisticsAndAchievements), typeof(PlayerManager), typeof(PlayerSkinManager), typeof(PowerupPrefabManager));
		GameManager gameManager = managers.GetComponent<GameManager>();
		gameManager.blackScreenPrefab = Prefabs.Make("BlackScreen", typeof(CanvasGroup), typeof(BlackScreenController));
		gameManager.levelLoaderPrefab = Prefabs.Make("LevelLoader", typeof(LevelLoaderController));
		gameManager.debugProperties.quickLaunchProperties.forceLevelDetails = null;
		campaignData(managers);
		levelDesigns(managers);
		attractModeDesign(managers);
		// These two destroy their own object once they have run, so each has one of its own.
		Prefabs.SceneObject("GlobalInitialization", delegate(GameObject gameObject)
		{
			gameObject.GetComponent<GlobalInitializationController>().initializationObjects = new GameObject[] { managers, diskActivityIndicator(), superModalManager() };
		}, typeof(GlobalInitializationController));
		Prefabs.SceneObject("PlatformSpecificInitialization", null, typeof(PlatformSpecificInitialization));
		Prefabs.SceneObject("Bootstrap", delegate(GameObject gameObject)
		{
			gameObject.GetComponent<InitializeGoogleAnalytics>().googleAnalyticsPrefab = Prefabs.Make("GoogleAnalytics", typeof(GoogleAnalyticsV3));
		}, typeof(BootstrapController), typeof(ApplySettings), typeof(InitializeSteam), typeof(InitializeGoogleAnalytics), typeof(ControlsInit));
	}

	/// <summary>
	/// True once the title screen shows its first view.
	/// </summary>
	public static bool TitleScreenShown()
	{
		PressToPlayViewController view = UnityEngine.Object.FindObjectOfType<PressToPlayViewController>();
		return Application.loadedLevelName == "TitleScreen" && view != null && view.gameObject.activeInHierarchy;
	}
}
