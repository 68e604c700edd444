/*
 * Runs one campaign level from start to exit. Setup stores the launch context, and StartLevel,
 * which runs once, indexes the start, exit and MacGuffin tiles from the scene's tile map. It then
 * spawns players and either parks the ship in a warp safe room or warps it straight onto the first
 * start tile. Each MacGuffinAcquired call counts a pickup, and reaching the required count opens
 * the warp exit. When the exit ends, the ship warps out, carry-over and completion data are built,
 * progress is saved, achievements are checked, and after a delay the next screen starts. Ship
 * destruction adds this attempt's time and kills to the carried properties and, unless a debug
 * flag is set, restarts the level.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Payload-free event types whose listeners react to the type alone. They mark the safe room
/// appearing and being torn down, the ship about to warp in, and end-of-level save data having
/// changed.
/// </summary>
public class WarpSafeRoomCreatedEvent : GameEvent
{}

public class WarpSafeRoomDestroyedEvent : GameEvent
{}

public class LevelWillStartEvent : GameEvent
{}

public class SaveDataUpdatedAtEndOfLevelEvent : GameEvent
{}

/// <summary>
/// Snapshot handed to the mission complete screen. The "previous" values are read from the save
/// slot before this level's result is written, so they reflect the state before the level was
/// finished.
/// </summary>
public class LevelCompletionData
{
	public int numberOfMacGuffinsCollectedInLevel;
	public int previousBestNumberOfMacGuffinsCollectedInLevel;
	public double completionTime;
	public bool completionTimeIsNewBest;
	public int previousTotalMacGuffins;
	
	public LevelCompletionData(int numberOfMacGuffinsCollectedInLevel, int previousBestNumberOfMacGuffinsCollectedInLevel, double completionTime, bool completionTimeIsNewBest, int previousTotalMacGuffins)
	{
		this.numberOfMacGuffinsCollectedInLevel = numberOfMacGuffinsCollectedInLevel;
		this.previousBestNumberOfMacGuffinsCollectedInLevel = previousBestNumberOfMacGuffinsCollectedInLevel;
		this.completionTime = completionTime;
		this.completionTimeIsNewBest = completionTimeIsNewBest;
		this.previousTotalMacGuffins = previousTotalMacGuffins;
	}
}

public class CampaignLevelController : MonoBehaviour
{
	public GameObject warpSafeRoomPrefab;
	public GameObject blackScreenPrefab;
	
	/// <summary>
	/// Null until StartLevel reads it from the LevelDetails object.
	/// </summary>
	public LevelTileMap tileMap { get; private set; }
	
	/// <summary>
	/// Counts pickups in this level only; the world-wide total is accumulated separately in
	/// generateLevelLoadProperties.
	/// </summary>
	public int numberOfMacGuffinsAcquired { get; private set; }
	
	public CampaignLaunchOptions launchOptions { get; private set; }
	public int currentLevelNumber { get; private set; }
	public CampaignLevelLoadProperties levelLoadProperties { get; private set; }
	public AdditionalLevelOptions additionalLevelOptions { get; private set; }
	
	/// <summary>
	/// Set by the first StartLevel call so the tile position lists are not filled a second time.
	/// </summary>
	private bool levelStarted = false;
	
	/// <summary>
	/// World-space radius around the warp-in point inside which enemy spawner trigger zones are
	/// removed when removeSpawnersNearStart is set.
	/// </summary>
	private static readonly float SpawnerDeletionRadius = 20f;
	
	/// <summary>
	/// Where the safe room prefab is instantiated and the ship is first placed; warpInShip later
	/// moves the ship onto the start tile.
	/// </summary>
	private static readonly Vector3 SafeRoomSpawnPosition = new Vector3(500f, 0f, 0f);
	
	/// <summary>
	/// Seconds between the player reaching the safe room's warp triggers and the ship warping out.
	/// </summary>
	private static readonly float SafeRoomDelayBeforeWarpingOut = 0.5f;
	/// <summary>
	/// Used for the fade to black, the fade back in, and the music start in warpInShip.
	/// </summary>
	private static readonly float SafeRoomFadeDuration = 1.1f;
	
	/// <summary>
	/// Filled in StartLevel. Each public getter returns a read-only wrapper over the live list, so
	/// callers see later additions but cannot add items themselves.
	/// </summary>
	private List<Vector2> _startTilePositions;
	public IList<Vector2> startTilePositions { get { return _startTilePositions.AsReadOnly(); } }
	private List<Vector2> _exitTilePositions;
	public IList<Vector2> exitTilePositions { get { return _exitTilePositions.AsReadOnly(); } }
	private List<Vector2> _macGuffinTilePositions;
	public IList<Vector2> macGuffinTilePositions { get { return _macGuffinTilePositions.AsReadOnly(); } }
	
	private MacGuffinDistributions macGuffinDistributions;
	
	/// <summary>
	/// Object tagged "Universe". It is switched off while the safe room is shown and back on once
	/// the ship reaches the level. It is only assigned in showSafeRoom.
	/// </summary>
	private GameObject universeWind;
	
	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable ties the death handler to the component's
	/// enabled lifetime.
	/// </summary>
	void OnEnable()
	{
		EventManager.SharedInstance.AddListener<ShipDestroyedEvent>(shipDestroyedEventHandler);
	}
	
	void OnDisable()
	{
		EventManager.SharedInstance.RemoveListener<ShipDestroyedEvent>(shipDestroyedEventHandler);
	}
	
	/// <summary>
	/// Created here so the position getters return empty lists rather than failing before
	/// StartLevel runs.
	/// </summary>
	void Awake()
	{
		_startTilePositions = new List<Vector2>();
		_exitTilePositions = new List<Vector2>();
		_macGuffinTilePositions = new List<Vector2>();
	}
	
	/// <summary>
	/// Must run before StartLevel, because the warp-in, save, achievement and routing code all read
	/// these values. loadProperties can be null, and each place that reads it checks for that.
	/// </summary>
	public void Setup(CampaignLaunchOptions launchOptions, int currentLevelNumber, CampaignLevelLoadProperties loadProperties, AdditionalLevelOptions additionalLevelOptions)
	{
		this.launchOptions = launchOptions;
		this.currentLevelNumber = currentLevelNumber;
		this.levelLoadProperties = loadProperties;
		this.additionalLevelOptions = additionalLevelOptions;
	}
	
	/// <summary>
	/// Expects exactly one scene object tagged LevelDetails that carries LevelLayout,
	/// MacGuffinDistributions and LevelDetailsContainer. A second call only logs an error and
	/// returns.
	/// </summary>
	public void StartLevel()
	{
		if (levelStarted)
		{
			Debugger.LogError("LEVEL ALREADY STARTED");
			return;
		}
		
		levelStarted = true;
		
		var levelDetails = GameObject.FindWithTag("LevelDetails");
		tileMap = levelDetails.GetComponent<LevelLayout>().tileMap;
		macGuffinDistributions = levelDetails.GetComponent<MacGuffinDistributions>();
		
		// Attributes are bit flags, so a single tile can land in several lists; for example, a
		// tile flagged Start and Exit is added to both.
		foreach (TileMapItem<GameObject> tileMapItem in tileMap)
		{
			var currentLevelTileWorldObject = tileMapItem.content;
			var currentLevelTileProperties = currentLevelTileWorldObject.GetComponent<LevelTileProperties>();
			var currentAttributes = currentLevelTileProperties.attributes;
			
			if ((currentAttributes & LevelTileAttribute.Start) != 0)
				_startTilePositions.Add(currentLevelTileProperties.tilePosition);
			if ((currentAttributes & LevelTileAttribute.Exit) != 0)
				_exitTilePositions.Add(currentLevelTileProperties.tilePosition);
			
			if ((currentAttributes & LevelTileAttribute.MacGuffin) != 0)
				_macGuffinTilePositions.Add(currentLevelTileProperties.tilePosition);
		}
			
		// Players are spawned before anything looks up the object tagged "Ship", which both
		// showSafeRoom and warpInShip rely on.
		PlayerManager.SharedInstance.SpawnPlayers();

		// Input stays off until showSafeRoom turns it back on, or until the end of the intro
		// sequence in warpInShip.
		Controls.playerInputEnabled = false;
		Camera.main.orthographicSize = CameraTarget.DefaultOrthographicSize;
		
		// Level 1 never shows the safe room even when the flag is set. For example, level 3 with
		// showWarpSafeRoom goes to the safe room, while level 1 warps straight in.
		if (levelDetails.GetComponent<LevelDetailsContainer>().startupProperties.showWarpSafeRoom && currentLevelNumber > 1)
			showSafeRoom();
		else
			warpInShip();
	}
	
	private void showSafeRoom()
	{
		universeWind = GameObject.FindWithTag("Universe");
		universeWind.SetActive(false);
		
		var warpSafeRoom = Instantiate(warpSafeRoomPrefab, SafeRoomSpawnPosition, Quaternion.identity) as GameObject;
		// warpTriggersTriggeredEventHandler removes this subscription before acting, so the exit
		// sequence starts only once per room.
		warpSafeRoom.GetComponent<WarpSafeRoomController>().WarpTriggersTriggeredEvent += warpTriggersTriggeredEventHandler;
		
		var playerShip = GameObject.FindWithTag("Ship");
		playerShip.GetComponent<Transform>().position = SafeRoomSpawnPosition;
		
		Controls.playerInputEnabled = true;
		
		var cameraFollow = GameObject.FindWithTag("CameraMount").GetComponent<CameraFollow>();
		// Snapping keeps the camera from panning across from its old position to the safe room.
		cameraFollow.SnapToCurrentTargetPosition();
		
		StartCoroutine(CoroutineUtilities.WaitForNextFrame(delegate
		{
			foreach (var player in PlayerManager.SharedInstance.AllPlayers)
				player.GetComponent<PlayerAnimator>().PlayerBubbleGrow();
		}));
		
		EventManager.SharedInstance.Raise(new WarpSafeRoomCreatedEvent());
	}
	
	/// <summary>
	/// Chains timed steps: a 0.5 s wait, the ship warp-out, a 1.1 s fade to black, then two nested
	/// 0.5 s timers (1 s in black). Only after that does the ship move into the level, the room get
	/// destroyed and the screen fade back in over 1.1 s.
	/// </summary>
	private void exitWarpSafeRoom(GameObject warpSafeRoom)
	{
		Controls.playerInputEnabled = false;
		
		CoroutineTimer.RunTimer(SafeRoomDelayBeforeWarpingOut, this.gameObject, delegate
		{
			var shipWarp = GameObject.FindWithTag("Ship").GetComponent<WarpInOut>();
			shipWarp.WarpOut(false, WarpInOut.WarpOutType.SafeRoom, delegate
			{
				var blackScreen = Instantiate(blackScreenPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				blackScreen.GetComponent<BlackScreenController>().FadeOut(SafeRoomFadeDuration, false, delegate
				{
					CoroutineTimer.RunTimer(0.5f, this.gameObject, delegate
					{
						CoroutineTimer.RunTimer(0.5f, this.gameObject, delegate
						{
							// Velocity is cleared before warpInShip repositions the ship, so
							// motion from the safe room does not carry into the level.
							GameObject.FindWithTag("Ship").GetComponent<Rigidbody>().velocity = Vector3.zero;
							warpInShip();
							universeWind.SetActive(true);
							
							// The room is destroyed only after the ship has been moved out of it.
							Destroy(warpSafeRoom);
							
							EventManager.SharedInstance.Raise(new WarpSafeRoomDestroyedEvent());
							
							blackScreen.GetComponent<BlackScreenController>().FadeIn(SafeRoomFadeDuration, true);
						});
					});
				});
			});
		});
	}
	
	/// <summary>
	/// Uses only the first start tile, so the level needs at least one tile flagged Start;
	/// otherwise indexing startTilePositions[0] fails.
	/// </summary>
	private void warpInShip()
	{
		var tileAtStartPosition = tileMap.ContentAtTilePosition(startTilePositions[0]);
		var playerShip = GameObject.FindWithTag("Ship");
		
		Vector3 shipWarpInPosition = tileAtStartPosition.GetComponent<StartTile>().startPosition;
		// Takes x and y from the start tile but keeps the ship's own depth.
		shipWarpInPosition.z = playerShip.transform.position.z;
		
		var levelDetailsContainer = GameObject.FindWithTag("LevelDetails").GetComponent<LevelDetailsContainer>();
		if (levelDetailsContainer.startupProperties.removeSpawnersNearStart)
		{
			// The mask 1 << layer index limits the query to the ShipTriggerZones layer. Each
			// matching collider tagged EnemySpawner is disabled at once, because Unity's Destroy
			// only takes effect at the end of the frame.
			var spawnerZoneColliders = Physics.OverlapSphere(shipWarpInPosition, SpawnerDeletionRadius, 1 << LayerMask.NameToLayer("ShipTriggerZones"));
			foreach (var collider in spawnerZoneColliders)
			{
				if (collider.CompareTag("EnemySpawner"))
				{
					collider.enabled = false;
					Destroy(collider.gameObject);
				}
			}
		}
		
		playerShip.transform.position = shipWarpInPosition;
		
		var shipWarp = playerShip.GetComponent<WarpInOut>();
		// When the warp-in effect will play, the ship is hidden first so it is not visible before
		// WarpIn reveals it.
		if (levelDetailsContainer.startupProperties.showShipWarpIn)
			shipWarp.HideObject();
		
		CameraFollow cameraFollow = GameObject.FindWithTag("CameraMount").GetComponent<CameraFollow>();
		cameraFollow.SnapToCurrentTargetPosition();
		
		AudioManager.SharedInstance.PlayTracks(levelDetailsContainer.musicProperties.possibleTracks, SafeRoomFadeDuration);
		
		EventManager.SharedInstance.Raise(new LevelWillStartEvent());
		
		// The intro text and warp-in begin 1 second after this point.
		CoroutineTimer introSequence = new CoroutineTimer(1f);
		introSequence.Start(gameObject, delegate
		{
			// Intro lines take precedence over the level name. The name line is the world name
			// followed by the number, and the subtitle comes from levels[currentLevelNumber - 1]
			// because level numbers start at 1.
			if (levelDetailsContainer.missionTextProperties.introLinesKeys.Length > 0)
			{
				SceneSingleton<MissionTextDisplayController>.SharedSceneInstance.DisplayText(
					Localizer.SharedInstance.GetStringValue(levelDetailsContainer.missionTextProperties.introLinesKeys));
			}
			else if (levelDetailsContainer.missionTextProperties.showLevelName)
			{
				string[] textToDisplay =  {
					string.Format("{0} {1}", Localizer.SharedInstance.GetStringValue(launchOptions.world.displayNameKey), currentLevelNumber),
					Localizer.SharedInstance.GetStringValue(launchOptions.world.levels[currentLevelNumber - 1].levelSubtitleKey)
				};
				SceneSingleton<MissionTextDisplayController>.SharedSceneInstance.DisplayText(textToDisplay);
			}
			
			// Callback order: the warp-in finishes (or is skipped), then the optional
			// StartOfLevelSequence runs, then finalSequenceHandler switches to Playing and
			// re-enables input.
			var warpInFinishedHandler = new Action(delegate
			{
				var finalSequenceHandler = new Action(delegate
				{
					cameraFollow.following++;
					GameStateManager.SharedInstance.currentState = GameState.Playing;
					Controls.playerInputEnabled = true;
					
					if (GameStateManager.SharedInstance.currentGameMode == GameMode.Mode1P && launchOptions.world == GameManager.SharedInstance.worldManager.tutorialWorld)
					{
						// only bubble the first player in the tutorial
						var player1 = PlayerManager.SharedInstance.GetPlayerByNumber(PlayerNumber.Player1);
						player1.GetComponent<PlayerAnimator>().PlayerBubbleGrow();
					}
					else
					{
						foreach (var player in PlayerManager.SharedInstance.AllPlayers)
							player.GetComponent<PlayerAnimator>().PlayerBubbleGrow();
					}
				});
				
				var startOfLevelSequence = GameObject.FindWithTag("LevelDetails").GetComponent<StartOfLevelSequence>();
				if (startOfLevelSequence != null)
					startOfLevelSequence.StartSequence(finalSequenceHandler);
				else
					finalSequenceHandler();
			});
			
			if (levelDetailsContainer.startupProperties.showShipWarpIn)
				shipWarp.WarpIn(true, warpInFinishedHandler);
			else
				warpInFinishedHandler();
		});
	}

	/// <summary>
	/// Raises an event carrying the new count. The exit opens only on the call where the count
	/// equals the required number, so later pickups do not recreate it. The all-rescued text shows
	/// when the count reaches the per-level maximum, but not if that is also the required count.
	/// For example, with 3 required and a maximum of 5, pickup 3 opens the exit and pickup 5 shows
	/// the text.
	/// </summary>
	public void MacGuffinAcquired()
	{
		numberOfMacGuffinsAcquired++;
		
		EventManager.SharedInstance.Raise(new MacGuffinAcquiredEvent(numberOfMacGuffinsAcquired));

		if (numberOfMacGuffinsAcquired == macGuffinDistributions.numberOfRequiredMacGuffins)
		{
			var endOfLevelSequence = GameObject.FindWithTag("LevelDetails").GetComponent<EndOfLevelSequence>();
			if (endOfLevelSequence != null)
				endOfLevelSequence.StartSequence(createWarpExit);
			else
				createWarpExit();
		}
		else if (numberOfMacGuffinsAcquired == MacGuffinDistribution.MaximumNumberOfMacGuffinsPerLevel)
			SceneSingleton<MissionTextDisplayController>.SharedSceneInstance.DisplayText(Localizer.SharedInstance.GetStringValue("MissionText.AllFriendsRescuedLine1"), Localizer.SharedInstance.GetStringValue("MissionText.AllFriendsRescuedLine2"));
	}
	
	/// <summary>
	/// Opens the exit without any pickup count check.
	/// </summary>
	public void ManuallyCreateWarpExit()
	{
		createWarpExit();
	}
	
	/// <summary>
	/// Does nothing when the level has no Exit tile, and uses only the first one. Registering
	/// warpExitEndedHandler is what links the exit ending to the end-of-level flow.
	/// </summary>
	void createWarpExit()
	{
		if (exitTilePositions.Count > 0)
		{
			var tileAtExitPosition = tileMap.ContentAtTilePosition(exitTilePositions[0]);
			var exitTileComponent = tileAtExitPosition.GetComponent<ExitTile>();
			exitTileComponent.CreateWarpExit();
			exitTileComponent.warpExit.GetComponent<WarpExitController>().warpExitEndedDelegate = warpExitEndedHandler;
			EventManager.SharedInstance.Raise(new WarpExitCreatedEvent(tileAtExitPosition, exitTileComponent.warpExit));
		}
	}
	
	/// <summary>
	/// Raises the count to 5 when it is lower and this is not the world's last level. It then runs
	/// the end-of-level flow directly, without a warp exit.
	/// </summary>
	public void DEBUG_ManuallyTriggerWarpExit()
	{
		if (numberOfMacGuffinsAcquired < 5
			&& currentLevelNumber < launchOptions.world.levels.Length)
		{
			numberOfMacGuffinsAcquired = 5;
		}
		warpExitEndedHandler();
	}
	
	/// <summary>
	/// Order matters here. Carry-over data, completion data and the save slot's previous maxima are
	/// all gathered before endOfLevelSaveOperation writes this level. That way "previous best",
	/// "new best" and the achievement threshold checks compare against the save state from before
	/// the level. The next screen starts 2 seconds after the warp-out completes.
	/// </summary>
	private void warpExitEndedHandler()
	{
		Controls.playerInputEnabled = false;
		
		var levelDetails = GameObject.FindWithTag("LevelDetails").GetComponent<LevelDetailsContainer>();
		
		var outroLines = levelDetails.missionTextProperties.outroLinesKeys;
		if (outroLines.Length > 0)
		{
			SceneSingleton<MissionTextDisplayController>.SharedSceneInstance.DisplayText(Localizer.SharedInstance.GetStringValue(outroLines));
		}
		var shipWarp = GameObject.FindWithTag("Ship").GetComponent<WarpInOut>();
		shipWarp.WarpOut(true, WarpInOut.WarpOutType.Normal, delegate
		{
			var nextLevelLoadProperties = generateLevelLoadProperties(levelLoadProperties);
			var completionData = generateLevelCompletionData();
			var campaignCompletionData = generateCampaignCompletionData(nextLevelLoadProperties);
			
			var currentSaveSlot = SaveDataManager.SharedInstance.currentSaveSlot;
			var previousMaximumNumberOfMacGuffins = currentSaveSlot.GetMaximumNumberOfMacGuffinsCollected();
			var previousUniqueShipBadges = currentSaveSlot.GetTotalNumberOfUniqueShipBadgesEarned();
			
			endOfLevelSaveOperation(nextLevelLoadProperties);
			
			endOfLevelAchievementCheck(previousMaximumNumberOfMacGuffins, previousUniqueShipBadges);
			
			CoroutineTimer.RunTimer(2f, this.gameObject, delegate
			{
				handleLevelCompletion(nextLevelLoadProperties, completionData, campaignCompletionData);
			});
		});
	}
	
	/// <summary>
	/// The tutorial world only marks the tutorial complete. A world listed in worldManager.worlds
	/// records the level result, and then either records world completion and clears resume data,
	/// or stores resume data pointing at the next level. Any other world changes nothing, yet the
	/// update event is still raised and no write happens.
	/// </summary>
	private void endOfLevelSaveOperation(CampaignLevelLoadProperties nextLevelLoadProperties)
	{
		bool shouldSaveSaveData = false;
		
		if (launchOptions.world == GameManager.SharedInstance.worldManager.tutorialWorld)
		{
			shouldSaveSaveData = true;
			SaveDataManager.SharedInstance.currentSaveSlot.globalData.tutorialComplete = true;
		}
		else if (Array.Exists(GameManager.SharedInstance.worldManager.worlds, (World world) => launchOptions.world == world))
		{
			shouldSaveSaveData = true;
			SaveDataManager.SharedInstance.currentSaveSlot.SaveLevelCompletedData(launchOptions.world.prefix, currentLevelNumber,
				launchOptions.difficulty, numberOfMacGuffinsAcquired, SceneSingleton<LevelStatistics>.SharedSceneInstance.elapsedLevelTime);
			
			// For a 5-level world, finishing level 5 satisfies 5 >= 5 and records world
			// completion.
			if (currentLevelNumber >= launchOptions.world.levels.Length)
			{
				SaveDataManager.SharedInstance.currentSaveSlot.SaveWorldCompletedData(launchOptions.world.prefix,
					launchOptions.difficulty, launchOptions.ship, launchOptions.startLevelNumber);
				SaveDataManager.SharedInstance.currentSaveSlot.globalData.resumeData = null;
			}
			else
			{
				SaveDataManager.SharedInstance.currentSaveSlot.globalData.resumeData = new ResumeSaveData(
				launchOptions.world.prefix, launchOptions.ship.id, launchOptions.difficulty, launchOptions.startLevelNumber, currentLevelNumber + 1, nextLevelLoadProperties);
			}
		}		
		
		EventManager.SharedInstance.Raise(new SaveDataUpdatedAtEndOfLevelEvent());
		
		if (shouldSaveSaveData)
		{
			// Errors reported by the write callback are rethrown from inside that callback.
			SaveDataManager.SharedInstance.WriteUserSaveData(exception =>
			{
				if (exception != null)
				{
					throw exception;
				}
			});
		}
	}
	
	/// <summary>
	/// Collects per-level achievement IDs for a single unlock call at the end. The ship-badge and
	/// rescue-all achievements are unlocked immediately. They go to PlayerAll when the threshold is
	/// first crossed in this level, and to Player1 otherwise. For example, with 4 badge ships, 3
	/// badges before the level and 4 after gives PlayerAll.
	/// </summary>
	private void endOfLevelAchievementCheck(int previousMaximumNumberOfMacGuffins, int previousUniqueShipBadges)
	{
		var list = new List<string>();
		if (launchOptions.world == GameManager.SharedInstance.worldManager.tutorialWorld)
		{
			list.Add(AchievementID.FinishTutorial);
		}
		else if (Array.Exists(GameManager.SharedInstance.worldManager.worlds, (World world) => launchOptions.world == world))
		{
			if (GameStateManager.SharedInstance.currentGameMode == GameMode.Mode2P)
				list.Add(AchievementID.FinishLevel2P);
			else if (GameStateManager.SharedInstance.currentGameMode == GameMode.Mode1P || GameStateManager.SharedInstance.currentGameMode == GameMode.Mode1PSavant)
				list.Add(AchievementID.FinishLevel1P);
			
			var saveSlot = SaveDataManager.SharedInstance.currentSaveSlot;
			if (saveSlot.GetTotalNumberOfUniqueShipBadgesEarned() >= GameManager.SharedInstance.shipManager.NumberOfShipsThatAwardBadges())
			{
				PlayerNumber playerNumber;
				if (previousUniqueShipBadges < GameManager.SharedInstance.shipManager.NumberOfShipsThatAwardBadges())
					playerNumber = PlayerNumber.PlayerAll;
				else
					playerNumber = PlayerNumber.Player1;
				AchievementManager.UnlockAchievement(AchievementID.EarnOneOfEachShipBadge, playerNumber);
			}
			
			if (saveSlot.GetMaximumNumberOfMacGuffinsCollected() >= GameManager.SharedInstance.worldManager.MaximumNumberOfMacGuffinsAvailableInGame())
			{
				PlayerNumber playerNumber;
				if (previousMaximumNumberOfMacGuffins < GameManager.SharedInstance.worldManager.MaximumNumberOfMacGuffinsAvailableInGame())
					playerNumber = PlayerNumber.PlayerAll;
				else
					playerNumber = PlayerNumber.Player1;
				AchievementManager.UnlockAchievement(AchievementID.RescueAllFriends, playerNumber);
			}
			
			var campaignLevelAchievementTracker = GetComponent<CampaignLevelAchievementTracker>();
			
			var playerShip =  GameObject.FindWithTag("Ship");
			// Achievements that depend on the ship are skipped when no active object tagged "Ship"
			// exists.
			if (GameObjectUtilities.NotNullAndActive(playerShip))
			{
				var shipController = playerShip.GetComponent<ShipController>();
				
				// Requires the last level of a run that started at level 1, non-null carried
				// properties, and no crystal socketed in earlier levels or in this one.
				if (currentLevelNumber >= launchOptions.world.levels.Length && launchOptions.startLevelNumber == 1
					&& levelLoadProperties != null && !levelLoadProperties.crystalSocketed && !campaignLevelAchievementTracker.crystalSocketed)
				{
					list.Add(AchievementID.FinishCampaignWithoutPowerups);
				}
				if (!shipController.hasTakenDamage)
				{
					list.Add(AchievementID.FinishLevelNoDamage);
				}
			}
			if (!campaignLevelAchievementTracker.playersHaveCollided)
			{
				list.Add(AchievementID.FinishLevelWithoutCrossingPaths);
			}
			if (campaignLevelAchievementTracker.allCloudsRemoved)
				list.Add(AchievementID.RemoveAllFogFromLevel);
		}
		
		AchievementManager.UnlockEndOfLevelAchievements(list, PlayerNumber.PlayerAll);
	}
	
	/// <summary>
	/// Routes to the next screen. The tutorial's last level goes to campaign select. Another
	/// world's last level goes to the debug thanks screen or the campaign complete screen. Any
	/// earlier level goes to the mission complete screen, or straight to the next level when
	/// skipMissionComplete is set.
	/// </summary>
	void handleLevelCompletion(CampaignLevelLoadProperties nextLevelLoadProperties, LevelCompletionData levelCompletionData, CampaignCompletionData campaignCompletionData)
	{
		if (currentLevelNumber >= launchOptions.world.levels.Length)
		{
			if (launchOptions.world == GameManager.SharedInstance.worldManager.tutorialWorld)
				GameManager.SharedInstance.StartCampaignSelectMenu(true, 1, launchOptions.difficulty, false, false);
			else
			{
				if (GameManager.SharedInstance.debugProperties.showThanksForPlayingAfterCompletingWorld)
					GameManager.SharedInstance.FadeOutToScreen(GameManager.SharedInstance.StartThanksForPlayingVictory);
				else
					GameManager.SharedInstance.StartCampaignCompleteScreen(launchOptions, campaignCompletionData);
			}
		}
		else
		{
			if (GameManager.SharedInstance.debugProperties.skipMissionComplete)
				GameManager.SharedInstance.StartCampaignLevel(launchOptions, currentLevelNumber + 1, nextLevelLoadProperties, null, true);
			else
				GameManager.SharedInstance.StartMissionCompleteScreen(launchOptions, currentLevelNumber, nextLevelLoadProperties, levelCompletionData);
		}
	}
	
	/// <summary>
	/// Builds the properties carried into the next level. Totals are this level's values plus the
	/// previous ones, so 3 MacGuffins here after 7 earlier gives 10. It also records ship health,
	/// powerups, presents, crystals and crowbars.
	/// </summary>
	CampaignLevelLoadProperties generateLevelLoadProperties(CampaignLevelLoadProperties previousLoadProperties)
	{
		var loadProperties = new CampaignLevelLoadProperties();
		
		loadProperties.numberOfMacGuffinsAcquiredInWorld = numberOfMacGuffinsAcquired;
		loadProperties.elapsedTimeInWorld = SceneSingleton<LevelStatistics>.SharedSceneInstance.elapsedLevelTime;
		loadProperties.totalEnemiesDestroyed = SceneSingleton<LevelStatistics>.SharedSceneInstance.enemiesDestroyed;
		if (previousLoadProperties != null)
		{
			loadProperties.numberOfMacGuffinsAcquiredInWorld += previousLoadProperties.numberOfMacGuffinsAcquiredInWorld;
			loadProperties.elapsedTimeInWorld += previousLoadProperties.elapsedTimeInWorld;
			loadProperties.totalEnemiesDestroyed += previousLoadProperties.totalEnemiesDestroyed;
			loadProperties.crystalSocketed = previousLoadProperties.crystalSocketed;
		}
		var campaignLevelAchievementTracker = GetComponent<CampaignLevelAchievementTracker>();
		// crystalSocketed only ever goes from false to true across levels; once set, it stays set
		// for the rest of the run.
		loadProperties.crystalSocketed = loadProperties.crystalSocketed || campaignLevelAchievementTracker.crystalSocketed;
		
		var shipGameObject = GameObject.FindWithTag("Ship");
		loadProperties.shipHealth = shipGameObject.GetComponent<HealthAndDamageNew>().health;
		
		var shipController = shipGameObject.GetComponent<ShipController>();
		
		foreach (var controlStation in shipController.controlStations)
		{
			var controlStationComponent = controlStation.GetComponent<ControlStation>();
			// Only control stations holding a non-empty crystal grouping are carried over, keyed
			// by their unique control ID.
			if (!controlStationComponent.currentCrystalGrouping.IsEmpty())
			{
				loadProperties.AddPowerup(controlStationComponent.uniqueControlID, controlStationComponent.currentCrystalGrouping);
			}
		}
		
		foreach (Transform presentTransform in shipController.presentsFolderTransform)
		{
			var present = presentTransform.GetComponent<PresentController>();
			// Presents of any type other than Crystal or Crowbar are not carried over.
			if (present.presentType == PresentController.PresentType.Crystal)
			{
				loadProperties.AddPresent(present.targetPlayerNumber, presentTransform.position);
			}
			else if (present.presentType == PresentController.PresentType.Crowbar)
			{
				loadProperties.AddCrowbarPresent(present.targetPlayerNumber, presentTransform.position);
			}
		}
		
		foreach (Transform crystalTransform in shipController.crystalsFolderTransform)
		{
			var crystalController = crystalTransform.GetComponent<CrystalController>();
			// Children without a CrystalController, and crystals in any state other than Loose or
			// Held, are skipped.
			if (crystalController != null)
			{
				if (crystalController.itemState == ItemState.Loose || crystalController.itemState == ItemState.Held)
					loadProperties.AddCrystal(crystalTransform.position, crystalController.crystalType);
			}
		}
		
		foreach (Transform crowbarTransform in shipController.crowbarsFolderTransform)
		{
			loadProperties.AddCrowbar(crowbarTransform.position);
		}
		
		return loadProperties;
	}
	
	/// <summary>
	/// Easy difficulty never counts as a new best time; on Easy the save slot is not even
	/// consulted.
	/// </summary>
	LevelCompletionData generateLevelCompletionData()
	{
		LevelCompletionData completionData = new LevelCompletionData(
			numberOfMacGuffinsAcquired,
			SaveDataManager.SharedInstance.currentSaveSlot.GetMaximumNumberOfMacGuffinsCollectedInLevel(launchOptions.world.prefix, currentLevelNumber),
			SceneSingleton<LevelStatistics>.SharedSceneInstance.elapsedLevelTime,
			launchOptions.difficulty == GameDifficulty.Easy ? false : SaveDataManager.SharedInstance.currentSaveSlot.IsBestCompletionTimeInLevel(launchOptions.world.prefix, currentLevelNumber, launchOptions.difficulty, SceneSingleton<LevelStatistics>.SharedSceneInstance.elapsedLevelTime),
			SaveDataManager.SharedInstance.currentSaveSlot.GetMaximumNumberOfMacGuffinsCollected()
		);
		
		return completionData;
	}
	
	/// <summary>
	/// Returns null unless the current level number equals the world's level count. The badge flag
	/// is set if any world's save data already has at least as many badges as there are
	/// badge-awarding ships. The world totals come from loadProperties, which already include this
	/// level.
	/// </summary>
	CampaignCompletionData generateCampaignCompletionData(CampaignLevelLoadProperties loadProperties)
	{
		if (currentLevelNumber != launchOptions.world.levels.Length)
			return null;
		
		var campaignData = SaveDataManager.SharedInstance.currentSaveSlot.campaignData;
		
		bool finalPlayerEarnedNewBadge = false;
		for (int i = 0; i < GameManager.SharedInstance.worldManager.worlds.Length; i++)
		{
			var world = GameManager.SharedInstance.worldManager.worlds[i];
			var worldData = campaignData.GetWorldData(world.prefix, false);
			if (worldData.TotalNumberOfShipBadges() >= GameManager.SharedInstance.shipManager.NumberOfShipsThatAwardBadges())
				finalPlayerEarnedNewBadge = true;
		}
		
		var completionTime = SceneSingleton<LevelStatistics>.SharedSceneInstance.elapsedLevelTime;
		// Read before this level's world completion is written, so it reflects whether the world
		// had been completed on an earlier run.
		var worldEarnedHighCompletionBadge = SaveDataManager.SharedInstance.currentSaveSlot.campaignData.GetWorldData(launchOptions.world.prefix, false).IsWorldCompleted();
		
		var completionTimeIsNewBest = false;
		if (launchOptions.difficulty != GameDifficulty.Easy)
			completionTimeIsNewBest = SaveDataManager.SharedInstance.currentSaveSlot.IsBestCompletionTimeInLevel(launchOptions.world.prefix, currentLevelNumber, launchOptions.difficulty, completionTime);
		
		var campaignCompletionData = new CampaignCompletionData(completionTime, loadProperties.elapsedTimeInWorld, completionTimeIsNewBest, loadProperties.numberOfMacGuffinsAcquiredInWorld,
			loadProperties.totalEnemiesDestroyed, GameObject.FindWithTag("LevelDetails").GetComponent<ThemeController>().campaignCompleteSpaceBG,
                                                               worldEarnedHighCompletionBadge, finalPlayerEarnedNewBadge);
		
		return campaignCompletionData;
	}
	
	/// <summary>
	/// Adds this failed attempt's time and kills to the same properties object that is passed into
	/// the restart, so world totals include every attempt. When the properties are null, nothing is
	/// accumulated.
	/// </summary>
	private void shipDestroyedEventHandler(ShipDestroyedEvent e)
	{
		if (levelLoadProperties != null)
		{
			levelLoadProperties.elapsedTimeInWorld += SceneSingleton<LevelStatistics>.SharedSceneInstance.elapsedLevelTime;
			levelLoadProperties.totalEnemiesDestroyed += SceneSingleton<LevelStatistics>.SharedSceneInstance.enemiesDestroyed;
		}
		
		if (GameManager.SharedInstance.debugProperties.quitToTitleAfterDeath)
			GameManager.SharedInstance.FadeOutToScreen(GameManager.SharedInstance.StartThanksForPlayingDeath);
		else
			GameManager.SharedInstance.RestartCurrentLevel(launchOptions, currentLevelNumber, levelLoadProperties, true);
	}
	
	/// <summary>
	/// Unsubscribing first means a repeated trigger from the same room cannot start the exit
	/// sequence twice.
	/// </summary>
	private void warpTriggersTriggeredEventHandler(GameObject warpSafeRoom)
	{
		warpSafeRoom.GetComponent<WarpSafeRoomController>().WarpTriggersTriggeredEvent -= warpTriggersTriggeredEventHandler;
		exitWarpSafeRoom(warpSafeRoom);
	}
}
