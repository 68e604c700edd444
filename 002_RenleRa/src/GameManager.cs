/*
 * Persistent singleton that drives the game's scene transitions. Most public Start methods run a
 * coroutine that resets the time scale, usually fades the music and a black screen out, then loads
 * a scene through a level loader whose callback sets up the new scene, fades back in and restores
 * player input. The black screen is marked DontDestroyOnLoad, so the same object can fade back in
 * after the load. GameStateManager's state is the shared guard: Starting blocks repeated launches,
 * Playing is set once a level runs, and GameOver is set by the fade-out used for restarts. The
 * class also computes a weighted completion ratio and holds debug helpers that build a fully
 * unlocked save and quick-launch a level.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GameManager : Singleton<GameManager> {
	
	/// <summary>
	/// Serializable so the nested settings appear in the Unity inspector on this component;
	/// DEBUG_StartQuickLaunchCampaignLevel reads the quick launch group to build a one-level debug
	/// campaign.
	/// </summary>
	[System.Serializable]
	public class DebugProperties
	{
		[System.Serializable]
		public class QuickLaunchProperties
		{
			/// <summary>
			/// Level details prefab that becomes the single level of the generated debug world.
			/// </summary>
			public GameObject forceLevelDetails;
			/// <summary>
			/// When false, the quick launch clears every upgrade flag that the generated unlocked
			/// save had set to true.
			/// </summary>
			public bool upgradeAllStations;
			/// <summary>
			/// Also decides the skins: single-player mode gives player 2 the first CPU skin.
			/// </summary>
			public GameMode gameMode;
			/// <summary>
			/// Index into shipManager.ships; it must lie within that collection or the quick launch
			/// throws.
			/// </summary>
			public int shipIndex;
			public GameDifficulty difficulty;
		}
		
		public QuickLaunchProperties quickLaunchProperties;
		
		// General.
		public bool enableAttractMode;
		public bool skipMissionComplete;
		public bool showThanksForPlayingAfterCompletingWorld;
		public bool quitToTitleAfterDeath;
		public bool skipSaveSelection;
		
		// Force set player health.
		public bool fullHealthAtStartOfEachLevel;
	}
	
	public static readonly float FixedTimeStep = 1.0f / 60.0f;
	/// <summary>
	/// The three weights add up to about 1.0, so full completion in every category gives a
	/// CalculateCompletion result of about 1.0.
	/// </summary>
	private static readonly float MacGuffinsCompletionWeight = 0.7f;
	private static readonly float WorldsCompletionWeight = 0.1f;
	private static readonly float ShipBadgesCompletionWeight = 0.2f;
	
	/// <summary>
	/// Fade time used by the short FadeOutToScreen overload and by the RestartCurrentLevel overload
	/// that takes no fade time.
	/// </summary>
	private static readonly float DefaultFadeToScreenTime = 5.0f;
	
	public GameManager.DebugProperties debugProperties;
	
	/// <summary>
	/// Transitions instantiate a new black screen and a new level loader each time; the loader's
	/// LoadLevel takes a scene name and a callback that sets up objects found in the newly loaded
	/// scene.
	/// </summary>
	public GameObject blackScreenPrefab;
	public GameObject levelLoaderPrefab;
	
    /// <summary>
    /// Supplies the world list, the tutorial and attract mode worlds, and the MacGuffin maximum
    /// used for completion.
    /// </summary>
    public WorldManager worldManager;
	/// <summary>
	/// Supplies the ship list used by attract mode, debug launches, CurrentShip and the badge
	/// maximum.
	/// </summary>
	public ShipManager shipManager;
	
	/// <summary>
	/// Coroutines started by this manager run on this object, so keeping the object alive lets them
	/// continue through the scene loads they trigger.
	/// </summary>
	void Awake()
	{
		// Make game manager essentially global.
		DontDestroyOnLoad(gameObject);
	}
	
	#region Game Events
	
	/// <summary>
	/// Fades by default; StartTitleScreen(false) switches scenes without a black screen.
	/// </summary>
	public void StartTitleScreen()
	{
		StartTitleScreen(true);
	}
	
	public void StartTitleScreen(bool showFade)
	{
		StartCoroutine(startTitleScreenCoroutine(showFade));
	}
	
	private IEnumerator startTitleScreenCoroutine(bool showFade)
	{
		// Stop time dilation (from dying)
		TimeManager.ResetTimeScale();
		
		// Stop locked player input (from dying/skipping cutscenes)
		Controls.ResetPlayerInputEnabled();
		
		// Transition.
		BlackScreenController blackScreenController = null;
		// Without a fade there is no yield, so the whole coroutine runs at once inside
		// StartCoroutine and the scene load starts in the same call.
		if(showFade)
		{
			GameObject blackScreen = Instantiate(blackScreenPrefab) as GameObject;
			DontDestroyOnLoad(blackScreen);
			blackScreenController = blackScreen.GetComponent<BlackScreenController>();
		}
		
		// Music fades whether or not the black screen is shown.
		AudioManager.SharedInstance.FadeOut(BlackScreenController.DefaultFadeTime);
		
		if(showFade)
		{
			yield return blackScreenController.FadeOut(BlackScreenController.DefaultFadeTime);
		}
		
		// Unlike the other transitions, the title screen is loaded with Application.LoadLevel
		// directly rather than through the level loader.
		GameStateManager.SharedInstance.currentState = GameState.Start;
		Application.LoadLevel("TitleScreen");
		
		if(showFade)
		{
			blackScreenController.FadeIn();
		}
	}
	
	public void StartIntroCutscene()
	{
		StartCoroutine(startIntroCutsceneCoroutine());
	}
	
	private IEnumerator startIntroCutsceneCoroutine()
	{
		// Stop time dilation (from skipping cutscenes)
		TimeManager.ResetTimeScale();
		
		AudioManager.SharedInstance.FadeOut(BlackScreenController.DefaultFadeTime);
		
		GameObject blackScreen = (GameObject) Instantiate(blackScreenPrefab);
		DontDestroyOnLoad(blackScreen);
		BlackScreenController blackScreenController = blackScreen.GetComponent<BlackScreenController>();
		yield return blackScreenController.FadeOut(BlackScreenController.DefaultFadeTime);

		GameObject levelLoader = (GameObject) Instantiate(levelLoaderPrefab);
		// The black screen is destroyed in the callback instead of being faded back in, and input
		// is restored once the cutscene scene has loaded.
		levelLoader.GetComponent<LevelLoaderController>().LoadLevel("IntroCutscene", () => {
			Destroy(blackScreen);
			Controls.ResetPlayerInputEnabled();
		});
	}
	
	public void StartEndingCutscene()
	{
		StartCoroutine(startEndingCutsceneCoroutine());
	}
	
	private IEnumerator startEndingCutsceneCoroutine()
	{	
		// Stop time dilation (from skipping cutscenes)
		TimeManager.ResetTimeScale();
		
		AudioManager.SharedInstance.FadeOut(BlackScreenController.DefaultFadeTime);
		
		GameObject blackScreen = (GameObject) Instantiate(blackScreenPrefab);
		DontDestroyOnLoad(blackScreen);
		BlackScreenController blackScreenController = blackScreen.GetComponent<BlackScreenController>();
		yield return blackScreenController.FadeOut(BlackScreenController.DefaultFadeTime);
		
		GameObject levelLoader = (GameObject) Instantiate(levelLoaderPrefab);
		// Same sequence as the intro cutscene, with the EndingCutscene scene.
		levelLoader.GetComponent<LevelLoaderController>().LoadLevel("EndingCutscene", () => {
			Destroy(blackScreen);
			Controls.ResetPlayerInputEnabled();
		});
	}
	
	/// <summary>
	/// No fade and no coroutine. The callback finds the CreditsController in the Credits scene and
	/// passes returnToCampaign on; the callback throws if the scene has no such controller.
	/// </summary>
	public void StartCredits(bool returnToCampaign)
	{
		// Stop time dilation (from skipping cutscenes)
		TimeManager.ResetTimeScale();
		
		GameObject levelLoader = (GameObject) Instantiate(levelLoaderPrefab);
		levelLoader.GetComponent<LevelLoaderController>().LoadLevel("Credits", () => {
			CreditsController creditsController = FindObjectOfType(typeof(CreditsController)) as CreditsController;
			creditsController.returnToCampaign = returnToCampaign;
			Controls.ResetPlayerInputEnabled();
		});
	}
	
	/// <summary>
	/// Reuses the hub coroutine with campaign defaults of -1, Normal, no resume and no unlock
	/// sequence. These are applied only if the loaded scene has an object tagged
	/// CampaignSelectMenu.
	/// </summary>
	public void StartCharacterSelectMenu(bool showFadeOut = true, bool fadeMusic = false)
	{
		StartCoroutine(startHubMenuCoroutine("CharacterSelectMenu", showFadeOut, fadeMusic, -1, GameDifficulty.Normal, false, false));
	}
	
	public void StartCampaignSelectMenu(bool fadeMusic, int defaultWorld, GameDifficulty defaultDifficulty, bool canShowResume, bool showUnlockSequence)
	{
		StartCoroutine(startHubMenuCoroutine("CampaignSelectMenu", true, fadeMusic, defaultWorld, defaultDifficulty, canShowResume, showUnlockSequence));
	}
	
	private IEnumerator startHubMenuCoroutine(string levelName, bool showFadeOut, bool fadeMusic, int defaultCampaignIndex, GameDifficulty defaultDifficulty, bool canShowResume, bool showUnlockSequence)
	{
		GameStateManager.SharedInstance.currentState = GameState.Start;
		
		// Stop time dilation (from network problems)
		TimeManager.ResetTimeScale();
		
		// Transition.
		BlackScreenController blackScreenController = null;
		// When showFadeOut is false the controller stays null, the load starts without waiting,
		// and the callback skips FadeIn.
		if(showFadeOut)
		{
			GameObject blackScreen = Instantiate(blackScreenPrefab) as GameObject;
			DontDestroyOnLoad(blackScreen);
			blackScreenController = blackScreen.GetComponent<BlackScreenController>();
			
			// Music fades only when showFadeOut and fadeMusic are both true.
			if(fadeMusic)
			{
				AudioManager.SharedInstance.FadeOut(BlackScreenController.DefaultFadeTime);
			}
			yield return blackScreenController.FadeOut(BlackScreenController.DefaultFadeTime);
		}
		
		GameObject levelLoader = Instantiate(levelLoaderPrefab) as GameObject;
		levelLoader.GetComponent<LevelLoaderController>().LoadLevel(levelName, () =>
		{
			// The defaults are copied only if the new scene contains an object tagged
			// CampaignSelectMenu; otherwise they are dropped.
			GameObject campaignSelectMenu = GameObject.FindGameObjectWithTag("CampaignSelectMenu");
			if(campaignSelectMenu != null)
			{
				CampaignSelectMenuController campaignSelectMenuController = campaignSelectMenu.GetComponent<CampaignSelectMenuController>();
				campaignSelectMenuController.defaultCampaignIndex = defaultCampaignIndex;
				campaignSelectMenuController.defaultDifficulty = defaultDifficulty;
				campaignSelectMenuController.canShowResume = canShowResume;
				campaignSelectMenuController.showUnlockAnimation = showUnlockSequence;
			}
			
			if(showFadeOut)
			{
				blackScreenController.FadeIn();
			}
			Controls.ResetPlayerInputEnabled();
		});
	}
	
	/// <summary>
	/// Campaign entry point: starts at options.startLevelNumber with the interstitial enabled.
	/// </summary>
	public void StartGame(CampaignLaunchOptions options)
	{
		if(GameStateManager.SharedInstance.currentState == GameState.Starting)
		{
			// We've already started the game. Either we're in the middle of loading the first level, or we've already loaded it.
			return;
		}
		
		GameStateManager.SharedInstance.currentState = GameState.Starting; // Prevent multiple calls to this...
		StartCampaignLevel(options, options.startLevelNumber, null, null, true);
	}

	/// <summary>
	/// levelNumber is 1-based. loadProperties and additionalOptions may be null, as StartGame,
	/// attract mode and quick launch pass.
	/// </summary>
	public void StartCampaignLevel(CampaignLaunchOptions launchOptions, int levelNumber = 1, CampaignLevelLoadProperties loadProperties = null, AdditionalLevelOptions additionalOptions = null, bool showInterstitial = true)
	{
		StartCoroutine(startCampaignLevelCoroutine(launchOptions, levelNumber, loadProperties, additionalOptions, showInterstitial));
	}

	private IEnumerator startCampaignLevelCoroutine(CampaignLaunchOptions launchOptions, int levelNumber, CampaignLevelLoadProperties loadProperties, AdditionalLevelOptions additionalOptions, bool showInterstitial)
	{
		// Stop time dilation (from campaign select dialogs).
		TimeManager.ResetTimeScale();
		
		// Lock player input until the level is loaded and ready to go.
		Controls.ResetPlayerInputEnabled();
		// The reset comes first so the flag ends up false; the load callback sets it back to true
		// only as its last step.
		Controls.playerInputEnabled = false;
		
		// Transition.
		GameObject blackScreen = Instantiate(blackScreenPrefab) as GameObject;
		DontDestroyOnLoad(blackScreen);
		BlackScreenController blackScreenController = blackScreen.GetComponent<BlackScreenController>();
		AudioManager.SharedInstance.FadeOut(BlackScreenController.DefaultFadeTime);
        AudioManager.SharedInstance.Mute(BlackScreenController.DefaultFadeTime);
		yield return blackScreenController.FadeOut(BlackScreenController.DefaultFadeTime);
		
		// The interstitial is skipped for the tutorial world or when showInterstitial is false, as
		// attract mode and quick launch pass. After a death restart it is shown without animation.
		if(showInterstitial && launchOptions.world != worldManager.tutorialWorld)
		{
			bool animateInterstitial = true;
			if(additionalOptions != null && additionalOptions.restartAfterDeath)
			{
				animateInterstitial = false;
			}
			
			yield return blackScreenController.DisplayInterstitialUI(launchOptions, levelNumber, animateInterstitial);
		}
		
		GameStateManager.SharedInstance.currentState = GameState.Starting; // Prevent restarting the level from being interrupted by fade-out screens...
		GameObject levelLoader = Instantiate(levelLoaderPrefab) as GameObject;
		// The callback sets up the campaign controller before the level details and ship exist,
		// starts the level only after both are placed, and sets Playing before LevelLoadedEvent is
		// raised.
		levelLoader.GetComponent<LevelLoaderController>().LoadLevel("Level", () =>
		{
			// Setup campaign levels.
			CampaignLevelController campaignLevelController = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();
			campaignLevelController.Setup(launchOptions, levelNumber, loadProperties, additionalOptions);
			
			// Instantiate level details.
			GameObject levelDetails = Instantiate(launchOptions.world.levels[levelNumber-1].levelDetailsPrefab) as GameObject;
			LevelLayout levelLayout = levelDetails.GetComponent<LevelLayout>();
			levelLayout.Layout(launchOptions.difficulty);
			
			// Instantiate player ship
            Instantiate(launchOptions.ship.shipPrefab, Vector3.zero, Quaternion.identity);

            // Set ship variant
            GameObject ship = GameObject.FindWithTag("Ship");
            // The ship is located by its tag, not from the Instantiate result. The crystal variant
            // is applied only if the ship type sets one and the tagged object carries
            // ShipCrystalVariants.
            if(launchOptions.ship.crystalVariant != CrystalType.None && ship.GetComponent<ShipCrystalVariants>() != null)
            {
                ship.GetComponent<ShipCrystalVariants>().SetAsVariant(launchOptions.ship.crystalVariant);
            }
            
			// Start level.
			campaignLevelController.StartLevel();
			GameStateManager.SharedInstance.currentState = GameState.Playing;
			
			// Send level started event.
			EventManager.SharedInstance.Raise(new LevelLoadedEvent(loadProperties));

            AudioManager.SharedInstance.ClearSnapshot(BlackScreenController.DefaultFadeTime);
			blackScreenController.FadeIn();
			
			// Allow player input.
			Controls.playerInputEnabled = true;
		});
	}	
	
	public void StartMissionCompleteScreen(CampaignLaunchOptions launchOptions, int currentLevelNumber, CampaignLevelLoadProperties loadProperties, LevelCompletionData levelCompletionData)
	{
		StartCoroutine(startMissionCompleteScreenCoroutine(launchOptions, currentLevelNumber, loadProperties, levelCompletionData));
	}

	private IEnumerator startMissionCompleteScreenCoroutine(CampaignLaunchOptions launchOptions, int currentLevelNumber, CampaignLevelLoadProperties loadProperties, LevelCompletionData levelCompletionData)
	{
		// Stop time dilation.
		TimeManager.ResetTimeScale();
		
		// Transition.
		GameObject blackScreen = Instantiate(blackScreenPrefab) as GameObject;
		DontDestroyOnLoad(blackScreen);
		BlackScreenController blackScreenController = blackScreen.GetComponent<BlackScreenController>();
		AudioManager.SharedInstance.FadeOut(BlackScreenController.DefaultFadeTime);
		yield return blackScreenController.FadeOut(BlackScreenController.DefaultFadeTime);
		
		GameObject levelLoader = Instantiate(levelLoaderPrefab) as GameObject;
		levelLoader.GetComponent<LevelLoaderController>().LoadLevel("MissionComplete", () =>
		{
			// Both complete screens load the same MissionComplete scene. The level version takes
			// its music from missionCompleteUI, and the campaign version takes it from
			// campaignCompleteUI.
			MissionCompleteManager.SharedSceneInstance.StartMissionComplete(launchOptions, currentLevelNumber, loadProperties, levelCompletionData);
			AudioManager.SharedInstance.PlayTracks(MissionCompleteManager.SharedSceneInstance.missionCompleteUI.GetComponent<NormalLevelMissionCompleteController>().musicTracks, BlackScreenController.DefaultFadeTime);
			blackScreenController.FadeIn();
			Controls.ResetPlayerInputEnabled();
		});
	}
	
	public void StartCampaignCompleteScreen(CampaignLaunchOptions launchOptions, CampaignCompletionData campaignCompletionData)
	{
		StartCoroutine(startCampaignCompleteScreenCoroutine(launchOptions, campaignCompletionData));
	}

	private IEnumerator startCampaignCompleteScreenCoroutine(CampaignLaunchOptions launchOptions, CampaignCompletionData campaignCompletionData)
	{
		// Stop time dilation (from campaign select dialogs).
		TimeManager.ResetTimeScale();

		// Transition.
		GameObject blackScreen = Instantiate(blackScreenPrefab) as GameObject;
		DontDestroyOnLoad(blackScreen);
		BlackScreenController blackScreenController = blackScreen.GetComponent<BlackScreenController>();
		AudioManager.SharedInstance.FadeOut(BlackScreenController.DefaultFadeTime);
		yield return blackScreenController.FadeOut(BlackScreenController.DefaultFadeTime);
		
		GameObject levelLoader = Instantiate(levelLoaderPrefab) as GameObject;
		levelLoader.GetComponent<LevelLoaderController>().LoadLevel("MissionComplete", () =>
		{
			MissionCompleteManager.SharedSceneInstance.StartCampaignComplete(launchOptions, campaignCompletionData);
			AudioManager.SharedInstance.PlayTracks(MissionCompleteManager.SharedSceneInstance.campaignCompleteUI.GetComponent<BossLevelMissionCompleteController>().musicTracks, BlackScreenController.DefaultFadeTime);
			blackScreenController.FadeIn();
			Controls.ResetPlayerInputEnabled();
		});
	}
	
	public void StartAttractMode()
	{
		// Same Starting guard as StartGame, so attract mode cannot begin while a launch is loading
		// or already loaded.
		if(GameStateManager.SharedInstance.currentState == GameState.Starting)
		{
			// We've already started the game. Either we're in the middle of loading the first level, or we've already loaded it.
			return;
		}

		GameStateManager.SharedInstance.currentState = GameState.Starting; // Prevent multiple calls to this...
		// Clears the selected skins, forces two-player mode, then launches level 1 of the attract
		// world with the first ship on Normal and no interstitial.
		PlayerManager.SharedInstance.GetComponent<PlayerSkinManager>().ClearSelectedPlayerSkins();
		GameStateManager.SharedInstance.currentGameMode = GameMode.Mode2P;
		CampaignLaunchOptions launchOptions = new CampaignLaunchOptions(worldManager.attractModeWorld, shipManager.ships.First(), GameDifficulty.Normal, 1);
		StartCampaignLevel(launchOptions, 1, null, null, false);
	}
	
	public void StartThanksForPlayingDeath()
	{
		StartCoroutine(startThanksForPlayingCoroutine(ThanksForPlayingController.Message.Death));
	}
	
	public void StartThanksForPlayingVictory()
	{
		StartCoroutine(startThanksForPlayingCoroutine(ThanksForPlayingController.Message.Victory));
	}
	
	/// <summary>
	/// Loads ThanksForPlaying and passes the Death or Victory message to the controller found in
	/// that scene.
	/// </summary>
	private IEnumerator startThanksForPlayingCoroutine(ThanksForPlayingController.Message message)
	{
		// Stop time dilation (from campaign select dialogs).
		TimeManager.ResetTimeScale();

		// Transition.
		GameObject blackScreen = Instantiate(blackScreenPrefab) as GameObject;
		DontDestroyOnLoad(blackScreen);
		BlackScreenController blackScreenController = blackScreen.GetComponent<BlackScreenController>();
		AudioManager.SharedInstance.FadeOut(BlackScreenController.DefaultFadeTime);
		yield return blackScreenController.FadeOut(BlackScreenController.DefaultFadeTime);
		
		GameObject levelLoader = Instantiate(levelLoaderPrefab) as GameObject;
		levelLoader.GetComponent<LevelLoaderController>().LoadLevel("ThanksForPlaying", () =>
		{
			ThanksForPlayingController thanksForPlayingController = FindObjectOfType(typeof(ThanksForPlayingController)) as ThanksForPlayingController;
			thanksForPlayingController.Setup(message);
			blackScreenController.FadeIn();
			Controls.ResetPlayerInputEnabled();
		});
	}
	
	public void RestartCurrentLevel(CampaignLaunchOptions launchOptions, int levelNumber, CampaignLevelLoadProperties levelLoadProperties, bool restartingAfterDeath)
	{
		RestartCurrentLevel(launchOptions, levelNumber, levelLoadProperties, DefaultFadeToScreenTime, restartingAfterDeath);
	}
	
	/// <summary>
	/// A death restart builds AdditionalLevelOptions with restartAfterDeath set, so the
	/// interstitial is not animated; otherwise null is passed. Music is slowed over the fade, and
	/// the level then restarts with the interstitial.
	/// </summary>
	public void RestartCurrentLevel(CampaignLaunchOptions launchOptions, int levelNumber, CampaignLevelLoadProperties levelLoadProperties, float fadeTime, bool restartingAfterDeath)
	{
		AdditionalLevelOptions additionalOptions = null;
		if(restartingAfterDeath)
		{
			additionalOptions = new AdditionalLevelOptions();
			additionalOptions.restartAfterDeath = true;
		}
		
		FadeOutToScreen(fadeTime, true, () => {
			StartCampaignLevel(launchOptions, levelNumber, levelLoadProperties, additionalOptions, true);
		});
	}
	
	/// <summary>
	/// Uses the default fade time with no music slowdown and no music fade.
	/// </summary>
	public void FadeOutToScreen(System.Action completionHandler)
	{
		FadeOutToScreen(DefaultFadeToScreenTime, false, false, completionHandler);
	}
	
	public void FadeOutToScreen(float fadeTime, bool slowDownMusic, System.Action completionHandler)
	{
		FadeOutToScreen(fadeTime, slowDownMusic, false, completionHandler);
	}
	
	public void FadeOutToScreen(float fadeTime, bool slowDownMusic, bool fadeOutMusic, System.Action completionHandler)
	{
		StartCoroutine(fadeOutToScreen(fadeTime, slowDownMusic, fadeOutMusic, completionHandler));
	}
	
	private IEnumerator fadeOutToScreen(float fadeTime, bool slowDownMusic, bool fadeOutMusic, System.Action completionHandler)
	{
		// GameOver is set before any waiting; a restart then moves the state to Starting and
		// Playing.
		GameStateManager.SharedInstance.currentState = GameState.GameOver;
		
		if(slowDownMusic)
		{
			AudioManager.SharedInstance.SlowDown(fadeTime);
		}
		
		if(fadeOutMusic)
		{
			// Interrupted after a level is completed...
			AudioManager.SharedInstance.FadeOut(fadeTime);
		}
		
		// Unlike the transition black screens, this one is not passed to DontDestroyOnLoad.
		GameObject blackScreen = Instantiate(blackScreenPrefab) as GameObject;
		BlackScreenController blackScreenController = blackScreen.GetComponent<BlackScreenController>();
		yield return blackScreenController.FadeOut(fadeTime);
		
		// The handler is optional and runs only after the fade has finished.
		if(completionHandler != null)
		{
			completionHandler();
		}
	}
	#endregion
	
	/// <summary>
	/// Matches the GetCleanName result of the tagged ship's parent against each ship prefab name
	/// and returns null when none matches. It needs a Ship-tagged object that has a parent.
	/// </summary>
	public Ship CurrentShip()
	{
		GameObject ship = GameObject.FindWithTag("Ship");
		string currentShipPrefabName = ship.transform.parent.GetCleanName();
		foreach(Ship currentShip in GameManager.SharedInstance.shipManager.ships)
		{
			if(currentShip.shipPrefab.name == currentShipPrefabName)
			{
				return currentShip;
			}
		}
		
		return null;
	}
	
	#region Completion Calculation
	/// <summary>
	/// Weighted sum of three ratios. For example, 14 of 20 MacGuffins gives 0.49, 2 of 4 worlds
	/// gives 0.05 and 3 of 12 badges gives 0.05, for a total of 0.59. A zero maximum makes the
	/// float division yield NaN or infinity, and counts above the maximums push the result past
	/// 1.0.
	/// </summary>
	public float CalculateCompletion(int numberOfMacGuffinsAcquired, int numberOfWorldsCompleted, int numberOfShipBadgesEarned)
	{
		int totalNumberOfMacGuffinsAvailable;
		int totalNumberOfWorlds;
		int totalNumberOfShipBadgesAvailable;
		GetCompletionMaximums(out totalNumberOfMacGuffinsAvailable, out totalNumberOfWorlds, out totalNumberOfShipBadgesAvailable);
		
		float completionRatio = (float) numberOfMacGuffinsAcquired / (float) totalNumberOfMacGuffinsAvailable * MacGuffinsCompletionWeight;
		completionRatio += (float) numberOfWorldsCompleted / (float) totalNumberOfWorlds * WorldsCompletionWeight;
		completionRatio += (float) numberOfShipBadgesEarned / (float) totalNumberOfShipBadgesAvailable * ShipBadgesCompletionWeight;
		return completionRatio;
	}
	
	public void GetCompletionMaximums(out int totalNumberOfMacGuffinsAvailable, out int totalNumberOfWorlds, out int totalNumberOfShipBadgesAvailable)
	{
		totalNumberOfMacGuffinsAvailable = worldManager.MaximumNumberOfMacGuffinsAvailableInGame();
		totalNumberOfWorlds = worldManager.worlds.Length;
		// For example, 3 badge-awarding ships across 4 worlds give a badge maximum of 12.
		totalNumberOfShipBadgesAvailable = shipManager.NumberOfShipsThatAwardBadges() * totalNumberOfWorlds; // One badge per ship per world.
	}
	#endregion
	
	#region Debug
	/// <summary>
	/// Fills only saveSlot1, with a fully unlocked slot.
	/// </summary>
	public static UserSaveData DEBUG_GenerateUnlockedUserSaveData(params int[] saveSlotsIndexes)
	{
		UserSaveData userSaveData = new UserSaveData();
		
		// Armed and dangerous!
		userSaveData.saveSlot1 = DEBUG_GenerateUnlockedSaveSlot();
		
		return userSaveData;
	}
	
	/// <summary>
	/// Needs GameManager.SharedInstance with its world and ship managers already assigned. Every
	/// level of every world is saved as completed on Normal, each ship gets world completion data
	/// for each world, and all upgrade flags are set.
	/// </summary>
	public static SaveSlot DEBUG_GenerateUnlockedSaveSlot()
	{
		SaveSlot saveSlot = new SaveSlot();
		
		// Global
		saveSlot.globalData.introCutsceneComplete = true;
		saveSlot.globalData.tutorialComplete = true;
		
		// Worlds
		foreach(World world in Singleton<GameManager>.SharedInstance.worldManager.worlds)
		{
			for(int i=0; i<world.levels.Length; ++i)
			{
				int numberOfMacGuffins = 0;
				// For a 5-level world, levels 1 to 4 get the per-level maximum and level 5 gets
				// none.
				if(i < world.levels.Length - 1) // Don't give boss level mac guffins
				{
					numberOfMacGuffins = MacGuffinDistribution.MaximumNumberOfMacGuffinsPerLevel;
				}
				// Level numbers are saved 1-based, as i+1.
				saveSlot.SaveLevelCompletedData(world.prefix, i+1, GameDifficulty.Normal, numberOfMacGuffins, 10000);
			}
			
			// Ship badges
			foreach(Ship ship in Singleton<GameManager>.SharedInstance.shipManager.ships)
			{
				saveSlot.SaveWorldCompletedData(world.prefix, GameDifficulty.Normal, ship, 1);
			}
		}
		
		// Ships
		saveSlot.globalData.selectedUpgrades.turrets = true;
		saveSlot.globalData.selectedUpgrades.shield = true;
		saveSlot.globalData.selectedUpgrades.engine = true;
		saveSlot.globalData.selectedUpgrades.yamato = true;
		saveSlot.globalData.selectedUpgrades.divorcedShip = true;
		saveSlot.globalData.selectedUpgrades.rotatingShip = true;
		saveSlot.globalData.selectedUpgrades.powerShip = true;
		saveSlot.globalData.selectedUpgrades.metalShip = true;
		saveSlot.globalData.selectedUpgrades.beamShip = true;
		
		return saveSlot;
	}

	public void DEBUG_StartQuickLaunchCampaignLevel() 
	{
		// Replaces the user save data with the unlocked version before selecting slot 0, so the
		// quick launch starts from a fully unlocked save.
		SaveDataManager.SharedInstance.DEBUG_ForceSetUserSaveData(DEBUG_GenerateUnlockedUserSaveData());
		SaveDataManager.SharedInstance.SetCurrentSaveSlot(0);
		
		// Runs after the slot is selected and clears the nine upgrade flags that the unlocked save
		// turned on.
		if(debugProperties.quickLaunchProperties.upgradeAllStations == false)
		{
			SaveSlot saveSlot = SaveDataManager.SharedInstance.currentSaveSlot;
			saveSlot.globalData.selectedUpgrades.turrets = false;
			saveSlot.globalData.selectedUpgrades.shield = false;
			saveSlot.globalData.selectedUpgrades.engine = false;
			saveSlot.globalData.selectedUpgrades.yamato = false;
			saveSlot.globalData.selectedUpgrades.divorcedShip = false;
			saveSlot.globalData.selectedUpgrades.rotatingShip = false;
			saveSlot.globalData.selectedUpgrades.powerShip = false;
			saveSlot.globalData.selectedUpgrades.metalShip = false;
			saveSlot.globalData.selectedUpgrades.beamShip = false;
		}
		
		GameStateManager.SharedInstance.currentGameMode = debugProperties.quickLaunchProperties.gameMode;
		// In single-player mode player 2 gets the first CPU skin; otherwise both players take the
		// first player skin.
		if(debugProperties.quickLaunchProperties.gameMode == GameMode.Mode1P)
		{
			PlayerSkinManager playerSkinGenerator = Singleton<PlayerManager>.SharedInstance.GetComponent<PlayerSkinManager>();
			playerSkinGenerator.SelectPlayerSkin(playerSkinGenerator.playerSkins[0], PlayerNumber.Player1);
			playerSkinGenerator.SelectPlayerSkin(playerSkinGenerator.CPUSkins[0], PlayerNumber.Player2);
		} else
		{
			PlayerSkinManager playerSkinGenerator = Singleton<PlayerManager>.SharedInstance.GetComponent<PlayerSkinManager>();
			playerSkinGenerator.SelectPlayerSkin(playerSkinGenerator.playerSkins[0], PlayerNumber.Player1);
			playerSkinGenerator.SelectPlayerSkin(playerSkinGenerator.playerSkins[0], PlayerNumber.Player2);
		}
		
		// Wraps forceLevelDetails in a one-level world named DEBUG and starts its level 1 without
		// an interstitial, using the ship at shipIndex and the configured difficulty.
		CampaignLaunchOptions launchOptions = new CampaignLaunchOptions(new World("DEBUG", "DEBUG", null, new[] { new Level("DEBUG", this.debugProperties.quickLaunchProperties.forceLevelDetails) }), shipManager.ships[Singleton<GameManager>.SharedInstance.debugProperties.quickLaunchProperties.shipIndex], this.debugProperties.quickLaunchProperties.difficulty, 0);
		StartCampaignLevel(launchOptions, 1, null, null, false);
	}
	#endregion
}
