/*
 * Plays the Level scene end to end. Each test boots through Game.StartLevel, advances EngineLoop
 * frame by frame and makes contacts happen by sending OnTriggerEnter by hand. The helpers find the
 * ship, its hit sphere and single tiles by tag or component. rescueFriends and finishLevel chain
 * together the usual way to win a level, and finishLevel rereads save.dat so the assertions see
 * what reached the disk. A log handler held by each instance collects errors and exceptions, and
 * most tests end by requiring none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Playing a level of the Level scene's own design (Host/LevelScene.cs), started as the game
/// starts it: GameManager.StartGame with launch options for a world and ship of the game's lists.
/// The engine stand-in simulates no physics, so each test sends OnTriggerEnter where Unity's
/// physics would (a MacGuffin or the warp exit reaching the ship's hit sphere).
/// </summary>
public class LevelTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so this list starts empty every time. The
	/// constructor registers capture, and Dispose removes it again.
	/// </summary>
	private readonly List<string> errors = new List<string>();

	public LevelTests()
	{
		Application.logMessageReceived += capture;
	}

	public void Dispose()
	{
		Application.logMessageReceived -= capture;
	}

	/// <summary>
	/// Only errors and exceptions are kept; plain logs and warnings pass through without being
	/// recorded.
	/// </summary>
	private void capture(string message, string stackTrace, LogType type)
	{
		if (type == LogType.Exception || type == LogType.Error)
		{
			errors.Add(message);
		}
	}

	private static GameObject ship()
	{
		return GameObject.FindWithTag("Ship");
	}

	private static GameObject hitSphere()
	{
		return ship().GetComponent<ShipController>().shipHitSphere;
	}

	/// <summary>
	/// Instantiate names a copy after its prefab with "(Clone)" appended, so this counts spawned
	/// instances only. Objects placed directly in the scene are not counted.
	/// </summary>
	private static int count(string name)
	{
		return UnityEngine.Object.FindObjectsOfType<Transform>().Count(delegate(Transform t) { return t.name == name + "(Clone)"; });
	}

	/// <summary>
	/// Single throws when no tile or more than one tile in the map carries T. A call therefore also
	/// checks that the level holds exactly one such tile.
	/// </summary>
	private static GameObject tileWith<T>(CampaignLevelController level) where T : Component
	{
		return level.tileMap.Cast<TileMapItem<GameObject>>().Select(delegate(TileMapItem<GameObject> item) { return item.content; }).Single(delegate(GameObject tile) { return tile.GetComponent<T>() != null; });
	}

	/// <summary>
	/// Breaks the jails, then each friend (or the given number), once it is a MacGuffin, reaches
	/// the ship's hit sphere.
	/// </summary>
	private static void rescueFriends(int friends = int.MaxValue)
	{
		// Each jail takes 1000 damage with the ship as the source, which is far beyond what the
		// test expects a jail to survive.
		foreach (JailController jail in UnityEngine.Object.FindObjectsOfType<JailController>())
		{
			jail.GetComponent<HealthAndDamageNew>().Damage(1000f, ship());
		}
		// The 60 frames give the broken jails time to release their friends as objects tagged
		// MacGuffin, which the next loop looks up.
		EngineLoop.Run(60);
		// With the default int.MaxValue, Take keeps every MacGuffin; rescueFriends(1) delivers
		// only the first one found.
		foreach (GameObject macGuffin in GameObject.FindGameObjectsWithTag("MacGuffin").Take(friends))
		{
			hitSphere().SendMessage("OnTriggerEnter", macGuffin.GetComponent<Collider>());
		}
	}

	/// <summary>
	/// A frame after the friends' rescue the ship flies into the warp exit; runs until the next
	/// scene loads and returns the save slot as written.
	/// </summary>
	private static SaveSlot finishLevel(string nextScene)
	{
		// This step lets the rescue's effects land before the warp exit is looked up. The rescue
		// test likewise steps once before it expects to find the exit.
		EngineLoop.Step();
		UnityEngine.Object.FindObjectOfType<WarpExitController>().SendMessage("OnTriggerEnter", hitSphere().GetComponent<Collider>());
		// Game.Scenes records scene builds in order, so Last is the newest build. The wait fails
		// after 60*30 frames.
		Assert.True(EngineLoop.RunUntil(delegate { return Game.Scenes.Last() == nextScene; }, 60 * 30));
		// What was written: save.dat read back from the disk.
		SaveDataManager.SharedInstance.UnloadUserSaveData();
		SaveDataManager.SharedInstance.LoadUserSaveData(delegate(Exception e) { Assert.Null(e); });
		SaveDataManager.SharedInstance.SetCurrentSaveSlot(0);
		return SaveDataManager.SharedInstance.currentSaveSlot;
	}

	[Fact]
	public void StartsTheLaidOutLevelWithThePlayersAboardTheShipAtTheStartTile()
	{
		CampaignLevelController level = Game.StartLevel(GameMode.Mode1P, 1);

		GameObject startTile = tileWith<BasicStartTile>(level);
		// A level has exactly one start position and one exit position, and each matches the
		// single tile of its kind.
		Assert.Equal(new[] { startTile.GetComponent<LevelTileProperties>().tilePosition }, level.startTilePositions);
		Assert.Equal(new[] { tileWith<BasicExitTile>(level).GetComponent<LevelTileProperties>().tilePosition }, level.exitTilePositions);
		Assert.Equal(2, level.macGuffinTilePositions.Count);
		Assert.All(level.macGuffinTilePositions, delegate(Vector2 position) { Assert.NotNull(level.tileMap.ContentAtTilePosition(position).GetComponent<JailWaveMacGuffinTileController>()); });
		Assert.Equal((Vector2)startTile.transform.position, (Vector2)ship().transform.position);
		// One human and the CPU partner, aboard.
		Assert.Equal(new[] { PlayerType.User, PlayerType.CPU }, PlayerManager.SharedInstance.AllPlayers.Select(delegate(GameObject p) { return p.GetComponent<PlayerController>().Type; }).OrderBy(delegate(PlayerType t) { return t; }));
		Assert.All(PlayerManager.SharedInstance.AllPlayers, delegate(GameObject p) { Assert.Equal(ship().GetComponent<ShipController>().shipInterior.transform, p.transform.parent); });
		Assert.NotEmpty(GameObject.FindGameObjectsWithTag("CloudRegionComponent"));
		Assert.Equal(GameState.Playing, GameStateManager.SharedInstance.currentState);
		Assert.True(Controls.playerInputEnabled);
		Assert.Empty(errors);
	}

	[Fact]
	public void EnemiesComeFromTheSpawnLordTheSpawnersAndTheJailWaves()
	{
		Game.StartLevel(GameMode.Mode2P, 1);

		// This baseline is taken before the spawn lord has had 5*60 frames to add more Shooters.
		int shooters = count("Shooter");
		EngineLoop.Run(5 * 60);
		Assert.True(count("Shooter") > shooters, "the spawn lord spends its danger points");
		// A Shooter acts: it charges at the ship and fires.
		Rigidbody shooter = GameObject.Find("Shooter(Clone)").GetComponent<Rigidbody>();
		Assert.True(EngineLoop.RunUntil(delegate { return shooter.velocity.magnitude > 29f; }, 3 * 60));
		Assert.True(EngineLoop.RunUntil(delegate { return count("ShooterBullet") > 0; }, 3 * 60));

		// A layout spawner's group comes where it stands, when the ship reaches it.
		EnemySpawnerController spawner = UnityEngine.Object.FindObjectsOfType<EnemySpawnerController>().First();
		Vector3 position = spawner.transform.position;
		spawner.SendMessage("OnTriggerEnter", hitSphere().GetComponent<Collider>());
		EngineLoop.Step();
		// Destroy takes effect at the end of the frame, hence the Step. Unity's overloaded ==
		// reports a destroyed object as null.
		Assert.True(spawner == null);
		// One or two Shooters must stand exactly where the spawner stood; its position was saved
		// beforehand because the spawner is gone by now.
		Assert.InRange(UnityEngine.Object.FindObjectsOfType<HealthAndDamageNew>().Count(delegate(HealthAndDamageNew h) { return h.name == "Shooter(Clone)" && h.transform.position == position; }), 1, 2);

		foreach (JailController jail in UnityEngine.Object.FindObjectsOfType<JailController>())
		{
			jail.GetComponent<HealthAndDamageNew>().Damage(1000f, ship());
		}
		// The 5*60+10 frames give the jail waves time to start warping enemies in.
		EngineLoop.Run(5 * 60 + 10);
		Assert.True(count("Warp") > 0, "the jail waves warp in");
		Assert.Empty(errors);
	}

	[Fact]
	public void RescuingTheRequiredFriendsBringsTheExitGuardsAndOpensTheWarpExitThatEndsTheLevelWithTheSave()
	{
		CampaignLevelController level = Game.StartLevel(GameMode.Mode2P, 1);
		List<int> acquired = new List<int>();
		// Each event carries the running total, so the list records how the total grows with every
		// friend taken aboard.
		EventManager.SharedInstance.AddListener<MacGuffinAcquiredEvent>(delegate(MacGuffinAcquiredEvent e) { acquired.Add(e.totalNumberOfMacGuffinsAcquired); });

		Assert.NotNull(UnityEngine.Object.FindObjectOfType<MacGuffinCountEnemySpawnerController>());
		rescueFriends();
		// Three friends come from the level's two MacGuffin tiles, and each acquisition raises its
		// own event: 1, then 2, then 3.
		Assert.Equal(new[] { 1, 2, 3 }, acquired);
		EngineLoop.Step();
		// The MacGuffin-count spawner removes itself once the required friends are aboard; the
		// Step lets that destruction take effect.
		Assert.Null(UnityEngine.Object.FindObjectOfType<MacGuffinCountEnemySpawnerController>());
		WarpExitController warpExit = UnityEngine.Object.FindObjectOfType<WarpExitController>();
		// The warp exit opens on the exit tile. Only x and y are compared, so depth is ignored.
		Assert.Equal((Vector2)tileWith<BasicExitTile>(level).transform.position, (Vector2)warpExit.transform.position);
		Assert.Empty(errors);

		SaveSlot saved = finishLevel("MissionComplete");
		Assert.True(MissionCompleteManager.SharedSceneInstance.missionCompleteUI.activeSelf);
		// Level 1's best of 3 friends is stored, and the resume data points to level 2 of the same
		// world.
		Assert.Equal(3, saved.GetMaximumNumberOfMacGuffinsCollectedInLevel(WorldManager.UrsaMajorPrefix, 1));
		Assert.Equal(WorldManager.UrsaMajorPrefix, saved.globalData.resumeData.worldPrefix);
		Assert.Equal(2, saved.globalData.resumeData.currentLevelNumber);
	}

	[Fact]
	public void DestroyingTheShipRestartsTheLevel()
	{
		CampaignLevelController level = Game.StartLevel(GameMode.Mode2P, 2);
		List<string> events = new List<string>();
		EventManager.SharedInstance.AddListener<ShipWillDestroyEvent>(delegate(ShipWillDestroyEvent e) { events.Add("will destroy"); });
		EventManager.SharedInstance.AddListener<ShipDestroyedEvent>(delegate(ShipDestroyedEvent e) { events.Add("destroyed"); });

		// An enemy spawned in the frame the ship dies would find no ship to aim at in its Start.
		GameObject.FindWithTag("SpawnLord").SetActive(false);
		EngineLoop.Step();
		ship().GetComponent<HealthAndDamageNew>().Damage(1000f, null);
		// Both events fire during the Damage call itself, will-destroy before destroyed, so no
		// frame has to pass before this check.
		Assert.Equal(new[] { "will destroy", "destroyed" }, events);
		// StartLevel's load was the first Level build, so a second one marks the restart. Play
		// resumes once the camera follows the ship again.
		Assert.True(EngineLoop.RunUntil(delegate { return Game.Scenes.Count(delegate(string s) { return s == "Level"; }) == 2 && GameObject.FindWithTag("CameraMount").GetComponent<CameraFollow>().following; }, 60 * 60));
		CampaignLevelController restarted = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();
		Assert.Equal(2, restarted.currentLevelNumber);
		Assert.True(restarted.additionalLevelOptions.restartAfterDeath);
		Assert.True(ship().activeSelf);
		Assert.Empty(errors);
	}

	[Fact]
	public void LayoutPlacesEveryRequiredTileOnCellsOfItsOwnAndSpendsNoMoreThanTheDangerBudget()
	{
		// Each difficulty gets a fresh Reset and a new copy of the layout prefab, so no run
		// inherits tiles from the one before.
		foreach (GameDifficulty difficulty in new[] { GameDifficulty.Easy, GameDifficulty.Normal, GameDifficulty.Hard })
		{
			Game.Reset();
			LevelLayout layout = ((GameObject)UnityEngine.Object.Instantiate(SceneTable.LevelDetailsPrefab())).GetComponent<LevelLayout>();
			layout.Layout(difficulty);

			// Tiles whose position lies outside the levelSize grid are left out of all the checks
			// below.
			List<LevelTileProperties> tiles = layout.GetComponentsInChildren<LevelTileProperties>().Where(delegate(LevelTileProperties t) { return t.tilePosition.x >= 0 && t.tilePosition.y >= 0 && t.tilePosition.x < layout.levelSize.x && t.tilePosition.y < layout.levelSize.y; }).ToList();
			Assert.Single(tiles, delegate(LevelTileProperties t) { return t.GetComponent<StartTile>() != null; });
			Assert.Single(tiles, delegate(LevelTileProperties t) { return t.GetComponent<ExitTile>() != null; });
			// The distribution 0-1-1: one tile of two friends and one of one.
			Assert.Equal(2, tiles.Count(delegate(LevelTileProperties t) { return t.GetComponent<MacGuffinTileController>() != null; }));
			// The loop adds one to every cell a tile covers. A 2x1 tile at (3,0) adds to (3,0) and
			// (4,0). Every cell must end at exactly 1, which means no gaps and no overlaps. A tile
			// reaching past the grid would throw on the array index instead.
			int[,] cover = new int[(int)layout.levelSize.x, (int)layout.levelSize.y];
			foreach (LevelTileProperties tile in tiles)
			{
				for (int x = 0; x < tile.tileSize.x; x++)
					for (int y = 0; y < tile.tileSize.y; y++)
						cover[(int)tile.tilePosition.x + x, (int)tile.tilePosition.y + y]++;
			}
			Assert.All(cover.Cast<int>(), delegate(int tilesOnCell) { Assert.Equal(1, tilesOnCell); });

			// The budget scales dangerPoints by the difficulty's factor: 20 points on Hard gives
			// 20 * 1.25 = 25.
			float budget = layout.dangerPoints * new Dictionary<GameDifficulty, float> { { GameDifficulty.Easy, 0.75f }, { GameDifficulty.Normal, 1f }, { GameDifficulty.Hard, 1.25f } }[difficulty];
			// Every spawner in the layout is priced by its enemy prefab's name through
			// DangerChart.
			float spent = layout.GetComponentsInChildren<EnemySpawnerController>().Sum(delegate(EnemySpawnerController s) { return DangerChart.GetPoints(s.enemyPrefab.name); });
			// The spend must fall within one point under the budget. With a budget of 25, anything
			// from 24 to 25 passes, and 25.5 fails.
			Assert.InRange(spent, budget - 1f, budget);
		}

		// A map too small for the start and exit tiles.
		LevelLayout tooSmall = ((GameObject)UnityEngine.Object.Instantiate(SceneTable.LevelDetailsPrefab())).GetComponent<LevelLayout>();
		tooSmall.levelSize = new Vector2(1, 1);
		// ThrowsAny accepts any exception type; the test only requires that the message mention
		// the exit.
		Assert.Contains("exit", Assert.ThrowsAny<Exception>(delegate { tooSmall.Layout(GameDifficulty.Normal); }).Message);
	}

	[Fact]
	public void TheEndOfLevelSaveAndNextScreenFollowTheLevelsPlaceInItsWorld()
	{
		// The world's last level completes the world, clears the resume data and shows the
		// campaign complete screen.
		CampaignLevelController level = Game.StartLevel(GameMode.Mode2P, 5);
		rescueFriends();
		SaveSlot saved = finishLevel("MissionComplete");
		// The world is marked completed at normal difficulty, and the resume data is cleared
		// because there is no next level to return to.
		Assert.True(saved.campaignData.GetWorldData(WorldManager.UrsaMajorPrefix).normalCompletionData.completed);
		Assert.Null(saved.globalData.resumeData);
		Assert.True(MissionCompleteManager.SharedSceneInstance.campaignCompleteUI.activeSelf);

		// The tutorial only marks itself complete and goes back to the campaign select menu.
		Game.StartLevel(GameMode.Mode2P, 1, true);
		rescueFriends();
		saved = finishLevel("CampaignSelectMenu");
		Assert.True(saved.globalData.tutorialComplete);
		Assert.Empty(saved.campaignData.worldDataMap);
	}

	[Fact]
	public void TheFriendsCounterShowsTheFriendsAboardOfThoseRequired()
	{
		Game.StartLevel(GameMode.Mode2P, 1);
		HudFriendsBarController friendsBar = UnityEngine.Object.FindObjectOfType<HudFriendsBarController>();
		// The counter reads as friends aboard over friends required. With three required and one
		// rescued it moves from 0/3 to 1/3.
		Assert.Equal("0/3", friendsBar.textMesh.text);
		rescueFriends(1);
		Assert.Equal("1/3", friendsBar.textMesh.text);
		Assert.Empty(errors);
	}

	[Fact]
	public void TheMinimapShowsAtLevelStartWithTheFriendsAndGainsTheWarpExitWhenItOpens()
	{
		Game.StartLevel(GameMode.Mode2P, 1);
		MinimapController minimap = MinimapController.SharedSceneInstance;
		Assert.False(minimap.hidden);
		Assert.True(minimap.minimapPlane.GetComponent<Renderer>().enabled);
		MapIconMacGuffinController[] friends = minimap.iconParent.GetComponentsInChildren<MapIconMacGuffinController>(true);
		// There is one icon for each MacGuffin tile, and their counts add up to the level's three
		// friends: one tile of two and one of one.
		Assert.Equal(2, friends.Length);
		Assert.Equal(3, friends.Sum(delegate(MapIconMacGuffinController icon) { return icon.numberOfMacGuffins; }));
		Assert.All(friends, delegate(MapIconMacGuffinController icon) { Assert.True(icon.plane.GetComponent<Renderer>().enabled); });
		// The warp exit's border icon appears only once the exit opens. After the rescue and a
		// Step there is exactly one.
		Assert.Empty(minimap.iconParent.GetComponentsInChildren<MapIconBasicBorderController>(true));

		rescueFriends();
		EngineLoop.Step();
		Assert.Single(minimap.iconParent.GetComponentsInChildren<MapIconBasicBorderController>(true));
		Assert.Empty(errors);
	}
}
