/*
 * Plays a loaded level through simulated key presses and checks the players, the CPU partner and
 * the ship's control stations. PlayerLevel starts the level, picks six stations out of the ship's
 * controlStations by index and stands in for Unity's triggers: every pair registered with Watch is
 * tested after each engine frame, and the receiver gets OnTriggerEnter or OnTriggerExit when the
 * pair crosses into or out of reach. Tests therefore advance time only through PlayerLevel.Run,
 * RunUntil or Press, since stepping the engine directly would leave ladders, stations and items
 * unaware of who is near. walkTo moves a player by holding a key until a target x is passed, and
 * the CPU tests hand the AI a target through a private field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The ship of the level the game loads (Host/LevelScene.cs: its stations, ladder and crystals)
/// and the players PlayerManager.SpawnPlayers puts into it. The engine stand-in simulates no
/// physics, so the triggers Unity would report are sent here from overlaps: each watched pair gets
/// OnTriggerEnter/OnTriggerExit when the two come within reach. Positions are in the interior.
/// </summary>
public class PlayerLevel
{
	/// <summary>
	/// human and cpu are simply Player1 and Player2; in two-player mode cpu is the second human.
	/// </summary>
	public GameObject ship, interior, human, cpu;
	/// <summary>
	/// Filled from controlStations indices 0 to 5 in this order, so a level with a differently
	/// ordered list would map them wrong.
	/// </summary>
	public ControlStation turret, cpuTurret, yamato, engine, shield, map;

	/// <summary>
	/// One watched pair: inside holds the last state reported, so messages go out only on changes,
	/// and reach holds half-widths on x and y while z is ignored.
	/// </summary>
	private class Contact
	{
		public GameObject receiver;
		public Collider other;
		public Vector2 reach;
		public bool inside;
	}
	/// <summary>
	/// Pairs are never removed; Run skips the ones whose objects are gone.
	/// </summary>
	private List<Contact> contacts = new List<Contact>();

	public static PlayerLevel Start(GameMode mode)
	{
		Game.StartLevel(mode, 1);
		PlayerLevel level = new PlayerLevel();
		level.ship = GameObject.FindWithTag("Ship");
		ShipController shipController = level.ship.GetComponent<ShipController>();
		level.interior = shipController.shipInterior;
		level.turret = shipController.controlStations[0].GetComponent<ControlStation>();
		level.cpuTurret = shipController.controlStations[1].GetComponent<ControlStation>();
		level.yamato = shipController.controlStations[2].GetComponent<ControlStation>();
		level.engine = shipController.controlStations[3].GetComponent<ControlStation>();
		level.shield = shipController.controlStations[4].GetComponent<ControlStation>();
		level.map = shipController.controlStations[5].GetComponent<ControlStation>();
		level.human = PlayerManager.SharedInstance.GetPlayerByNumber(PlayerNumber.Player1);
		level.cpu = PlayerManager.SharedInstance.GetPlayerByNumber(PlayerNumber.Player2);

		foreach (GameObject player in PlayerManager.SharedInstance.AllPlayers)
		{
			Collider checker = player.transform.Find("LadderChecker").GetComponent<Collider>();
			// Every player watches every zone, each pair keeping its own flag; ladder zones get
			// the player's LadderChecker within 0.5 on each axis, stations its CharacterController
			// within 1.
			foreach (LadderBottom zone in UnityEngine.Object.FindObjectsOfType<LadderBottom>()) level.Watch(zone.gameObject, checker, 0.5f, 0.5f);
			foreach (LadderTop zone in UnityEngine.Object.FindObjectsOfType<LadderTop>()) level.Watch(zone.gameObject, checker, 0.5f, 0.5f);
			foreach (LadderExitPoint zone in UnityEngine.Object.FindObjectsOfType<LadderExitPoint>()) level.Watch(zone.gameObject, checker, 0.5f, 0.5f);
			foreach (GameObject station in shipController.controlStations) level.Watch(station, player.GetComponent<CharacterController>(), 1f, 1f);
		}
		// Running two frames reports the pairs that start in reach before any test acts.
		level.Run(2);
		return level;
	}

	/// <summary>
	/// An item lying in the ship (under its crystals folder), touchable by every player and
	/// socketable into the turret stations.
	/// </summary>
	public GameObject Drop(GameObject prefab, Vector3 position)
	{
		// position is local to the interior and TransformPoint turns it into world space, so
		// (-0.5, 0, 0) lies half an interior unit along the interior's x.
		GameObject item = (GameObject)UnityEngine.Object.Instantiate(prefab, interior.transform.TransformPoint(position), Quaternion.identity);
		item.transform.parent = ship.GetComponent<ShipController>().crystalsFolderTransform;
		foreach (GameObject player in PlayerManager.SharedInstance.AllPlayers)
		{
			// Players receive the item's Checker collider; the item receives each turret's
			// collider, with a taller reach of 1.5 on y.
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
				// Unity's == treats destroyed objects as null, so a destroyed item's pairs stop
				// being checked and send no last OnTriggerExit.
				if (contact.receiver == null || contact.other == null)
				{
					continue;
				}
				Vector3 offset = contact.receiver.transform.position - contact.other.transform.position;
				// A box test on world offsets: with reach (1, 1.5), an offset of (0.8, 1.2) is
				// inside and (1.2, 0) is not; a disabled collider counts as out of reach, so
				// disabling it sends one exit.
				bool inside = contact.other.enabled && Mathf.Abs(offset.x) <= contact.reach.x && Mathf.Abs(offset.y) <= contact.reach.y;
				if (inside != contact.inside)
				{
					contact.inside = inside;
					// SendMessage calls the method on every component of the receiver that has it,
					// passing the other collider.
					contact.receiver.SendMessage(inside ? "OnTriggerEnter" : "OnTriggerExit", contact.other);
				}
			}
		}
	}

	/// <summary>
	/// Checks before each frame and once after the last, so it returns true without stepping if the
	/// condition already holds and never runs more than maxFrames frames.
	/// </summary>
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
		// The extra frame lets the release be seen, so Press(n) runs n+1 frames in all.
		Run(1);
	}

	public static PlayerState State(GameObject player)
	{
		return player.GetComponent<PlayerInputController>().currentState;
	}

	public static int Bullets()
	{
		// Unity names instantiated copies with "(Clone)", so only live copies of the prefab named
		// Bullet are counted.
		return UnityEngine.Object.FindObjectsOfType<BulletController>().Count(delegate(BulletController b) { return b.name == "Bullet(Clone)"; });
	}
}

public class PlayerTests
{
	/// <summary>
	/// Holds the key until the player has passed x, then lets go and lets it settle.
	/// </summary>
	static void walkTo(PlayerLevel level, GameObject player, KeyCode key, float x)
	{
		// The product is positive while the player is still on the starting side of x and zero or
		// negative once x is reached or passed; from 0 towards -1.3, -1.0 gives (0.3)(1.3) > 0 and
		// -1.4 gives (-0.1)(1.3) < 0, in either direction of travel.
		float start = player.transform.localPosition.x;
		Input.SetKey(key, true);
		Assert.True(level.RunUntil(delegate { return (player.transform.localPosition.x - x) * (start - x) <= 0f; }, 300));
		Input.SetKey(key, false);
		// Ten frames with the key up let the player come to rest.
		level.Run(10);
	}

	[Fact]
	public void PlayerRunsJumpsAndClimbsTheLadder()
	{
		PlayerLevel level = PlayerLevel.Start(GameMode.Mode2P);
		GameObject human = level.human;
		Animator animator = human.GetComponent<PlayerController>().PlayerChild.GetComponent<Animator>();

		// Right on screen is world -x.
		Input.SetKey(KeyCode.RightArrow, true);
		level.Run(10);
		Assert.True(human.transform.localPosition.x < -0.3f);
		Assert.True(animator.GetFloat("Speed") > 0f);
		walkTo(level, human, KeyCode.RightArrow, -1.3f);

		// top keeps the highest y reached while Space is held for 60 frames.
		float top = 0f;
		Input.SetKey(KeyCode.Space, true);
		for (int i = 0; i < 60; i++)
		{
			level.Run(1);
			top = Mathf.Max(top, human.transform.localPosition.y);
		}
		Input.SetKey(KeyCode.Space, false);
		Assert.True(top > 1f);
		Assert.Equal(0f, human.transform.localPosition.y);

		Input.SetKey(KeyCode.UpArrow, true);
		level.Run(5);
		Assert.Equal(PlayerState.Ladder, PlayerLevel.State(human));
		Assert.True(animator.GetBool("Ladder"));
		// The state turns back to Move once the climb ends at the top.
		Assert.True(level.RunUntil(delegate { return PlayerLevel.State(human) == PlayerState.Move; }, 120));
		Input.SetKey(KeyCode.UpArrow, false);
		level.Run(30);
		Assert.True(human.transform.localPosition.y > 4f);
		// A precision of 2 compares both values rounded to two decimals.
		Assert.Equal(-1.5f, human.transform.localPosition.x, 2);
	}

	[Fact]
	public void PlayerOperatesATurretWhoseFireMakesBullets()
	{
		PlayerLevel level = PlayerLevel.Start(GameMode.Mode2P);
		GameObject human = level.human;
		List<GameEvent> events = new List<GameEvent>();
		EventManager.SharedInstance.AddListener<PlayerEnteredStationEvent>(delegate(PlayerEnteredStationEvent e) { events.Add(e); });
		EventManager.SharedInstance.AddListener<PlayerExitedStationEvent>(delegate(PlayerExitedStationEvent e) { events.Add(e); });
		// In two-player mode Switch opens no AI overlay.
		EventManager.SharedInstance.AddListener<PlayerPressedAIOverlayButtonEvent>(delegate(PlayerPressedAIOverlayButtonEvent e) { events.Add(e); });
		// N is the Switch key; tapping it first and listening for overlay events lets
		// Assert.Single below prove two-player mode raises none.
		level.Press(2, KeyCode.N);
		// At -4.5 the player is within the turret's watched reach.
		walkTo(level, human, KeyCode.RightArrow, -4.5f);

		Input.SetKey(KeyCode.M, true);
		level.Run(2);
		Assert.Equal(PlayerState.Controls, PlayerLevel.State(human));
		Assert.Equal(PlayerNumber.Player1, level.turret.playerNumber);
		PlayerEnteredStationEvent entered = Assert.IsType<PlayerEnteredStationEvent>(Assert.Single(events));
		Assert.Same(human, entered.player);
		Assert.Same(level.turret.gameObject, entered.controlStation);
		// Keeping M held 60 frames more is what fires the bullets counted next.
		level.Run(60);
		Input.SetKey(KeyCode.M, false);
		Assert.True(PlayerLevel.Bullets() >= 3);

		// The stick turns the turret while the player stays put: right on screen is 90 degrees.
		float x = human.transform.localPosition.x;
		level.Press(120, KeyCode.RightArrow);
		Assert.Equal(x, human.transform.localPosition.x);
		Assert.InRange(level.turret.controlsFor.transform.eulerAngles.z, 85f, 95f);

		// Space takes the player out of the station, the second event after the entry.
		level.Press(1, KeyCode.Space);
		Assert.Equal(PlayerState.Move, PlayerLevel.State(human));
		Assert.Equal(PlayerNumber.PlayerNone, level.turret.playerNumber);
		PlayerExitedStationEvent exited = Assert.IsType<PlayerExitedStationEvent>(events[1]);
		Assert.Same(level.turret.gameObject, exited.controlStation);
	}

	[Fact]
	public void PlayerCarriesACrystalIntoAStationThatUpgradesAndACrowbarPriesItOut()
	{
		PlayerLevel level = PlayerLevel.Start(GameMode.Mode2P);
		GameObject human = level.human;
		CarryItems carryItems = human.GetComponent<CarryItems>();
		List<GameEvent> events = new List<GameEvent>();
		EventManager.SharedInstance.AddListener<PlayerPickedUpPowerupEvent>(delegate(PlayerPickedUpPowerupEvent e) { events.Add(e); });
		EventManager.SharedInstance.AddListener<PlayerDroppedPowerupEvent>(delegate(PlayerDroppedPowerupEvent e) { events.Add(e); });
		// Drop registers each item with both players and both turrets, so pickups and socketing
		// arrive like triggers.
		GameObject crystal = level.Drop(PowerupPrefabManager.SharedInstance.GetCrystalPrefab(SceneTable.LevelCrystal), new Vector3(-0.5f, 0f, 0f));
		GameObject crowbar = level.Drop(PowerupPrefabManager.SharedInstance.crowbarPrefab, new Vector3(-3f, 0f, 0f));
		// The module prefab chosen for a turret with a front crystal of the level's kind and no
		// second crystal; instances carry "(Clone)", hence StartsWith.
		string upgradedModule = PowerupPrefabManager.SharedInstance.GetStationModulePrefab(new CrystalGrouping(SceneTable.LevelCrystal, CrystalType.None), ControlID.Turret).name;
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
		// The 30 frames let the dropped crystal settle into the socket.
		level.Run(30);
		Assert.Equal(ItemState.Socketed, crystal.GetComponent<CrystalController>().itemState);
		Assert.Equal(SceneTable.LevelCrystal, level.turret.currentCrystalGrouping.frontCrystalType);
		Assert.StartsWith(upgradedModule, level.turret.currentModule.name);

		// The crowbar, carried in the same way, knocks the crystal out and the default module returns.
		walkTo(level, human, KeyCode.LeftArrow, -3f);
		level.Press(1, KeyCode.M);
		Assert.Equal(ItemState.Held, crowbar.GetComponent<CrowbarController>().itemState);
		walkTo(level, human, KeyCode.RightArrow, -4.5f);
		level.Press(1, KeyCode.M);
		level.Run(5);
		// Both originals are destroyed; the single crystal found next is a new loose one.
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
		// side is the unit vector from the interior towards the CPU's turret; the enemy sits
		// distance units from the ship's centre along it.
		Vector3 side = (level.cpuTurret.transform.position - level.interior.transform.position).normalized;
		return Prefabs.SceneObject("Enemy", delegate(GameObject g)
		{
			g.tag = "Enemy";
			g.transform.position = level.ship.transform.position + side * distance;
			g.GetComponent<HealthAndDamageNew>().health = health;
		}, typeof(SphereCollider), typeof(HealthAndDamageNew)).GetComponent<Collider>();
	}

	/// <summary>
	/// Looked up once for every test; GetValue and SetValue throw if the private field is renamed.
	/// </summary>
	static readonly FieldInfo targetField = typeof(PlayerAI).GetField("currentTargetCollider", BindingFlags.Instance | BindingFlags.NonPublic);

	[Fact]
	public void CPUPartnerClimbsToItsTurretAndFiresAtAnEnemyNearTheShip()
	{
		PlayerLevel level = PlayerLevel.Start(GameMode.Mode1P);
		PlayerAI ai = level.cpu.GetComponent<PlayerAI>();
		Assert.Equal(PlayerType.CPU, level.cpu.GetComponent<PlayerController>().Type);
		Assert.True(level.RunUntil(delegate { return level.cpuTurret.playerNumber == PlayerNumber.Player2; }, 600));
		Assert.True(level.cpu.transform.localPosition.y > 4f);
		Assert.Equal(AIState.Search, ai.currentState);
		Assert.Same(level.cpuTurret, ai.currentControlStation);

		// The search itself asks Physics.OverlapSphere, which finds no colliders in the stand-in, so
		// the AI is handed the enemy the search would find; from there it aims and fires on its own.
		Collider target = enemy(level, 15f, 10f);
		level.Run(10);
		// Still null after ten frames, which shows the search alone found nothing before the
		// target is handed over.
		Assert.Null(targetField.GetValue(ai));
		targetField.SetValue(ai, target);
		int bullets = PlayerLevel.Bullets();
		level.Run(60);
		Assert.Equal(AIState.Shoot, ai.currentState);
		Assert.True(PlayerLevel.Bullets() > bullets);
		Vector3 aim = level.cpuTurret.controlsFor.transform.up;
		// The turret device's up vector must lie within 10 degrees of the line from the ship's
		// centre to the enemy.
		Assert.True(Vector3.Angle(aim, target.transform.position - level.ship.transform.position) < 10f);
	}

	[Fact]
	public void AStationTakesOnePlayerAndLeavingFreesIt()
	{
		PlayerLevel level = PlayerLevel.Start(GameMode.Mode2P);
		GameObject second = PlayerManager.SharedInstance.GetPlayerByNumber(PlayerNumber.Player2);
		walkTo(level, level.human, KeyCode.RightArrow, -4.5f);
		level.Press(1, KeyCode.M);
		walkTo(level, second, KeyCode.D, -4.2f);

		// Z, the second player's key here, does nothing at a turret already held.
		level.Press(1, KeyCode.Z);
		Assert.Equal(PlayerNumber.Player1, level.turret.playerNumber);
		Assert.Equal(PlayerState.Move, PlayerLevel.State(second));
		Assert.Equal(PlayerState.Controls, PlayerLevel.State(level.human));

		// After B the human is out and the turret free, so the same Z now seats the second player.
		level.Press(1, KeyCode.B);
		Assert.Equal(PlayerNumber.PlayerNone, level.turret.playerNumber);
		Assert.Equal(PlayerState.Move, PlayerLevel.State(level.human));
		level.Press(1, KeyCode.Z);
		Assert.Equal(PlayerNumber.Player2, level.turret.playerNumber);
		Assert.Same(level.turret.gameObject, second.GetComponent<OperateControls>().stationUsing);
	}

	[Fact]
	public void CPUPartnerSentToTheYamatoThroughTheOverlayFiresItOnceAndItCoolsDown()
	{
		PlayerLevel level = PlayerLevel.Start(GameMode.Mode1P);
		List<YamatoState> states = new List<YamatoState>();
		EventManager.SharedInstance.AddListener<YamatoStateChangedEvent>(delegate(YamatoStateChangedEvent e) { states.Add(e.newState); });
		Assert.True(level.RunUntil(delegate { return level.cpuTurret.playerNumber == PlayerNumber.Player2; }, 600));

		// Holding Switch opens the AI overlay; the stick towards the Yamato (screen right) sends the
		// CPU partner there.
		List<GameEvent> overlay = new List<GameEvent>();
		EventManager.SharedInstance.AddListener<PlayerPressedAIOverlayButtonEvent>(delegate(PlayerPressedAIOverlayButtonEvent e) { overlay.Add(e); });
		Input.SetKey(KeyCode.N, true);
		// N stays held around the two-frame press so the stick reads as an overlay choice.
		level.Press(2, KeyCode.RightArrow);
		Input.SetKey(KeyCode.N, false);
		Assert.Same(level.human, Assert.IsType<PlayerPressedAIOverlayButtonEvent>(Assert.Single(overlay)).player);
		Assert.Equal(PlayerNumber.PlayerNone, level.cpuTurret.playerNumber);
		Assert.True(level.RunUntil(delegate { return level.yamato.playerNumber == PlayerNumber.Player2; }, 300));
		ShipController ship = level.ship.GetComponent<ShipController>();
		// The ShipController method is passed as the condition, checked for up to 10 frames.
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
		PlayerLevel level = PlayerLevel.Start(GameMode.Mode2P);
		GameObject human = level.human;
		walkTo(level, human, KeyCode.RightArrow, -1.3f);
		// Up in the air is no grab.
		Input.SetKey(KeyCode.Space, true);
		level.Run(5);
		Input.SetKey(KeyCode.UpArrow, true);
		level.Run(5);
		Assert.Equal(PlayerState.Move, PlayerLevel.State(human));
		Input.SetKey(KeyCode.Space, false);
		// Up is still held, so once Space is released and the player lands at the foot, the ladder
		// is grabbed.
		Assert.True(level.RunUntil(delegate { return PlayerLevel.State(human) == PlayerState.Ladder; }, 60));

		// The middle exit opens to the left of the screen only (world +x).
		Assert.True(level.RunUntil(delegate { return human.transform.localPosition.y >= 2.2f; }, 60));
		Input.SetKey(KeyCode.UpArrow, false);
		level.Press(5, KeyCode.RightArrow);
		Assert.Equal(PlayerState.Ladder, PlayerLevel.State(human));
		level.Press(5, KeyCode.LeftArrow);
		Assert.Equal(PlayerState.Move, PlayerLevel.State(human));
		// Leaving to world +x puts the player past the ladder line at -1.5.
		Assert.True(human.transform.localPosition.x > -1.5f);
	}

	[Fact]
	public void AStationRejectsACrystalOfTheKindItAlreadyHolds()
	{
		PlayerLevel level = PlayerLevel.Start(GameMode.Mode2P);
		// Sockets the crystal without carrying it; the frame lets the module swap.
		level.turret.ForceApplyPowerup(SceneTable.LevelCrystal);
		level.Run(1);
		GameObject socketed = level.turret.currentSocketedFrontCrystal;
		Assert.StartsWith("TurretModuleUpgraded", level.turret.currentModule.name);

		// Drop reads the turret's localPosition as an interior-local point.
		GameObject second = level.Drop(PowerupPrefabManager.SharedInstance.GetCrystalPrefab(SceneTable.LevelCrystal), level.turret.transform.localPosition);
		level.Run(10);
		Assert.Equal(ItemState.Dropped, second.GetComponent<CrystalController>().itemState);
		Assert.Same(socketed, level.turret.currentSocketedFrontCrystal);
		// Rejection shows as an upward push on the crystal's Rigidbody.
		Assert.True(second.GetComponent<Rigidbody>().velocity.y > 0f);
	}

	[Fact]
	public void PlayerAtTheEngineThrustsTheShipTheWayItsDeviceTurns()
	{
		PlayerLevel level = PlayerLevel.Start(GameMode.Mode2P);
		Rigidbody ship = level.ship.GetComponent<Rigidbody>();
		walkTo(level, level.human, KeyCode.LeftArrow, 7.5f);
		level.Press(1, KeyCode.M);
		Assert.Same(level.engine.gameObject, level.human.GetComponent<OperateControls>().stationUsing);
		level.Press(120, KeyCode.RightArrow);
		Assert.InRange(level.engine.controlsFor.transform.eulerAngles.z, 85f, 95f);

		// Fire runs the engine: it pushes the ship away from where the device points.
		Vector3 before = ship.velocity;
		level.Press(30, KeyCode.M);
		// The change in velocity over the 31 frames of Press, 30 with M held and one after
		// release.
		Vector3 thrust = ship.velocity - before;
		Assert.True(thrust.magnitude > 5f);
		Assert.True(Vector3.Angle(thrust, -level.engine.controlsFor.transform.up) < 5f);
	}

	[Fact]
	public void TheStickLowersAndTurnsTheShieldAndLettingGoRaisesIt()
	{
		PlayerLevel level = PlayerLevel.Start(GameMode.Mode2P);
		walkTo(level, level.human, KeyCode.LeftArrow, 4.5f);
		level.Press(1, KeyCode.M);
		// The cast throws if the shield station holds another module controller.
		ShieldModuleController shield = (ShieldModuleController)level.shield.currentModuleController;
		int downs = 0;
		shield.ShieldDownEvent += delegate { downs++; };

		Input.SetKey(KeyCode.RightArrow, true);
		level.Run(120);
		Assert.True(shield.isDown);
		Assert.False(shield.shieldPlane.activeSelf);
		Assert.True(downs > 0);
		Assert.InRange(level.shield.controlsFor.transform.eulerAngles.z, 85f, 95f);
		Input.SetKey(KeyCode.RightArrow, false);
		// Letting go must raise the shield again within 60 frames.
		Assert.True(level.RunUntil(delegate { return !shield.isDown; }, 60));
		Assert.True(shield.shieldPlane.activeSelf);
	}

	[Fact]
	public void PlayerAtTheMapStationOpensTheWorldMapAndFireLeavesAndClosesIt()
	{
		PlayerLevel level = PlayerLevel.Start(GameMode.Mode2P);
		WorldMapController map = WorldMapController.SharedSceneInstance;
		walkTo(level, level.human, KeyCode.RightArrow, -7.5f);
		level.Press(1, KeyCode.M);
		// Waits until the map is shown and has finished animating in.
		Assert.True(level.RunUntil(delegate { return map.visible && !map.animating; }, 120));
		Assert.True(map.mapPlane.activeSelf);

		level.Press(1, KeyCode.M);
		Assert.Equal(PlayerState.Move, PlayerLevel.State(level.human));
		// visibleInAnyForm going false marks the map fully closed, not just animating out.
		Assert.True(level.RunUntil(delegate { return !map.visibleInAnyForm; }, 120));
		Assert.False(map.mapTV.activeSelf);
	}

	[Fact]
	public void CPUPartnerSentToTheShieldThroughTheOverlayTakesIt()
	{
		PlayerLevel level = PlayerLevel.Start(GameMode.Mode1P);
		Assert.True(level.RunUntil(delegate { return level.cpuTurret.playerNumber == PlayerNumber.Player2; }, 600));
		// The shield lies to the left on screen, down the ladder.
		Input.SetKey(KeyCode.N, true);
		level.Press(2, KeyCode.LeftArrow);
		Input.SetKey(KeyCode.N, false);
		// The walk down the ladder to the shield may take up to 600 frames.
		Assert.True(level.RunUntil(delegate { return level.shield.playerNumber == PlayerNumber.Player2; }, 600));
		Assert.Equal(AIState.Search, level.cpu.GetComponent<PlayerAI>().currentState);
	}
}
