using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A ship as the Level scene holds it (stations with their devices and crystal ports, a ladder, the
/// powerup prefab manager) and the players PlayerManager.SpawnPlayers puts into it. The engine
/// stand-in simulates no physics, so the triggers Unity would report are sent here from overlaps:
/// each watched pair gets OnTriggerEnter/OnTriggerExit when the two come within reach.
/// </summary>
public class PlayerLevel
{
	// A crystal kind: the prefabs and save data name kinds by number.
	public static readonly CrystalType Kind = (CrystalType)2;

	public GameObject ship, interior, human, cpu, crystalPrefab, crowbarPrefab, upgradedModule;
	public ControlStation turret, cpuTurret, yamato;

	private class Contact
	{
		public GameObject receiver;
		public Collider other;
		public Vector2 reach;
		public bool inside;
	}
	private List<Contact> contacts = new List<Contact>();

	/// <summary>
	/// Floor 0: the players spawn at x 0 (Player1) and 2; a turret station at x -5 (on screen to the
	/// right: the camera looks from behind, so screen right is world -x) and a ladder at x -1.5 up to
	/// floor 5 (with a side exit half way), where the CPU's own turret station stands at x 3 and the
	/// Yamato, open to the CPU too, at x -4.
	/// </summary>
	public static PlayerLevel Build(GameMode mode)
	{
		Game.Reset();
		PlayerLevel level = new PlayerLevel();
		Prefabs.SceneObject("Controls", null, typeof(ControlsInit));
		Controls.playerInputEnabled = true;
		GameStateManager.SharedInstance.currentGameMode = mode;
		GameStateManager.SharedInstance.currentState = GameState.Playing;
		SaveDataManager.SharedInstance.DEBUG_ForceSetUserSaveData(new UserSaveData());
		SaveDataManager.SharedInstance.SetCurrentSaveSlot(0);
		Prefabs.SceneObject("CameraShaker", delegate(GameObject g) { g.tag = "CameraShaker"; }, typeof(Animator), typeof(CameraShakerController));
		new GameObject("ControlsNone").tag = "ControlsNone";

		GameObject defaultModule = turretModule("TurretModule");
		GameObject yamatoModule = Prefabs.Make("YamatoModule", typeof(YamatoModuleController));
		yamatoModule.GetComponent<YamatoModuleController>().fireTimer = new CoroutineTimer(1f);
		yamatoModule.GetComponent<YamatoModuleController>().cooldownTimer = new CoroutineTimer(2f);
		level.upgradedModule = turretModule("TurretModuleUpgraded");
		level.crystalPrefab = item("Crystal", typeof(CrystalController));
		CrystalController crystal = level.crystalPrefab.GetComponent<CrystalController>();
		crystal.crystalType = Kind;
		crystal.animationObject = Prefabs.Make("CrystalAnimation", typeof(Animation));
		crystal.animationObject.transform.parent = level.crystalPrefab.transform;
		level.crowbarPrefab = item("Crowbar", typeof(CrowbarController));
		Prefabs.SceneObject("PowerupPrefabs", delegate(GameObject g)
		{
			PowerupPrefabManager manager = g.GetComponent<PowerupPrefabManager>();
			manager.crystalMappers = new PowerupPrefabManager.CrystalMapperContainer[] { new PowerupPrefabManager.CrystalMapperContainer { crystalType = Kind, crystalPrefab = level.crystalPrefab } };
			manager.powerupMappers = new PowerupPrefabManager.PowerupMapperContainer[]
			{
				mapper(CrystalType.None, defaultModule),
				mapper(Kind, level.upgradedModule),
			};
			manager.crowbarPrefab = level.crowbarPrefab;
		}, typeof(PowerupPrefabManager));

		level.interior = new GameObject("ShipInterior");
		GameObject contents = new GameObject("ShipContents");
		GameObject shipPlane = Prefabs.SceneObject("ShipPlane", null, typeof(Animator), typeof(MeshRenderer));
		GameObject hitSphere = Prefabs.SceneObject("HitSphere", null, typeof(SphereCollider));
		hitSphere.GetComponent<SphereCollider>().radius = 5f;
		Prefabs.SceneObject("Ship", delegate(GameObject g)
		{
			g.tag = "Ship";
			level.ship = g;
			contents.transform.parent = shipPlane.transform.parent = hitSphere.transform.parent = g.transform;
			ShipController shipController = g.GetComponent<ShipController>();
			shipController.shipPlane = shipPlane;
			shipController.shipHitSphere = hitSphere;
			shipController.shipContents = contents;
			shipController.shipInterior = level.interior;
			shipController.playerDustsFolder = new GameObject("PlayerDusts");
			shipController.particleShipBitMaterial = new Material((Shader)null);
			level.turret = station(level, "Turret", new Vector3(-5f, 0f, 0f), ControlStation.UniqueControlID.Turret1, PlayerNumber.PlayerNone, defaultModule);
			level.cpuTurret = station(level, "CPUTurret", new Vector3(3f, 5f, 0f), ControlStation.UniqueControlID.Turret2, PlayerNumber.Player2, defaultModule);
			level.yamato = station(level, "Yamato", new Vector3(-4f, 5f, 0f), ControlStation.UniqueControlID.Yamato1, PlayerNumber.PlayerAll, yamatoModule);
			shipController.controlStations = new GameObject[] { level.turret.gameObject, level.cpuTurret.gameObject, level.yamato.gameObject };
		}, typeof(Rigidbody), typeof(HealthAndDamageNew), typeof(ShipController));

		marker("LadderBottom", new Vector3(-1.5f, 0f, 0f), typeof(LadderBottom));
		marker("LadderTop", new Vector3(-1.5f, 5f, 0f), typeof(LadderTop));
		marker("LadderExitLow", new Vector3(-1.5f, 0f, 0f), typeof(LadderExitPoint)).GetComponent<LadderExitPoint>().isBottom = true;
		LadderExitPoint high = marker("LadderExitHigh", new Vector3(-1.5f, 5f, 0f), typeof(LadderExitPoint)).GetComponent<LadderExitPoint>();
		high.canExitLeft = high.canExitRight = true;
		marker("LadderExitMiddle", new Vector3(-1.5f, 2.5f, 0f), typeof(LadderExitPoint)).GetComponent<LadderExitPoint>().canExitLeft = true;

		GameObject managerObject = Prefabs.SceneObject("PlayerManager", delegate(GameObject g)
		{
			g.GetComponent<PlayerManager>().playerPrefab = playerPrefab();
			g.GetComponent<PlayerSkinManager>().playerSkins = new PlayerSkin[] { new PlayerSkin() };
		}, typeof(PlayerManager), typeof(PlayerSkinManager));
		spawnPoint(PlayerNumber.Player1, new Vector3(0f, 0f, 0f));
		spawnPoint(PlayerNumber.Player2, new Vector3(2f, 0f, 0f));
		managerObject.GetComponent<PlayerManager>().SpawnPlayers();
		level.human = PlayerManager.SharedInstance.GetPlayerByNumber(PlayerNumber.Player1);
		level.cpu = PlayerManager.SharedInstance.GetPlayerByNumber(PlayerNumber.Player2);

		foreach (GameObject player in PlayerManager.SharedInstance.AllPlayers)
		{
			Collider checker = player.transform.Find("LadderChecker").GetComponent<Collider>();
			foreach (LadderBottom zone in UnityEngine.Object.FindObjectsOfType<LadderBottom>()) level.Watch(zone.gameObject, checker, 0.5f, 0.5f);
			foreach (LadderTop zone in UnityEngine.Object.FindObjectsOfType<LadderTop>()) level.Watch(zone.gameObject, checker, 0.5f, 0.5f);
			foreach (LadderExitPoint zone in UnityEngine.Object.FindObjectsOfType<LadderExitPoint>()) level.Watch(zone.gameObject, checker, 0.5f, 0.5f);
			level.Watch(level.turret.gameObject, player.GetComponent<CharacterController>(), 1f, 1f);
			level.Watch(level.cpuTurret.gameObject, player.GetComponent<CharacterController>(), 1f, 1f);
			level.Watch(level.yamato.gameObject, player.GetComponent<CharacterController>(), 1f, 1f);
		}
		level.Run(2);
		return level;
	}

	/// <summary>
	/// An item lying in the ship (under its crystals folder), touchable by every player and
	/// socketable into the turret stations.
	/// </summary>
	public GameObject Drop(GameObject prefab, Vector3 position)
	{
		GameObject item = (GameObject)UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity);
		item.transform.parent = ship.GetComponent<ShipController>().crystalsFolderTransform;
		foreach (GameObject player in PlayerManager.SharedInstance.AllPlayers)
		{
			Watch(player, item.transform.Find("Checker").GetComponent<Collider>(), 1f, 1f);
		}
		Watch(item, turret.GetComponent<Collider>(), 1f, 1.5f);
		Watch(item, cpuTurret.GetComponent<Collider>(), 1f, 1.5f);
		return item;
	}

	public void Watch(GameObject receiver, Collider other, float reachX, float reachY)
	{
		contacts.Add(new Contact { receiver = receiver, other = other, reach = new Vector2(reachX, reachY) });
	}

	/// <summary>
	/// Runs frames, reporting the watched pairs that came into or went out of reach.
	/// </summary>
	public void Run(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			EngineLoop.Step();
			foreach (Contact contact in contacts)
			{
				if (contact.receiver == null || contact.other == null)
				{
					continue;
				}
				Vector3 offset = contact.receiver.transform.position - contact.other.transform.position;
				bool inside = contact.other.enabled && Mathf.Abs(offset.x) <= contact.reach.x && Mathf.Abs(offset.y) <= contact.reach.y;
				if (inside != contact.inside)
				{
					contact.inside = inside;
					contact.receiver.SendMessage(inside ? "OnTriggerEnter" : "OnTriggerExit", contact.other);
				}
			}
		}
	}

	public bool RunUntil(Func<bool> condition, int maxFrames)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			if (condition())
			{
				return true;
			}
			Run(1);
		}
		return condition();
	}

	/// <summary>
	/// Holds the keys for some frames, then lets them go.
	/// </summary>
	public void Press(int frames, params KeyCode[] keys)
	{
		foreach (KeyCode key in keys) Input.SetKey(key, true);
		Run(frames);
		foreach (KeyCode key in keys) Input.SetKey(key, false);
		Run(1);
	}

	public static PlayerState State(GameObject player)
	{
		return player.GetComponent<PlayerInputController>().currentState;
	}

	public static int Bullets()
	{
		return UnityEngine.Object.FindObjectsOfType<BulletController>().Length;
	}

	private static PowerupPrefabManager.PowerupMapperContainer mapper(CrystalType front, GameObject module)
	{
		PowerupPrefabManager.PowerupMapperContainer container = new PowerupPrefabManager.PowerupMapperContainer();
		container.crystalGrouping = new CrystalGrouping(front, CrystalType.None);
		container.moduleMappers = new PowerupPrefabManager.ModuleMapperContainer[] { new PowerupPrefabManager.ModuleMapperContainer { controlID = ControlID.Turret, modulePrefab = module } };
		return container;
	}

	/// <summary>
	/// A turret module: the input module and the fire component, with one cannon that shoots bullets.
	/// </summary>
	private static GameObject turretModule(string name)
	{
		GameObject module = Prefabs.Make(name, typeof(TurretCannonInputModuleController), typeof(TurretCannonFire));
		GameObject cannon = child(module, "Cannon");
		CannonController cannonController = cannon.AddComponent<CannonController>();
		GameObject bullet = Prefabs.Make("Bullet", typeof(Rigidbody), typeof(SphereCollider), typeof(HealthAndDamageNew), typeof(BulletController));
		bullet.tag = "Bullet";
		bullet.GetComponent<BulletController>().lifeTimer = new CoroutineTimer(5f);
		cannonController.bulletPrefabs = new GameObject[] { bullet };
		cannonController.bulletSpawnPoint = cannon;
		TurretCannonFire.FireOrderObject order = new TurretCannonFire.FireOrderObject();
		order.cannon = cannon;
		order.waitTimeAfterFiring = 0.2f;
		module.GetComponent<TurretCannonFire>().fireOrder = new TurretCannonFire.FireOrderObject[] { order };
		return module;
	}

	private static GameObject item(string name, Type controller)
	{
		GameObject item = Prefabs.Make(name, typeof(Rigidbody));
		child(item, "Visual");
		child(item, "ItemCollider").AddComponent<BoxCollider>();
		child(item, "Checker").AddComponent<BoxCollider>();
		ItemController itemController = (ItemController)item.AddComponent(controller);
		Prefabs.Fill(itemController, 1);
		itemController.visual = item.transform.Find("Visual").gameObject;
		return item;
	}

	private static ControlStation station(PlayerLevel level, string name, Vector3 position, ControlStation.UniqueControlID id, PlayerNumber aiAccess, GameObject defaultModule)
	{
		GameObject bubble = Prefabs.Make("ControlBubble", typeof(Animator), typeof(MeshRenderer), typeof(BubbleTextureChooser), typeof(ControlBubbleController));
		BubbleTextureChooser chooser = bubble.GetComponent<BubbleTextureChooser>();
		chooser.bubbleRenderer = bubble.GetComponent<MeshRenderer>();
		chooser.player1Textures = chooser.player2Textures = new Texture[6];
		GameObject device = Prefabs.SceneObject(name + "Device", delegate(GameObject g)
		{
			g.transform.parent = level.ship.transform;
			g.GetComponent<StationModuleHandler>().defaultModulePrefab = defaultModule;
		}, typeof(StationModuleHandler), typeof(Rotater));
		return Prefabs.SceneObject(name, delegate(GameObject g)
		{
			g.tag = "ControlStation";
			g.transform.parent = level.interior.transform;
			g.transform.position = position;
			ControlStation controlStation = g.GetComponent<ControlStation>();
			controlStation.controlsFor = device;
			controlStation.controlsPlane = Prefabs.SceneObject(name + "Plane", null, typeof(MeshRenderer));
			controlStation.controlID = id == ControlStation.UniqueControlID.Yamato1 ? ControlID.Yamato : ControlID.Turret;
			controlStation.uniqueControlID = id;
			controlStation.shipInterior = level.interior;
			controlStation.aiDefaultAccess = aiAccess;
			controlStation.controlBubblePrefab = bubble;
			controlStation.powerupProperties.powerupOutline = Prefabs.SceneObject(name + "Outline", null, typeof(MeshRenderer));
			controlStation.powerupProperties.frontCrystalPort = child(g, "FrontPort");
			controlStation.powerupProperties.backCrystalPort = child(g, "BackPort");
		}, typeof(BoxCollider), typeof(ControlStation)).GetComponent<ControlStation>();
	}

	private static GameObject playerPrefab()
	{
		GameObject prefab = Prefabs.Make("Player", typeof(PlayerController));
		prefab.tag = "Player";
		child(prefab, "PlayerDusts");
		GameObject visual = child(prefab, "PlayerChild");
		visual.AddComponent<Animator>();
		GameObject playerModel = child(visual, "PlayerModel");
		playerModel.AddComponent<MeshRenderer>();
		GameObject petModel = child(visual, "PetModel");
		petModel.AddComponent<MeshRenderer>();
		GameObject checker = child(prefab, "LadderChecker");
		checker.tag = "PlayerLadderAndThinPlatformChecker";
		checker.AddComponent<BoxCollider>();
		GameObject playerChecker = child(prefab, "PlayerChecker");
		playerChecker.AddComponent<BoxCollider>();
		PlayerController playerController = prefab.GetComponent<PlayerController>();
		playerController.playerChild = visual;
		playerController.playerChecker = playerChecker;
		PlayerAnimator animator = prefab.GetComponent<PlayerAnimator>();
		animator.playerModel = playerModel;
		animator.petModel = petModel;
		CarryItems carryItems = prefab.GetComponent<CarryItems>();
		carryItems.hand1 = child(prefab, "Hand1");
		carryItems.hand2 = child(prefab, "Hand2");
		carryItems.itemHoldPoint = child(prefab, "HoldPoint").transform;
		carryItems.itemHoldPoint.localPosition = new Vector3(0f, 1f, 0f);
		PlayerAI ai = prefab.GetComponent<PlayerAI>();
		for (int i = 0; i < 4; i++)
		{
			ai.turretProperties[i] = new AITurretProperties();
			ai.shieldProperties[i] = new AIShieldProperties();
			ai.yamatoProperties[i] = new AIYamatoProperties();
		}
		return prefab;
	}

	private static void spawnPoint(PlayerNumber number, Vector3 position)
	{
		Prefabs.SceneObject("SpawnPoint" + number, delegate(GameObject g)
		{
			g.tag = "PlayerSpawnPoint";
			g.transform.position = position;
			g.GetComponent<PlayerSpawnPointController>().Number = number;
		}, typeof(PlayerSpawnPointController));
	}

	private static GameObject marker(string name, Vector3 position, Type component)
	{
		return Prefabs.SceneObject(name, delegate(GameObject g) { g.transform.position = position; }, typeof(BoxCollider), component);
	}

	private static GameObject child(GameObject parent, string name)
	{
		GameObject g = new GameObject(name);
		g.transform.SetParent(parent.transform, false);
		return g;
	}
}

public class PlayerTests
{
	/// <summary>
	/// Holds the key until the player has passed x, then lets go and lets it settle.
	/// </summary>
	static void walkTo(PlayerLevel level, GameObject player, KeyCode key, float x)
	{
		float start = player.transform.position.x;
		Input.SetKey(key, true);
		Assert.True(level.RunUntil(delegate { return (player.transform.position.x - x) * (start - x) <= 0f; }, 300));
		Input.SetKey(key, false);
		level.Run(10);
	}

	[Fact]
	public void PlayerRunsJumpsAndClimbsTheLadder()
	{
		PlayerLevel level = PlayerLevel.Build(GameMode.Mode2P);
		GameObject human = level.human;
		Animator animator = human.GetComponent<PlayerController>().PlayerChild.GetComponent<Animator>();

		// Right on screen is world -x.
		Input.SetKey(KeyCode.RightArrow, true);
		level.Run(10);
		Assert.True(human.transform.position.x < -0.3f);
		Assert.True(animator.GetFloat("Speed") > 0f);
		walkTo(level, human, KeyCode.RightArrow, -1.3f);

		float top = 0f;
		Input.SetKey(KeyCode.Space, true);
		for (int i = 0; i < 60; i++)
		{
			level.Run(1);
			top = Mathf.Max(top, human.transform.position.y);
		}
		Input.SetKey(KeyCode.Space, false);
		Assert.True(top > 1f);
		Assert.Equal(0f, human.transform.position.y);

		Input.SetKey(KeyCode.UpArrow, true);
		level.Run(5);
		Assert.Equal(PlayerState.Ladder, PlayerLevel.State(human));
		Assert.True(animator.GetBool("Ladder"));
		Assert.True(level.RunUntil(delegate { return PlayerLevel.State(human) == PlayerState.Move; }, 120));
		Input.SetKey(KeyCode.UpArrow, false);
		level.Run(30);
		Assert.True(human.transform.position.y > 4f);
		Assert.Equal(-1.5f, human.transform.position.x, 2);
	}

	[Fact]
	public void PlayerOperatesATurretWhoseFireMakesBullets()
	{
		PlayerLevel level = PlayerLevel.Build(GameMode.Mode2P);
		GameObject human = level.human;
		List<GameEvent> events = new List<GameEvent>();
		EventManager.SharedInstance.AddListener<PlayerEnteredStationEvent>(delegate(PlayerEnteredStationEvent e) { events.Add(e); });
		EventManager.SharedInstance.AddListener<PlayerExitedStationEvent>(delegate(PlayerExitedStationEvent e) { events.Add(e); });
		walkTo(level, human, KeyCode.RightArrow, -4.5f);

		Input.SetKey(KeyCode.M, true);
		level.Run(2);
		Assert.Equal(PlayerState.Controls, PlayerLevel.State(human));
		Assert.Equal(PlayerNumber.Player1, level.turret.playerNumber);
		PlayerEnteredStationEvent entered = Assert.IsType<PlayerEnteredStationEvent>(Assert.Single(events));
		Assert.Same(human, entered.player);
		Assert.Same(level.turret.gameObject, entered.controlStation);
		level.Run(60);
		Input.SetKey(KeyCode.M, false);
		Assert.True(PlayerLevel.Bullets() >= 3);

		// The stick turns the turret while the player stays put: right on screen is 90 degrees.
		float x = human.transform.position.x;
		level.Press(120, KeyCode.RightArrow);
		Assert.Equal(x, human.transform.position.x);
		Assert.InRange(level.turret.controlsFor.transform.eulerAngles.z, 85f, 95f);

		level.Press(1, KeyCode.Space);
		Assert.Equal(PlayerState.Move, PlayerLevel.State(human));
		Assert.Equal(PlayerNumber.PlayerNone, level.turret.playerNumber);
		PlayerExitedStationEvent exited = Assert.IsType<PlayerExitedStationEvent>(events[1]);
		Assert.Same(level.turret.gameObject, exited.controlStation);
	}

	[Fact]
	public void PlayerCarriesACrystalIntoAStationThatUpgradesAndACrowbarPriesItOut()
	{
		PlayerLevel level = PlayerLevel.Build(GameMode.Mode2P);
		GameObject human = level.human;
		CarryItems carryItems = human.GetComponent<CarryItems>();
		List<GameEvent> events = new List<GameEvent>();
		EventManager.SharedInstance.AddListener<PlayerPickedUpPowerupEvent>(delegate(PlayerPickedUpPowerupEvent e) { events.Add(e); });
		EventManager.SharedInstance.AddListener<PlayerDroppedPowerupEvent>(delegate(PlayerDroppedPowerupEvent e) { events.Add(e); });
		GameObject crystal = level.Drop(level.crystalPrefab, new Vector3(-0.5f, 0f, 0f));
		GameObject crowbar = level.Drop(level.crowbarPrefab, new Vector3(-3f, 0f, 0f));
		level.Run(2);

		level.Press(1, KeyCode.M);
		Assert.Equal(ItemState.Held, crystal.GetComponent<CrystalController>().itemState);
		Assert.Equal(CarryItems.CarryState.Carrying, carryItems.currentCarryState);
		Assert.Same(crystal, Assert.IsType<PlayerPickedUpPowerupEvent>(Assert.Single(events)).powerup);
		Assert.True(level.turret.powerupProperties.powerupOutline.activeSelf);

		walkTo(level, human, KeyCode.RightArrow, -4.5f);
		level.Press(1, KeyCode.M);
		Assert.Equal(PlayerState.Move, PlayerLevel.State(human));
		Assert.IsType<PlayerDroppedPowerupEvent>(events[1]);
		Assert.False(level.turret.powerupProperties.powerupOutline.activeSelf);
		level.Run(30);
		Assert.Equal(ItemState.Socketed, crystal.GetComponent<CrystalController>().itemState);
		Assert.Equal(PlayerLevel.Kind, level.turret.currentCrystalGrouping.frontCrystalType);
		Assert.StartsWith(level.upgradedModule.name, level.turret.currentModule.name);

		// The crowbar, carried in the same way, knocks the crystal out and the default module returns.
		walkTo(level, human, KeyCode.LeftArrow, -3f);
		level.Press(1, KeyCode.M);
		Assert.Equal(ItemState.Held, crowbar.GetComponent<CrowbarController>().itemState);
		walkTo(level, human, KeyCode.RightArrow, -4.5f);
		level.Press(1, KeyCode.M);
		level.Run(5);
		Assert.True(crowbar == null && crystal == null);
		Assert.Equal(CrystalType.None, level.turret.currentCrystalGrouping.frontCrystalType);
		Assert.StartsWith("TurretModule(", level.turret.currentModule.name);
		CrystalController loose = Assert.Single(UnityEngine.Object.FindObjectsOfType<CrystalController>());
		Assert.Equal(ItemState.Dropped, loose.itemState);
	}

	/// <summary>
	/// An enemy out in space, the given distance from the ship towards the CPU's turret, on its side.
	/// </summary>
	static Collider enemy(PlayerLevel level, float distance, float health)
	{
		Vector3 side = (level.cpuTurret.transform.position - level.interior.transform.position).normalized;
		return Prefabs.SceneObject("Enemy", delegate(GameObject g)
		{
			g.tag = "Enemy";
			g.transform.position = level.ship.transform.position + side * distance;
			g.GetComponent<HealthAndDamageNew>().health = health;
		}, typeof(SphereCollider), typeof(HealthAndDamageNew)).GetComponent<Collider>();
	}

	static readonly FieldInfo targetField = typeof(PlayerAI).GetField("currentTargetCollider", BindingFlags.Instance | BindingFlags.NonPublic);

	[Fact]
	public void CPUPartnerClimbsToItsTurretAndFiresAtAnEnemyNearTheShip()
	{
		PlayerLevel level = PlayerLevel.Build(GameMode.Mode1P);
		PlayerAI ai = level.cpu.GetComponent<PlayerAI>();
		Assert.Equal(PlayerType.CPU, level.cpu.GetComponent<PlayerController>().Type);
		Assert.True(level.RunUntil(delegate { return level.cpuTurret.playerNumber == PlayerNumber.Player2; }, 600));
		Assert.True(level.cpu.transform.position.y > 4f);
		Assert.Equal(AIState.Search, ai.currentState);
		Assert.Same(level.cpuTurret, ai.currentControlStation);

		// The search itself asks Physics.OverlapSphere, which finds no colliders in the stand-in, so
		// the AI is handed the enemy the search would find; from there it aims and fires on its own.
		Collider target = enemy(level, 15f, 10f);
		level.Run(10);
		Assert.Null(targetField.GetValue(ai));
		targetField.SetValue(ai, target);
		int bullets = PlayerLevel.Bullets();
		level.Run(60);
		Assert.Equal(AIState.Shoot, ai.currentState);
		Assert.True(PlayerLevel.Bullets() > bullets);
		Vector3 aim = level.cpuTurret.controlsFor.transform.up;
		Assert.True(Vector3.Angle(aim, target.transform.position - level.ship.transform.position) < 10f);
	}

	[Fact]
	public void AStationTakesOnePlayerAndLeavingFreesIt()
	{
		PlayerLevel level = PlayerLevel.Build(GameMode.Mode2P);
		GameObject second = PlayerManager.SharedInstance.GetPlayerByNumber(PlayerNumber.Player2);
		walkTo(level, level.human, KeyCode.RightArrow, -4.5f);
		level.Press(1, KeyCode.M);
		walkTo(level, second, KeyCode.D, -4.2f);

		level.Press(1, KeyCode.Z);
		Assert.Equal(PlayerNumber.Player1, level.turret.playerNumber);
		Assert.Equal(PlayerState.Move, PlayerLevel.State(second));
		Assert.Equal(PlayerState.Controls, PlayerLevel.State(level.human));

		level.Press(1, KeyCode.B);
		Assert.Equal(PlayerNumber.PlayerNone, level.turret.playerNumber);
		Assert.Equal(PlayerState.Move, PlayerLevel.State(level.human));
		level.Press(1, KeyCode.Z);
		Assert.Equal(PlayerNumber.Player2, level.turret.playerNumber);
		Assert.Same(level.turret.gameObject, second.GetComponent<OperateControls>().stationUsing);
	}

	static object call(PlayerAI ai, string method, object argument)
	{
		return typeof(PlayerAI).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ai, new object[] { argument });
	}

	[Fact]
	public void CPUPartnerRanksTargetsByThreatAndReach()
	{
		PlayerLevel level = PlayerLevel.Build(GameMode.Mode1P);
		PlayerAI ai = level.cpu.GetComponent<PlayerAI>();
		Assert.True(level.RunUntil(delegate { return level.cpuTurret.playerNumber == PlayerNumber.Player2; }, 600));
		Collider weak = enemy(level, 15f, 10f), strong = enemy(level, 15f, 50f), far = enemy(level, 25f, 50f), behind = enemy(level, -15f, 50f);

		// Turret: more health and less distance weigh more; an invincible enemy weighs nothing.
		Assert.True((float)call(ai, "calculateTurretWeight", strong) > (float)call(ai, "calculateTurretWeight", weak));
		Assert.True((float)call(ai, "calculateTurretWeight", strong) > (float)call(ai, "calculateTurretWeight", far));
		weak.GetComponent<HealthAndDamageNew>().isInvincible = true;
		Assert.Equal(0f, (float)call(ai, "calculateTurretWeight", weak));
		// A turret keeps to its own side of the ship and drops a target that is switched off.
		Assert.False((bool)call(ai, "isTurretTargetColliderInvalidated", strong));
		Assert.True((bool)call(ai, "isTurretTargetColliderInvalidated", behind));
		strong.enabled = false;
		Assert.True((bool)call(ai, "isTurretTargetColliderInvalidated", strong));

		// Shield: only what is on course to hit the ship counts, however heavy the rest.
		far.gameObject.AddComponent<Rigidbody>().velocity = -far.transform.position;
		behind.gameObject.AddComponent<Rigidbody>().velocity = behind.transform.position;
		Assert.Same(far, call(ai, "selectNormalShieldTarget", new Collider[] { behind, far }));
		far.GetComponent<Rigidbody>().velocity = new Vector3(1f, 0f, 0f);
		Assert.Null(call(ai, "selectNormalShieldTarget", new Collider[] { behind, far }));
	}

	[Fact]
	public void CPUPartnerSentToTheYamatoFiresItOnceAndItCoolsDown()
	{
		PlayerLevel level = PlayerLevel.Build(GameMode.Mode1P);
		List<YamatoState> states = new List<YamatoState>();
		EventManager.SharedInstance.AddListener<YamatoStateChangedEvent>(delegate(YamatoStateChangedEvent e) { states.Add(e.newState); });
		Assert.True(level.RunUntil(delegate { return level.cpuTurret.playerNumber == PlayerNumber.Player2; }, 600));

		level.cpu.GetComponent<PlayerAIMovement>().GoToStation(level.yamato);
		level.Run(1);
		Assert.Equal(PlayerNumber.PlayerNone, level.cpuTurret.playerNumber);
		Assert.True(level.RunUntil(delegate { return level.yamato.playerNumber == PlayerNumber.Player2; }, 300));
		ShipController ship = level.ship.GetComponent<ShipController>();
		Assert.True(level.RunUntil(ship.YamatoFiring, 10));
		level.Run(240);
		// Its smart fire then searches ahead of the weapon with Physics.OverlapSphere, which finds
		// nothing here, so it holds fire.
		Assert.Equal(new[] { YamatoState.Firing, YamatoState.Cooldown, YamatoState.Ready }, states.GetRange(states.Count - 3, 3));
		Assert.Equal(AIState.Search, level.cpu.GetComponent<PlayerAI>().currentState);
	}

	[Fact]
	public void ALadderIsLeftAtItsEndsOrSidewaysWhereAnExitAllowsIt()
	{
		PlayerLevel level = PlayerLevel.Build(GameMode.Mode2P);
		GameObject human = level.human;
		walkTo(level, human, KeyCode.RightArrow, -1.3f);
		// Up in the air is no grab.
		Input.SetKey(KeyCode.Space, true);
		level.Run(5);
		Input.SetKey(KeyCode.UpArrow, true);
		level.Run(5);
		Assert.Equal(PlayerState.Move, PlayerLevel.State(human));
		Input.SetKey(KeyCode.Space, false);
		Assert.True(level.RunUntil(delegate { return PlayerLevel.State(human) == PlayerState.Ladder; }, 60));

		// The middle exit opens to the left of the screen only (world +x).
		Assert.True(level.RunUntil(delegate { return human.transform.position.y >= 2.2f; }, 60));
		Input.SetKey(KeyCode.UpArrow, false);
		level.Press(5, KeyCode.RightArrow);
		Assert.Equal(PlayerState.Ladder, PlayerLevel.State(human));
		level.Press(5, KeyCode.LeftArrow);
		Assert.Equal(PlayerState.Move, PlayerLevel.State(human));
		Assert.True(human.transform.position.x > -1.5f);
	}

	[Fact]
	public void AStationRejectsACrystalOfTheKindItAlreadyHolds()
	{
		PlayerLevel level = PlayerLevel.Build(GameMode.Mode2P);
		level.turret.ForceApplyPowerup(PlayerLevel.Kind);
		level.Run(1);
		GameObject socketed = level.turret.currentSocketedFrontCrystal;
		Assert.StartsWith(level.upgradedModule.name, level.turret.currentModule.name);

		GameObject second = level.Drop(level.crystalPrefab, level.turret.transform.position);
		level.Run(10);
		Assert.Equal(ItemState.Dropped, second.GetComponent<CrystalController>().itemState);
		Assert.Same(socketed, level.turret.currentSocketedFrontCrystal);
		Assert.True(second.GetComponent<Rigidbody>().velocity.y > 0f);
	}
}
