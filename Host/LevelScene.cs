/*
 * Builds the Level scene's objects, and the shared level content that GameManager's worlds, ships
 * and player slot point to. buildLevel creates the tagged scene objects, the camera rig, HUD, maps
 * and spawning objects. levelDesigns builds one level details prefab, one ship with its station
 * modules, one player and the powerup mappings, then assigns them to every level, ship and player
 * slot. Inside LevelDetailsPrefab a single Shooter prefab is shared by the biome's spawners, its
 * jail waves and the exit guards, so changing levelShooter changes all of them. Child objects come
 * from levelPart, which parents each part in local space and passes every added component to
 * Prefabs.Fill.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Level scene (the campaign level controller and what the level runs beside it) and a level's
/// design as its prefabs would hold it: the level details object with its tile prefabs, the biome
/// and fauna that spawn enemies, and a ship. Plain GameObjects with the project's components.
/// </summary>
public static partial class SceneTable
{
	static partial void buildLevel()
	{
		Prefabs.SceneObject("CampaignLevel", delegate(GameObject gameObject)
		{
			// The tag is set on the object that carries the campaign controller, the achievement
			// tracker and the statistics together.
			gameObject.tag = "CampaignLevel";
		}, typeof(CampaignLevelController), typeof(CampaignLevelAchievementTracker), typeof(LevelStatistics));
		Prefabs.SceneObject("CameraMount", delegate(GameObject gameObject)
		{
			gameObject.tag = "CameraMount";
			// The camera is a child of the mount, so CameraFollow moves it by moving the mount.
			// Its MainCamera tag is what Unity's Camera.main looks up.
			levelPart(gameObject, "Main Camera", typeof(Camera)).tag = "MainCamera";
		}, typeof(CameraFollow));
		levelTagged("CameraTarget", "CameraTarget", typeof(CameraTarget));
		levelTagged("CameraShaker", "CameraShaker", typeof(Animator), typeof(CameraShakerController));
		// Universe gets only its name and tag, no components.
		levelTagged("Universe", "Universe");
		Prefabs.SceneObject("MissionText", null, typeof(MissionTextDisplayController));
		Prefabs.SceneObject("ScreenEffects", delegate(GameObject gameObject)
		{
			ScreenEffects screenEffects = gameObject.GetComponent<ScreenEffects>();
			// Each effect is a child part of ScreenEffects, so all three are parented under this
			// object.
			screenEffects.redVignette = levelPart(gameObject, "RedVignette", typeof(Animation));
			screenEffects.alarmFlash = levelPart(gameObject, "AlarmFlash", typeof(Animation));
			screenEffects.underwaterVignette = levelPart(gameObject, "UnderwaterVignette");
		}, typeof(ScreenEffects));
		Prefabs.SceneObject("SpawnLord", delegate(GameObject gameObject)
		{
			gameObject.tag = "SpawnLord";
			LevelSpawnRamp ramp = gameObject.GetComponent<LevelSpawnRamp>();
			ramp.baseDangerPointAccumulationRate = 1f;
			// Both keys are built with flat tangents, so the multiplier eases from 1 at time 0 to
			// 2 at time 1 rather than rising in a straight line.
			ramp.accumulationRateMultiplierCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 2f));
			ramp.maxMacGuffinsThreshold = 10;
		}, typeof(LevelSpawnLord), typeof(LevelSpawnChooser), typeof(LevelSpawnRamp));
		levelTagged("ControlsNone", "ControlsNone", typeof(ControlsNone));
		BuildDialogBox();
		// Both icon prefabs are built once, before the map and minimap that use them. The same two
		// objects are handed to the world map and to the minimap below.
		GameObject macGuffinIcon = levelMapIcon(typeof(MapIconMacGuffinController), typeof(MeshRenderer), typeof(SpriteSheet3x3));
		GameObject warpExitIcon = levelMapIcon(typeof(MapIconBasicBorderController), typeof(MeshRenderer));
		Prefabs.SceneObject("WorldMap", delegate(GameObject gameObject)
		{
			WorldMapController map = gameObject.GetComponent<WorldMapController>();
			// Every map part is a child of the WorldMap object. The map camera is stored as its
			// Camera component, and the move and scale roots are stored as Transforms.
			map.mapTV = levelPart(gameObject, "MapTV", typeof(MapTVController));
			map.mapPlane = levelPart(gameObject, "MapPlane", typeof(MeshRenderer));
			map.mapPlaneLoading = levelPart(gameObject, "MapPlaneLoading");
			map.moveableObjectsTransform = levelPart(gameObject, "MoveableObjects").transform;
			map.scalableObjectsTransform = levelPart(gameObject, "ScalableObjects").transform;
			map.mapCamera = levelPart(gameObject, "MapCamera", typeof(Camera)).GetComponent<Camera>();
			map.iconParent = levelPart(gameObject, "IconParent");
			map.backgroundPlane = levelPart(gameObject, "BackgroundPlane", typeof(MeshRenderer));
			map.audioMapOpen = levelPart(gameObject, "AudioMapOpen", typeof(AudioSource));
			map.audioMapClose = levelPart(gameObject, "AudioMapClose", typeof(AudioSource));
			map.macGuffinIconPrefab = macGuffinIcon;
			map.warpExitIconPrefab = warpExitIcon;
		}, typeof(WorldMapController));
		levelTagged("HudCamera", "HudCamera", typeof(Camera));
		Prefabs.SceneObject("HudFriendsBar", delegate(GameObject gameObject)
		{
			HudFriendsBarController friendsBar = gameObject.GetComponent<HudFriendsBarController>();
			friendsBar.friendsBarBouncer = levelPart(gameObject, "FriendsBarBouncer", typeof(Animation));
			// The icon plane is parented under the bouncer rather than the bar, so the bouncer's
			// Animation moves the icon with it.
			friendsBar.friendIconPlane = levelPart(friendsBar.friendsBarBouncer, "FriendIconPlane", typeof(MeshRenderer));
		}, typeof(HudFriendsBarController));
		Prefabs.SceneObject("Minimap", delegate(GameObject gameObject)
		{
			MinimapController minimap = gameObject.GetComponent<MinimapController>();
			minimap.minimapPlane = levelPart(gameObject, "MinimapPlane", typeof(MeshRenderer));
			minimap.outlinePlane = levelPart(gameObject, "OutlinePlane", typeof(MeshRenderer));
			// An orthographic size is half the camera's vertical view, so the minimap shows four
			// tile units from top to bottom.
			minimap.minimapCamera.orthographicSize = 2f * LevelTileProperties.TileUnitSize;
			minimap.iconParent = levelPart(gameObject, "IconParent");
			minimap.macGuffinIconPrefab = macGuffinIcon;
			minimap.warpExitIconPrefab = warpExitIcon;
			// Hidden until the level starts.
			minimap.hidden = true;
		}, typeof(MinimapController), typeof(ShowMinimapOnLevelStart));
		PauseMenu();
	}

	/// <summary>
	/// A map icon: its animation, and the plane it shows on the map inside its holder.
	/// </summary>
	private static GameObject levelMapIcon(Type controller, params Type[] plane)
	{
		// Every map icon is named MapIcon. The two icons differ only in the controller type and in
		// the components put on the plane.
		GameObject icon = Prefabs.Make("MapIcon", typeof(Animation), typeof(TimeScaleIndependentAnimation));
		GameObject holder = levelPart(icon, "PlaneHolder");
		// The controller is added after PlaneHolder exists, so that holder can be written into it
		// below.
		Component iconController = icon.AddComponent(controller);
		// The fields are set by reflection, so any controller type passed in must declare public
		// instance fields named planeHolder and plane. Otherwise GetField returns null and
		// SetValue throws.
		controller.GetField("planeHolder").SetValue(iconController, holder);
		controller.GetField("plane").SetValue(iconController, levelPart(holder, "Plane", plane));
		// Prefabs.Fill runs only after both fields have been set.
		Prefabs.Fill(iconController, 1);
		return icon;
	}

	private static GameObject levelTagged(string name, string tag, params Type[] components)
	{
		return Prefabs.SceneObject(name, delegate(GameObject gameObject)
		{
			// The tag is captured by the delegate and applied when SceneObject runs it on the new
			// object.
			gameObject.tag = tag;
		}, components);
	}

	/// <summary>
	/// The level designs on the global objects: every level of every world is laid out from one
	/// level details prefab, every ship is one ship prefab, and the players are one player prefab.
	/// </summary>
	private static void levelDesigns(GameObject managers)
	{
		GameManager gameManager = managers.GetComponent<GameManager>();
		GameObject levelDetails = LevelDetailsPrefab();
		// The world list is copied, so adding the tutorial and attract-mode worlds leaves
		// worldManager.worlds itself unchanged.
		List<World> worlds = new List<World>(gameManager.worldManager.worlds);
		worlds.Add(gameManager.worldManager.tutorialWorld);
		worlds.Add(gameManager.worldManager.attractModeWorld);
		foreach (World world in worlds)
		{
			foreach (Level level in world.levels)
			{
				// Every level in every world points to the same prefab object, so a change to it
				// shows in all of them.
				level.levelDetailsPrefab = levelDetails;
			}
		}
		// The unsuffixed module set serves two uses: the ship's stations start with it, and the
		// CrystalType.None mapper below maps to it.
		Dictionary<ControlID, GameObject> modules = levelStationModules("");
		GameObject ship = ShipPrefab(modules);
		foreach (Ship data in gameManager.shipManager.ships)
		{
			data.shipPrefab = ship;
		}
		// Every player slot uses one player prefab built by levelPlayer.
		managers.GetComponent<PlayerManager>().playerPrefab = levelPlayer();
		PowerupPrefabManager powerups = managers.GetComponent<PowerupPrefabManager>();
		// There is one crystal mapper, and it maps LevelCrystal to the crystal item prefab.
		powerups.crystalMappers = new PowerupPrefabManager.CrystalMapperContainer[] { new PowerupPrefabManager.CrystalMapperContainer() };
		powerups.crystalMappers[0].crystalType = LevelCrystal;
		powerups.crystalMappers[0].crystalPrefab = levelItem("Crystal", typeof(CrystalController));
		CrystalController crystal = powerups.crystalMappers[0].crystalPrefab.GetComponent<CrystalController>();
		// The crystal component gets the same kind as its mapper, so the mapping and the prefab
		// agree.
		crystal.crystalType = LevelCrystal;
		crystal.animationObject = levelPart(crystal.gameObject, "CrystalAnimation", typeof(Animation));
		// There are two mappers. Grouping (None, None) maps to the ship's default modules.
		// Grouping (LevelCrystal, None) maps to a second, separately built set whose names end in
		// Upgraded, such as TurretModuleUpgraded.
		powerups.powerupMappers = new PowerupPrefabManager.PowerupMapperContainer[] { levelModules(CrystalType.None, modules), levelModules(LevelCrystal, levelStationModules("Upgraded")) };
		// The crowbar is made with levelItem like the crystal, with CrowbarController as its item
		// controller.
		powerups.crowbarPrefab = levelItem("Crowbar", typeof(CrowbarController));
	}

	/// <summary>
	/// The crystal kind the level's crystals hold: the prefabs and save data name kinds by number.
	/// </summary>
	public static readonly CrystalType LevelCrystal = (CrystalType)2;

	private static PowerupPrefabManager.PowerupMapperContainer levelModules(CrystalType front, Dictionary<ControlID, GameObject> modules)
	{
		PowerupPrefabManager.PowerupMapperContainer container = new PowerupPrefabManager.PowerupMapperContainer();
		// Only the front slot varies. The back crystal is always None here.
		container.crystalGrouping = new CrystalGrouping(front, CrystalType.None);
		List<PowerupPrefabManager.ModuleMapperContainer> moduleMappers = new List<PowerupPrefabManager.ModuleMapperContainer>();
		// There is one mapper entry per dictionary entry. With the four modules from
		// levelStationModules, moduleMappers gets four entries and no Map entry.
		foreach (KeyValuePair<ControlID, GameObject> module in modules)
		{
			PowerupPrefabManager.ModuleMapperContainer moduleMapper = new PowerupPrefabManager.ModuleMapperContainer();
			moduleMapper.controlID = module.Key;
			moduleMapper.modulePrefab = module.Value;
			moduleMappers.Add(moduleMapper);
		}
		container.moduleMappers = moduleMappers.ToArray();
		return container;
	}

	/// <summary>
	/// The modules of each station kind that takes crystals: the turret's, the Yamato's, the
	/// engine's (its plane) and the shield's (its plane, its collider and the hit effect it plays).
	/// </summary>
	private static Dictionary<ControlID, GameObject> levelStationModules(string suffix)
	{
		Dictionary<ControlID, GameObject> modules = new Dictionary<ControlID, GameObject>();
		// The suffix is appended to every module name, so the unsuffixed and the Upgraded sets can
		// be told apart by name.
		modules[ControlID.Turret] = levelTurretModule("TurretModule" + suffix);
		GameObject yamato = Prefabs.Make("YamatoModule" + suffix, typeof(YamatoModuleController));
		// The Yamato fires on a 1 s timer and then cools down on a 2 s timer.
		yamato.GetComponent<YamatoModuleController>().fireTimer = new CoroutineTimer(1f);
		yamato.GetComponent<YamatoModuleController>().cooldownTimer = new CoroutineTimer(2f);
		modules[ControlID.Yamato] = yamato;
		GameObject engine = Prefabs.Make("EngineModule" + suffix, typeof(EngineModuleController));
		engine.GetComponent<EngineModuleController>().enginePlane = levelPart(engine, "EnginePlane", typeof(MeshRenderer));
		modules[ControlID.Engine] = engine;
		GameObject shield = Prefabs.Make("ShieldModule" + suffix, typeof(ShieldModuleController));
		ShieldModuleController shieldController = shield.GetComponent<ShieldModuleController>();
		shieldController.shieldPlane = levelPart(shield, "ShieldPlane", typeof(MeshRenderer));
		// The shield's collider is a child part that carries its own health, apart from the ship's
		// HealthAndDamageNew.
		shieldController.shieldCollider = levelPart(shield, "ShieldCollider", typeof(SphereCollider), typeof(HealthAndDamageNew), typeof(ShieldCollider));
		// This back-reference lets the collider reach the module controller that owns it.
		shieldController.shieldCollider.GetComponent<ShieldCollider>().shieldModuleController = shieldController;
		// The asteroid shield particles sit one level deeper, inside their own holder, and carry
		// the AsteroidShield tag.
		levelPart(levelPart(shield, "AsteroidShieldHolder"), "AsteroidShield", typeof(ParticleSystem)).tag = "AsteroidShield";
		// The Map has no entry in this dictionary. ShipPrefab gives the map station its own
		// MapModule instead.
		modules[ControlID.Shield] = shield;
		return modules;
	}

	/// <summary>
	/// A turret module: the input module and the fire component, with one cannon that shoots bullets.
	/// </summary>
	private static GameObject levelTurretModule(string name)
	{
		// The module's name carries the suffix, but its bullet is always named Bullet and does
		// Medium damage.
		GameObject module = Prefabs.Make(name, typeof(TurretCannonInputModuleController), typeof(TurretCannonFire));
		GameObject cannon = levelPart(module, "Cannon");
		CannonController cannonController = cannon.AddComponent<CannonController>();
		cannonController.bulletPrefabs = new GameObject[] { BulletPrefab("Bullet", DamageAmount.Medium) };
		// The cannon is its own spawn point, so bullets start at the cannon's position.
		cannonController.bulletSpawnPoint = cannon;
		TurretCannonFire.FireOrderObject order = new TurretCannonFire.FireOrderObject();
		order.cannon = cannon;
		// The fire order has one entry: this cannon fires, then waits 0.2 s.
		order.waitTimeAfterFiring = 0.2f;
		module.GetComponent<TurretCannonFire>().fireOrder = new TurretCannonFire.FireOrderObject[] { order };
		return module;
	}

	/// <summary>
	/// An item that lies in the ship: its visual, its collider and the checker players touch.
	/// </summary>
	private static GameObject levelItem(string name, Type controller)
	{
		// The item's root carries only the Rigidbody. Its two BoxColliders sit on separate
		// children, one for the item and one for the checker.
		GameObject item = Prefabs.Make(name, typeof(Rigidbody));
		levelPart(item, "ItemCollider", typeof(BoxCollider));
		levelPart(item, "Checker", typeof(BoxCollider));
		// The cast requires controller to derive from ItemController; any other type makes this
		// line throw InvalidCastException.
		ItemController itemController = (ItemController)item.AddComponent(controller);
		Prefabs.Fill(itemController, 1);
		// visual is assigned after Prefabs.Fill has run on the controller.
		itemController.visual = levelPart(item, "Visual");
		return item;
	}

	/// <summary>
	/// A bullet prefab of the given damage, flying straight for 5 s.
	/// </summary>
	public static GameObject BulletPrefab(string name, DamageAmount damageAmount)
	{
		// Both turret bullets and Shooter bullets come from here and differ only in name and
		// damage. Every setting below therefore applies to both.
		GameObject bullet = Prefabs.Make(name, typeof(Rigidbody), typeof(SphereCollider), typeof(ScreenVisibility), typeof(HealthAndDamageNew), typeof(BulletController));
		bullet.tag = "Bullet";
		BulletController bulletController = bullet.GetComponent<BulletController>();
		bulletController.damageAmount = damageAmount;
		bulletController.movementType = BulletController.MovementType.Straight;
		// A 5 s lifetime timer; the bullet flies straight, with no homing.
		bulletController.lifeTimer = new CoroutineTimer(5f);
		bulletController.enemyPassThroughProperties.enemies = true;
		bulletController.friendlyPassThroughProperties.ship = true;
		bulletController.friendlyPassThroughProperties.shields = true;
		return bullet;
	}

	/// <summary>
	/// An enemy prefab: EnemyController, HealthAndDamageNew, and a BehaviourPattern running the
	/// given commands in sequence.
	/// </summary>
	public static GameObject EnemyPrefab(string name, float health, params Type[] commands)
	{
		// The fixed components come first, followed by the command types in the order given.
		List<Type> components = new List<Type> { typeof(Rigidbody), typeof(SphereCollider), typeof(Animator), typeof(ScreenVisibility), typeof(HealthAndDamageNew), typeof(EnemyController), typeof(BehaviourPattern), typeof(BehaviourCommandSequence) };
		components.AddRange(commands);
		GameObject enemy = Prefabs.Make(name, components.ToArray());
		enemy.tag = "Enemy";
		enemy.GetComponent<HealthAndDamageNew>().health = health;
		EnemyController enemyController = enemy.GetComponent<EnemyController>();
		enemyController.attackBehaviour = enemy.GetComponent<BehaviourPattern>();
		// The movement pattern and the animation root are set to null, so all of the enemy's
		// behaviour comes from the attack BehaviourPattern.
		enemyController.movementPattern = null;
		enemyController.animationProperties.root = null;

		List<CommandSequenceItem> items = new List<CommandSequenceItem>();
		foreach (Type command in commands)
		{
			// Types that do not derive from BehaviourCommand are still added as components above,
			// but they are left out of the sequence.
			if (!typeof(BehaviourCommand).IsAssignableFrom(command))
			{
				continue;
			}
			CommandSequenceItem item = new CommandSequenceItem();
			// Sequence order follows the commands argument. For the Shooter this gives
			// ChargeAtCommand first, then ShootCommand.
			item.command = (BehaviourCommand)enemy.GetComponent(command);
			items.Add(item);
		}
		enemy.GetComponent<BehaviourCommandSequence>().commandSequence = items.ToArray();
		BehaviourOption option = new BehaviourOption();
		option.behaviourCommand = enemy.GetComponent<BehaviourCommandSequence>();
		BehaviourSituation situation = new BehaviourSituation();
		situation.behaviourOptions = new BehaviourOption[] { option };
		// The randomization factor is 0, so the one situation's wait times are not randomized.
		situation.waitTimeRandomizationFactor = 0f;
		// With no commands the pattern gets an empty situations array. Otherwise it gets one
		// situation whose single option runs the whole sequence.
		enemy.GetComponent<BehaviourPattern>().situations = items.Count == 0 ? new BehaviourSituation[0] : new BehaviourSituation[] { situation };
		return enemy;
	}

	/// <summary>
	/// The Shooter: it winds up and charges at the ship, then fires a small bullet at it, in turn.
	/// </summary>
	private static GameObject levelShooter()
	{
		// Health is 10, and the two commands are given in the order they run.
		GameObject enemy = EnemyPrefab("Shooter", 10f, typeof(ChargeAtCommand), typeof(ShootCommand));
		enemy.GetComponent<EnemyController>().orientation = EnemyOrientation.Look;
		ChargeAtCommand charge = enemy.GetComponent<ChargeAtCommand>();
		charge.preChargeAtTimer = new CoroutineTimer(0.5f);
		charge.chargeAtTimer = new CoroutineTimer(0.5f);
		// Both the wind-up and the charge last 0.5 s, and the charge adds a velocity boost of 30.
		charge.chargeAtVelocityBoost = 30f;
		// Both charge sounds are set to null.
		charge.audioPrecharge = charge.audioCharge = null;
		ShootCommand shoot = enemy.GetComponent<ShootCommand>();
		shoot.shootProperties.bullet = BulletPrefab("ShooterBullet", DamageAmount.Small);
		// The Shooter's bullets start at the enemy's own position.
		shoot.shootProperties.bulletSpawnPoint = enemy;
		return enemy;
	}

	/// <summary>
	/// A 6x4 level inside a border: start, exit (whose guards come with the last friend) and two
	/// jail tiles holding three friends (all required), a terrain group of 2x1 tiles, and random tiles filling the rest. The danger points
	/// buy enemy spawners on the terrain and random tiles, which also take two health pills; the
	/// friends and pills are points of interest under clouds.
	/// </summary>
	public static GameObject LevelDetailsPrefab()
	{
		GameObject details = Prefabs.Make("LevelDetails", typeof(LevelLayout), typeof(LevelDetailsContainer), typeof(MacGuffinDistributions), typeof(ThemeController), typeof(BiomeChooser), typeof(BorderAdditionalLevelLayout), typeof(PointsOfInterestController));
		// The tag is set on the root that carries every layout and content component listed above.
		details.tag = "LevelDetails";
		LevelDetailsContainer container = details.GetComponent<LevelDetailsContainer>();
		container.startupProperties.showWarpSafeRoom = false;
		container.musicProperties.possibleTracks = new AudioClip[] { new AudioClip() };
		LevelDetailsContainer.PowerupProperties.PowerupPropertyContainer pills = new LevelDetailsContainer.PowerupProperties.PowerupPropertyContainer();
		// Two pills of type Pill are available, and the pill prefab is tagged Powerup.
		pills.numberAvailable = 2;
		pills.prefab = levelPowerup("Pill", "Powerup", PowerupController.PowerupType.Pill);
		container.powerupProperties.powerups = new LevelDetailsContainer.PowerupProperties.PowerupPropertyContainer[] { pills };
		MacGuffinDistributions distributions = details.GetComponent<MacGuffinDistributions>();
		distributions.numberOfRequiredMacGuffins = 3;
		distributions.numberOfAvailableMacGuffins = 3;
		distributions.allowedDistributions = new MacGuffinDistribution[] { new MacGuffinDistribution(0, 1, 1) };
		// A single Shooter prefab is built here and shared by the biome's spawners, its jail waves
		// and the exit guards below.
		GameObject enemy = levelShooter();
		BiomeChooser.BiomeContainer biome = new BiomeChooser.BiomeContainer();
		biome.weight = 1f;
		biome.biome = levelBiome(enemy);
		details.GetComponent<BiomeChooser>().biomes = new BiomeChooser.BiomeContainer[] { biome };
		details.GetComponent<BorderAdditionalLevelLayout>().borderTilePrefab = levelTile("BorderTile", new Vector2(1, 1));
		// Areas of interest get a radius between 65 and 130, and each one is covered by the cloud
		// region prefab.
		details.GetComponent<PointsOfInterestController>().areaOfInterestRadiusRange = new Rangef(65f, 130f);
		details.GetComponent<PointsOfInterestController>().cloudRegionPrefab = levelClouds();

		LevelLayout layout = details.GetComponent<LevelLayout>();
		// The level is 6 tiles wide and 4 high, so it holds 24 tile cells inside the border.
		layout.levelSize = new Vector2(6, 4);
		layout.dangerPoints = 12f;
		// Every tile choice wraps a single prefab through levelChoice, so each tile kind here has
		// exactly one option.
		layout.startTile = levelChoice(levelTile("StartTile", new Vector2(1, 1), typeof(BasicStartTile)));
		layout.exitTile = levelChoice(levelTile("ExitTile", new Vector2(1, 1), typeof(BasicExitTile)));
		layout.macGuffinTiles = new LevelLayout.TileChoice[] { levelChoice(levelJailTile()) };
		LevelLayout.TerrainGroupProperties terrain = new LevelLayout.TerrainGroupProperties();
		// The terrain tile is 2x1, so the one group of two tiles takes four cells.
		terrain.tiles = new LevelLayout.TileChoice[] { levelChoice(levelTile("TerrainTile", new Vector2(2, 1))) };
		terrain.numberOfGroups = new Rangei(1, 1);
		terrain.numberOfTilesPerGroup = new Rangei(2, 2);
		layout.terrainGroups = new LevelLayout.TerrainGroupProperties[] { terrain };
		layout.randomTiles = new LevelLayout.TileChoice[] { levelChoice(levelTile("RandomTile", new Vector2(1, 1))) };
		// Start and exit positions are given relative to their tile; 0.5, 0.5 is the tile's
		// centre.
		layout.startTile.tilePrefab.GetComponent<BasicStartTile>().relativeStartPosition = new Vector2(0.5f, 0.5f);
		BasicExitTile exit = layout.exitTile.tilePrefab.GetComponent<BasicExitTile>();
		exit.relativeExitPosition = new Vector2(0.5f, 0.5f);
		exit.warpExitPrefab = Prefabs.Make("WarpExit", typeof(ParticleSystem), typeof(AudioSource), typeof(SphereCollider), typeof(SelfTrackingObjectProvider), typeof(WarpExitController));
		MacGuffinCountEnemySpawnerController guards = levelPart(exit.gameObject, "ExitGuards", typeof(MacGuffinCountEnemySpawnerController)).GetComponent<MacGuffinCountEnemySpawnerController>();
		// The trigger count is copied from the required count, so changing
		// numberOfRequiredMacGuffins moves the guards' trigger with it. With 3 required, the
		// guards come when the count reaches 3.
		guards.countToTriggerAt = distributions.numberOfRequiredMacGuffins;
		// The guards are a child of the exit tile, and two Shooters spawn when they trigger.
		guards.amountToSpawnRange = new Rangei(2, 2);
		guards.enemyPrefab = enemy;
		return details;
	}

	/// <summary>
	/// A biome whose every fauna group lays out and spawns Shooters (one danger point each), which
	/// also come in its jail waves.
	/// </summary>
	private static GameObject levelBiome(GameObject enemy)
	{
		GameObject spawner = Prefabs.Make("ShooterSpawner", typeof(MeshRenderer), typeof(SphereCollider), typeof(EnemySpawnerController));
		spawner.tag = "EnemySpawner";
		spawner.GetComponent<EnemySpawnerController>().enemyPrefab = enemy;
		// Each spawner spawns between 1 and 2 Shooters.
		spawner.GetComponent<EnemySpawnerController>().amountToSpawnRange = new Rangei(1, 2);
		GameObject fauna = Prefabs.Make("Fauna", typeof(FaunaGroupController));
		FaunaGroupController.FaunaContainer container = new FaunaGroupController.FaunaContainer();
		container.weight = 1f;
		container.spawnerPrefab = spawner;
		// The same container object goes into both the layout and the spawn-lord arrays, so
		// editing it changes both.
		fauna.GetComponent<FaunaGroupController>().layoutFaunas = new FaunaGroupController.FaunaContainer[] { container };
		fauna.GetComponent<FaunaGroupController>().spawnLordFaunas = new FaunaGroupController.FaunaContainer[] { container };
		GameObject biome = Prefabs.Make("Biome", typeof(BiomeController));
		BiomeController.FaunaGroups faunaGroups = biome.GetComponent<BiomeController>().faunaGroups;
		// All four fauna group slots hold one fauna object.
		faunaGroups.skyAFaunaGroup = faunaGroups.skyBFaunaGroup = faunaGroups.terrainAFaunaGroup = faunaGroups.terrainBFaunaGroup = fauna;
		biome.GetComponent<BiomeController>().jailWavePropertiesObject = levelJailWaves(enemy);
		return biome;
	}

	/// <summary>
	/// A cloud region whose three layouts each place one cloud.
	/// </summary>
	private static GameObject levelClouds()
	{
		GameObject cloud = Prefabs.Make("CloudRegionComponent", typeof(SphereCollider), typeof(MeshRenderer), typeof(CloudRegionComponentController));
		cloud.tag = "CloudRegionComponent";
		// The cloud's renderer is its own MeshRenderer, on the same object as the controller.
		cloud.GetComponent<CloudRegionComponentController>().cloudRenderer = cloud.GetComponent<MeshRenderer>();
		GameObject region = Prefabs.Make("CloudRegion", typeof(SphereCollider), typeof(CloudRegionController));
		CloudRegionController controller = region.GetComponent<CloudRegionController>();
		controller.componentsParentTransform = levelPart(region, "Components").transform;
		controller.cloudRegionComponentPrefab = cloud;
		// The small, medium and large layouts are one prefab object. The single Placement child
		// added next is therefore the only placement in all three.
		controller.cloudRegionLayoutSmall = controller.cloudRegionLayoutMedium = controller.cloudRegionLayoutLarge = Prefabs.Make("CloudLayout");
		levelPart(controller.cloudRegionLayoutSmall, "Placement");
		return region;
	}

	private static GameObject levelPowerup(string name, string tag, PowerupController.PowerupType type)
	{
		GameObject powerup = Prefabs.Make(name, typeof(SphereCollider), typeof(PowerupController));
		powerup.tag = tag;
		powerup.GetComponent<PowerupController>().type = type;
		// Every powerup made here, the pill and the jail's MacGuffin alike, gets a health recharge
		// of 1.
		powerup.GetComponent<PowerupController>().healthRecharge = 1f;
		return powerup;
	}

	private static LevelLayout.TileChoice levelChoice(GameObject tilePrefab)
	{
		LevelLayout.TileChoice choice = new LevelLayout.TileChoice();
		choice.tilePrefab = tilePrefab;
		return choice;
	}

	/// <summary>
	/// A tile of the given size with two enemy spawn points.
	/// </summary>
	private static GameObject levelTile(string name, Vector2 size, params Type[] components)
	{
		// Extra component types are added after BoxCollider and LevelTileProperties, and each one
		// goes through Prefabs.Fill.
		GameObject tile = Prefabs.Make(name, typeof(BoxCollider), typeof(LevelTileProperties));
		foreach (Type type in components)
		{
			Prefabs.Fill(tile.AddComponent(type), 1);
		}
		LevelTileProperties properties = tile.GetComponent<LevelTileProperties>();
		properties.tileSize = size;
		properties.spawnPointsParent = levelPart(tile, "SpawnPoints").transform;
		// The two spawn points share the name SpawnPoint and sit at opposite corners, 30 units out
		// on each axis from the SpawnPoints parent.
		levelPart(properties.spawnPointsParent.gameObject, "SpawnPoint").transform.localPosition = new Vector3(-30f, 30f, 0f);
		levelPart(properties.spawnPointsParent.gameObject, "SpawnPoint").transform.localPosition = new Vector3(30f, -30f, 0f);
		// The powerup spawn point parent is set to null.
		properties.powerupSpawnPointsParent = null;
		return tile;
	}

	/// <summary>
	/// A tile with a jail whose friends become MacGuffins once it is destroyed, after which the
	/// biome's jail waves warp in.
	/// </summary>
	private static GameObject levelJailTile()
	{
		// The jail tile is a 1x1 tile that adds the jail controller and the wave encounter to the
		// usual tile parts.
		GameObject tile = levelTile("JailTile", new Vector2(1, 1), typeof(JailWaveMacGuffinTileController), typeof(WaveEncounterController));
		JailWaveMacGuffinTileController controller = tile.GetComponent<JailWaveMacGuffinTileController>();
		// The jail spawns at a single point, a child of the tile.
		controller.jailSpawnPoints = new Transform[] { levelPart(tile, "JailSpawnPoint").transform };
		GameObject friend = Prefabs.Make("Friend", typeof(Animator), typeof(MeshRenderer), typeof(HealthAndDamageNew), typeof(FriendController));
		friend.GetComponent<FriendController>().mainBone = levelPart(friend, "MainBone");
		friend.GetComponent<FriendController>().rootTransform = friend.transform;
		controller.jailPrefab = Prefabs.Make("Jail", typeof(Animator), typeof(MeshRenderer), typeof(SphereCollider), typeof(HealthAndDamageNew), typeof(JailController));
		// The jail prefab is tagged Enemy.
		controller.jailPrefab.tag = "Enemy";
		JailController jail = controller.jailPrefab.GetComponent<JailController>();
		jail.jailType = JailController.JailType.Floating;
		jail.mainTransform = controller.jailPrefab.transform;
		jail.friendPrefab = friend;
		// The MacGuffin is made as a Pill-type powerup but tagged MacGuffin. It moves toward the
		// ship at speed 40.
		controller.macGuffinPrefab = levelPowerup("MacGuffin", "MacGuffin", PowerupController.PowerupType.Pill);
		controller.macGuffinPrefab.GetComponent<PowerupController>().moveTowardShip = true;
		controller.macGuffinPrefab.GetComponent<PowerupController>().speed = 40f;
		WaveEncounterController waves = tile.GetComponent<WaveEncounterController>();
		// The waves take Jail as their source, and WarpSpawner is the warp prefab that brings them
		// in.
		waves.waveSource = WaveEncounterController.WaveSource.Jail;
		waves.warpPrefab = Prefabs.Make("Warp", typeof(WarpSpawner));
		return tile;
	}

	/// <summary>
	/// The jail waves: two waves of one group of two Shooters, whatever the number of friends.
	/// </summary>
	private static GameObject levelJailWaves(GameObject enemy)
	{
		GameObject group = Prefabs.Make("ShooterPair", typeof(WaveAttackGroupController));
		WaveAttackGroupController.WaveAttackGroupItem item = new WaveAttackGroupController.WaveAttackGroupItem();
		item.prefab = enemy;
		item.amountToSpawnRange = new Rangei(2, 2);
		// The group holds one item: the shared Shooter, exactly two per spawn.
		group.GetComponent<WaveAttackGroupController>().attackGroupItems = new WaveAttackGroupController.WaveAttackGroupItem[] { item };
		WaveEncounterProperties.AttackGroupContainer container = new WaveEncounterProperties.AttackGroupContainer();
		container.attackGroup = group;
		WaveEncounterProperties.AttackWave wave = new WaveEncounterProperties.AttackWave();
		wave.numberOfAttackGroupsRange = new Rangei(1, 1);
		wave.possibleAttackGroups = new WaveEncounterProperties.AttackGroupContainer[] { container };
		GameObject jailWaves = Prefabs.Make("JailWaves", typeof(WaveEncounterProperties));
		WaveEncounterProperties properties = jailWaves.GetComponent<WaveEncounterProperties>();
		// One array instance, holding the same wave twice, is assigned to all three counts, so
		// editing any of these arrays edits all three.
		properties.oneMacGuffinAttackWaves = properties.twoMacGuffinAttackWaves = properties.threeMacGuffinAttackWaves = new WaveEncounterProperties.AttackWave[] { wave, wave };
		return jailWaves;
	}

	/// <summary>
	/// The ship: hull, hit sphere and warp, and its interior. On floor 0 the players spawn at x 0
	/// (Player1) and 2, a turret station stands at x -5 (on screen to the right: the camera looks
	/// from behind, so screen right is world -x) and a ladder at x -1.5 goes up to floor 5 (with a
	/// side exit half way), where the CPU partner's own turret stands at x 3 and the Yamato, open
	/// to it too, at x -4. On floor 0 too stand the map at x -8, the shield (open to the CPU partner)
	/// at x 5 and the engine at x 8. Each station starts with its kind's module.
	/// </summary>
	public static GameObject ShipPrefab(Dictionary<ControlID, GameObject> modules)
	{
		GameObject ship = Prefabs.Make("Ship", typeof(Rigidbody), typeof(Animator), typeof(HealthAndDamageNew));
		ship.tag = "Ship";
		// The ship starts with 100 health, and its HealthAndDamageNew is set not to destroy the
		// object on death.
		ship.GetComponent<HealthAndDamageNew>().destroyOnDeath = false;
		ship.GetComponent<HealthAndDamageNew>().health = 100f;
		ShipController controller = (ShipController)ship.AddComponent(typeof(ShipController));
		controller.shipPlane = levelPart(ship, "ShipPlane", typeof(Animator), typeof(MeshRenderer));
		controller.shipHitSphere = levelPart(ship, "ShipHitSphere", typeof(SphereCollider), typeof(ShipHitSphere));
		controller.shipHitSphere.tag = "ShipHitSphere";
		// The hit sphere's radius is 8.
		controller.shipHitSphere.GetComponent<SphereCollider>().radius = 8f;
		controller.shipInterior = levelPart(ship, "ShipInterior");
		controller.shipContents = levelPart(ship, "ShipContents");
		controller.playerDustsFolder = levelPart(ship, "PlayerDusts");
		controller.shipDeathDecoy = levelPart(ship, "ShipDeathDecoy");
		// Prefabs.Fill runs after the controller's parts are set, and the particle material is
		// assigned after Fill.
		Prefabs.Fill(controller, 1);
		controller.particleShipBitMaterial = new Material(Shader.Find("Particles/Alpha Blended"));
		foreach (PlayerNumber number in new PlayerNumber[] { PlayerNumber.Player1, PlayerNumber.Player2 })
		{
			GameObject spawnPoint = levelPart(controller.shipInterior, "PlayerSpawnPoint", typeof(PlayerSpawnPointController));
			// The spawn points are tagged with the enum name of
			// LevelNode.Identifier.PlayerSpawnPoint, the same enum whose names levelPlayer uses.
			spawnPoint.tag = LevelNode.Identifier.PlayerSpawnPoint.ToString();
			spawnPoint.GetComponent<PlayerSpawnPointController>().Number = number;
			spawnPoint.transform.localPosition = new Vector3(number == PlayerNumber.Player1 ? 0f : 2f, 0f, 0f);
		}
		GameObject mapModule = Prefabs.Make("MapModule", typeof(MapModuleController));
		// The order matters: index 5 must stay the Map, because the MapGrowthPoint line below
		// reads controlStations[5]. The AI access is Player2 for the CPU turret, PlayerAll for the
		// Yamato and the shield, and PlayerNone elsewhere. Both turrets get the same turret module
		// prefab.
		controller.controlStations = new GameObject[]
		{
			levelStation(controller, "Turret", new Vector3(-5f, 0f, 0f), ControlStation.UniqueControlID.Turret1, ControlID.Turret, PlayerNumber.PlayerNone, modules[ControlID.Turret]),
			levelStation(controller, "CPUTurret", new Vector3(3f, 5f, 0f), ControlStation.UniqueControlID.Turret2, ControlID.Turret, PlayerNumber.Player2, modules[ControlID.Turret]),
			levelStation(controller, "Yamato", new Vector3(-4f, 5f, 0f), ControlStation.UniqueControlID.Yamato1, ControlID.Yamato, PlayerNumber.PlayerAll, modules[ControlID.Yamato]),
			levelStation(controller, "Engine", new Vector3(8f, 0f, 0f), ControlStation.UniqueControlID.Engine1, ControlID.Engine, PlayerNumber.PlayerNone, modules[ControlID.Engine]),
			levelStation(controller, "Shield", new Vector3(5f, 0f, 0f), ControlStation.UniqueControlID.Shield1, ControlID.Shield, PlayerNumber.PlayerAll, modules[ControlID.Shield]),
			levelStation(controller, "Map", new Vector3(-8f, 0f, 0f), ControlStation.UniqueControlID.None, ControlID.Map, PlayerNumber.PlayerNone, mapModule),
		};
		// The growth point goes under the map station's device (controlsFor), not under the
		// station in the interior.
		levelPart(controller.controlStations[5].GetComponent<ControlStation>().controlsFor, "MapGrowthPoint");
		levelMarker(controller, "LadderBottom", 0f, typeof(LadderBottom));
		levelMarker(controller, "LadderTop", 5f, typeof(LadderTop));
		// The low exit is marked as the bottom. The high exit allows both sides, and the middle
		// exit at 2.5 allows only the left.
		levelMarker(controller, "LadderExitLow", 0f, typeof(LadderExitPoint)).GetComponent<LadderExitPoint>().isBottom = true;
		LadderExitPoint high = levelMarker(controller, "LadderExitHigh", 5f, typeof(LadderExitPoint)).GetComponent<LadderExitPoint>();
		high.canExitLeft = high.canExitRight = true;
		levelMarker(controller, "LadderExitMiddle", 2.5f, typeof(LadderExitPoint)).GetComponent<LadderExitPoint>().canExitLeft = true;
		// Warp and startup are added last, once the stations and ladder exist. Each goes through
		// Prefabs.Fill.
		Prefabs.Fill(ship.AddComponent(typeof(WarpInOut)), 1);
		ShipStartup startup = (ShipStartup)ship.AddComponent(typeof(ShipStartup));
		Prefabs.Fill(startup, 1);
		startup.shipAudioPrefab = Prefabs.Make("ShipAudio", typeof(ShipAudioController));
		return ship;
	}

	/// <summary>
	/// A station in the ship's interior: its device on the ship with the default module, its plane,
	/// its powerup outline and crystal ports (the map takes no crystals), and the bubble shown over it.
	/// </summary>
	private static GameObject levelStation(ShipController ship, string name, Vector3 position, ControlStation.UniqueControlID id, ControlID controlID, PlayerNumber aiAccess, GameObject defaultModule)
	{
		// Every station gets its own bubble prefab, since one is made per call.
		GameObject bubble = Prefabs.Make("ControlBubble", typeof(Animator), typeof(MeshRenderer), typeof(BubbleTextureChooser), typeof(ControlBubbleController));
		BubbleTextureChooser chooser = bubble.GetComponent<BubbleTextureChooser>();
		chooser.bubbleRenderer = bubble.GetComponent<MeshRenderer>();
		// Both players share a single array of six textures, and every entry is null.
		chooser.player1Textures = chooser.player2Textures = new Texture[6];
		// The station is placed in the interior, but its device is parented to the ship's root
		// object below.
		GameObject station = levelPart(ship.shipInterior, name, typeof(BoxCollider), typeof(ControlStation));
		station.tag = "ControlStation";
		station.transform.localPosition = position;
		ControlStation controlStation = station.GetComponent<ControlStation>();
		controlStation.controlsFor = levelPart(ship.gameObject, name + "Device", typeof(StationModuleHandler), typeof(Rotater));
		controlStation.controlsFor.GetComponent<StationModuleHandler>().defaultModulePrefab = defaultModule;
		controlStation.controlsPlane = levelPart(station, name + "Plane", typeof(MeshRenderer));
		controlStation.controlID = controlID;
		controlStation.uniqueControlID = id;
		controlStation.shipInterior = ship.shipInterior;
		controlStation.aiDefaultAccess = aiAccess;
		controlStation.controlBubblePrefab = bubble;
		controlStation.powerupProperties.powerupOutline = levelPart(station, name + "Outline", typeof(MeshRenderer));
		// The map gets only an outline and no crystal ports. Every other station gets a front and
		// a back port.
		if (controlID != ControlID.Map)
		{
			controlStation.powerupProperties.frontCrystalPort = levelPart(station, "FrontPort");
			controlStation.powerupProperties.backCrystalPort = levelPart(station, "BackPort");
		}
		return station;
	}

	/// <summary>
	/// A ladder marker in the ship's interior at the ladder's x and the given height.
	/// </summary>
	private static GameObject levelMarker(ShipController ship, string name, float height, Type component)
	{
		GameObject marker = levelPart(ship.shipInterior, name, typeof(BoxCollider), component);
		// Every marker shares x -1.5, the ladder's x, and only the height differs.
		marker.transform.localPosition = new Vector3(-1.5f, height, 0f);
		return marker;
	}

	/// <summary>
	/// A player: its parts as the PlayerScript components look them up.
	/// </summary>
	private static GameObject levelPlayer()
	{
		GameObject player = Prefabs.Make("Player", typeof(PlayerController));
		player.tag = "Player";
		// This child's name is the enum name, the same source the spawn point tags use.
		levelPart(player, LevelNode.Identifier.PlayerDusts.ToString());
		// The visual child carries the Animator. The player and pet models are parented under it.
		GameObject visual = levelPart(player, "PlayerChild", typeof(Animator));
		PlayerAnimator animator = player.GetComponent<PlayerAnimator>();
		animator.playerModel = levelPart(visual, "PlayerModel", typeof(MeshRenderer));
		animator.petModel = levelPart(visual, "PetModel", typeof(MeshRenderer));
		// The ladder checker's BoxCollider is tagged PlayerLadderAndThinPlatformChecker.
		levelPart(player, "LadderChecker", typeof(BoxCollider)).tag = "PlayerLadderAndThinPlatformChecker";
		PlayerController controller = player.GetComponent<PlayerController>();
		controller.playerChild = visual;
		controller.playerChecker = levelPart(player, "PlayerChecker", typeof(BoxCollider));
		CarryItems carryItems = player.GetComponent<CarryItems>();
		carryItems.hand1 = levelPart(player, "Hand1");
		carryItems.hand2 = levelPart(player, "Hand2");
		carryItems.itemHoldPoint = levelPart(player, "HoldPoint").transform;
		// The hold point sits 1 unit above the player's origin.
		carryItems.itemHoldPoint.localPosition = new Vector3(0f, 1f, 0f);
		PlayerAI ai = player.GetComponent<PlayerAI>();
		// The loop count comes from turretProperties, and the same index is written in the shield
		// and Yamato arrays, so each index gets three fresh property objects.
		for (int i = 0; i < ai.turretProperties.Length; i++)
		{
			ai.turretProperties[i] = new AITurretProperties();
			ai.shieldProperties[i] = new AIShieldProperties();
			ai.yamatoProperties[i] = new AIYamatoProperties();
		}
		return player;
	}

	private static GameObject levelPart(GameObject parent, string name, params Type[] components)
	{
		GameObject part = new GameObject(name);
		// Passing false to SetParent keeps the part's local position, rotation and scale, so a new
		// part starts at its parent's origin. Positions set afterwards are local.
		part.transform.SetParent(parent.transform, false);
		foreach (Type type in components)
		{
			// Every component added to a part goes through Prefabs.Fill, in the order given.
			Prefabs.Fill(part.AddComponent(type), 1);
		}
		return part;
	}
}
