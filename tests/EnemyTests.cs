/*
 * Plays fights in the level Game.StartLevel loads. SceneTable and Prefabs build the enemies and
 * bullets, each boss and its tile are wired field by field, and EngineLoop drives the frames. No
 * physics runs, so hit and strip advance frames until two objects are within one unit and then
 * send OnTriggerEnter by hand. capture stores every log message for unlocked and also keeps errors
 * and exceptions with their stack traces; each test ends by asserting none arrived, showing them
 * through failures. Boss tests call bossLevel to collect warp exits and wait on that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Enemies, bullets and damage, and the bosses (their prefabs test rigs), in the level the game
/// loads. Physics simulates nothing, so the trigger messages Unity would send are sent here when a
/// bullet reaches what it flies at.
/// </summary>
public class EnemyTests : IDisposable
{
	/// <summary>
	/// Only Error and Exception logs, each message followed by its stack trace.
	/// </summary>
	private readonly List<string> errors = new List<string>();

	public EnemyTests()
	{
		// Resets before capture is attached, so nothing the reset logs is counted.
		Game.Reset();
		Application.logMessageReceived += capture;
	}

	public void Dispose()
	{
		Application.logMessageReceived -= capture;
		// Removes the listener that bossLevel adds and turns player input back on; the boss
		// sequences turn input off, so a test that stops midway can leave it off.
		EventManager.SharedInstance.RemoveListener<WarpExitCreatedEvent>(warpExitCreated);
		Controls.playerInputEnabled = true;
	}

	/// <summary>
	/// Every warp exit announced while bossLevel's listener is attached, in order.
	/// </summary>
	private readonly List<GameObject> warpExits = new List<GameObject>();

	private void warpExitCreated(WarpExitCreatedEvent e)
	{
		warpExits.Add(e.warpExit);
	}

	private readonly List<string> logs = new List<string>();

	private string failures
	{
		// One entry per line; used as the assertion message, so a failed errors.Count == 0 check
		// prints every logged error.
		get { return string.Join("\n", errors); }
	}

	private void capture(string message, string stackTrace, LogType type)
	{
		logs.Add(message);
		if (type == LogType.Exception || type == LogType.Error)
		{
			errors.Add(message + "\n" + stackTrace);
		}
	}

	// ---- the level's objects ----

	private static GameObject tagged(GameObject gameObject, string tag)
	{
		// Returns the same object, so tagging can wrap a construction call.
		gameObject.tag = tag;
		return gameObject;
	}

	/// <summary>
	/// The level the game loads, at the given difficulty, its ship moved to the origin and its spawn
	/// lord stopped (as a boss level's toggles keep it): returns the ship.
	/// </summary>
	private static GameObject level(GameDifficulty difficulty = GameDifficulty.Normal)
	{
		// FindWithTag returns null when no active object carries the tag, so the loaded level must
		// hold an active SpawnLord and Ship or the calls below throw.
		Game.StartLevel(GameMode.Mode2P, 1, false, difficulty);
		GameObject.FindWithTag("SpawnLord").SetActive(false);
		GameObject ship = GameObject.FindWithTag("Ship");
		// With the ship at the origin, positions the tests use, such as (0, 20, 0), lie straight
		// above it.
		ship.transform.position = Vector3.zero;
		return ship;
	}

	/// <summary>
	/// The ship's shield: a collider of its own body, reflecting enemy bullets as friendly ones of
	/// at least medium damage.
	/// </summary>
	private static GameObject shield(GameObject ship)
	{
		GameObject shield = tagged(Prefabs.SceneObject("Shield", delegate(GameObject gameObject)
		{
			HealthAndDamageNew health = gameObject.GetComponent<HealthAndDamageNew>();
			// Infinite health, so no damage taken brings it to zero.
			health.health = float.PositiveInfinity;
			health.reflectionProperties.reflector = true;
			health.reflectionProperties.reflectedBulletType = BulletController.BulletOrigin.Friendly;
			health.reflectionProperties.changeDamageOnReflection = true;
			health.reflectionProperties.reflectedBulletMinimumDamageAmount = DamageAmount.Medium;
		}, typeof(Rigidbody), typeof(SphereCollider), typeof(HealthAndDamageNew)), "Shield");
		// With worldPositionStays false the local offset below is kept: the shield sits at (0, 5,
		// 0), between the ship and enemies placed at y 20.
		shield.transform.SetParent(ship.transform, false);
		shield.transform.localPosition = new Vector3(0f, 5f, 0f);
		return shield;
	}

	private static CoroutineTimer timer(float duration)
	{
		return new CoroutineTimer(duration);
	}

	private static GameObject spawn(GameObject prefab, Vector3 position)
	{
		// Instantiate returns an Object, so the copy is cast; its name gains "(Clone)", which
		// several tests search by.
		return (GameObject)UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity);
	}

	/// <summary>
	/// Runs frames until the bullet is within reach of the target, then sends the trigger message
	/// Unity would send.
	/// </summary>
	private static void hit(GameObject bullet, Collider target)
	{
		// Gives the bullet up to 600 frames; if it never comes within one unit, the test fails
		// here instead of sending the message.
		Assert.True(EngineLoop.RunUntil(delegate { return Vector3.Distance(bullet.transform.position, target.transform.position) < 1f; }, 600));
		// Sent to the bullet with the target's collider as argument, so the bullet's own trigger
		// handling decides the outcome.
		bullet.SendMessage("OnTriggerEnter", target);
	}

	// ---- fight ----

	[Fact]
	public void AShipBulletDamagesAnEnemyByItsAmountAndTheEnemyDiesAtZeroHealth()
	{
		// The ship's turret cannon, pointing up.
		CannonController cannon = level().GetComponentInChildren<CannonController>();
		// Six health: the first shot leaves 2, so a second shot is needed.
		GameObject prefab = SceneTable.EnemyPrefab("Enemy", 6f, typeof(ShakeScreenOnDeath), typeof(GiveMacGuffinsOnDeath));
		prefab.GetComponent<ShakeScreenOnDeath>().animationType = CameraShakeAnimationType.Medium;
		prefab.GetComponent<GiveMacGuffinsOnDeath>().numberOfMacGuffinsToSpawn = 2;
		// Renamed so the spawned MacGuffins can be counted by the name MacGuffin(Clone).
		prefab.GetComponent<GiveMacGuffinsOnDeath>().macGuffinPrefab.name = "MacGuffin";
		// On the cannon's line, 20 units above the ship.
		GameObject enemy = spawn(prefab, new Vector3(0f, 20f, 0f));
		// Lets the new enemy run its first frames before it is hit.
		EngineLoop.Run(3);

		List<BulletCollisionEventArgs.CollisionType> collisions = new List<BulletCollisionEventArgs.CollisionType>();
		List<GameObject> killers = new List<GameObject>();
		enemy.GetComponent<HealthAndDamageNew>().DeathEvent += delegate(GameObject sender, DeathEventArgs e) { killers.Add(e.other); };
		GameObject first = cannon.Fire();
		first.GetComponent<BulletController>().CollisionEvent += delegate(GameObject sender, BulletCollisionEventArgs e) { collisions.Add(e.impactType); };
		hit(first, enemy.GetComponent<Collider>());
		// 6 - 2 = 4: the cannon's bullet deals 4.
		Assert.Equal(2f, enemy.GetComponent<HealthAndDamageNew>().health);
		Assert.Equal(new[] { BulletCollisionEventArgs.CollisionType.Normal }, collisions);
		EngineLoop.Step();
		// Unity's == treats a destroyed object as null, so this shows the bullet was removed a
		// frame after its hit.
		Assert.True(first == null);

		GameObject second = cannon.Fire();
		hit(second, enemy.GetComponent<Collider>());
		// The death reports the bullet that dealt the killing blow, and reports it only once.
		Assert.Equal(new[] { second }, killers);
		EngineLoop.Step();
		Assert.True(enemy == null);
		Assert.Equal(1, LevelStatistics.SharedSceneInstance.enemiesDestroyed);
		// The Medium shake set on the prefab appears as the Medium bool of the CameraShaker's
		// Animator.
		Assert.True(GameObject.FindWithTag("CameraShaker").GetComponent<Animator>().GetBool("Medium"));
		// Two MacGuffins, counted among all transforms by clone name.
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == "MacGuffin(Clone)"));
		Assert.True(errors.Count == 0, failures);
	}

	[Fact]
	public void TheLevelsShooterChargesAtTheShipThenFiresABulletThatDamagesIt()
	{
		GameObject playerShip = level();
		// The Shooter as the level's exit guards spawn it.
		GameObject prefab = UnityEngine.Object.FindObjectOfType<MacGuffinCountEnemySpawnerController>().enemyPrefab;
		// Five units to the side, so the charge runs at an angle toward the ship at the origin.
		GameObject enemy = spawn(prefab, new Vector3(5f, 20f, 0f));
		Animator animator = enemy.GetComponent<Animator>();
		Rigidbody body = enemy.GetComponent<Rigidbody>();

		// The charge winds up, then throws the enemy at the ship.
		Assert.True(EngineLoop.RunUntil(delegate { return animator.GetBool(AnimationProperties.PreChargeAt); }, 10), failures);
		// Still at rest during the wind-up.
		Assert.Equal(Vector3.zero, body.velocity);
		Assert.True(EngineLoop.RunUntil(delegate { return animator.GetBool(AnimationProperties.ChargeAt); }, 40), failures);
		Vector3 toShip = (playerShip.transform.position - enemy.transform.position).normalized;
		// Dot with the unit direction gives the speed along the line to the ship; over 29 means
		// the enemy is thrown straight at it.
		Assert.True(Vector3.Dot(body.velocity, toShip) > 29f);

		// Once the charge ends the shot follows, fired at the ship (the level's other Shooters fire too).
		GameObject fired = null;
		// Matched by clone name and by lying within 2 units of this enemy, which rules out the
		// other Shooters' bullets; fired stays null until one appears.
		Assert.True(EngineLoop.RunUntil(delegate { fired = GameObject.FindGameObjectsWithTag("Bullet").FirstOrDefault(b => b.name == "ShooterBullet(Clone)" && Vector3.Distance(b.transform.position, enemy.transform.position) < 2f); return fired != null; }, 40));
		// The charge has ended by the time the shot appears.
		Assert.False(animator.GetBool(AnimationProperties.ChargeAt));
		Assert.Equal(BulletController.BulletOrigin.Enemy, fired.GetComponent<BulletController>().origin);
		hit(fired, playerShip.GetComponent<ShipController>().shipHitSphere.GetComponent<Collider>());
		// The ship starts at 100, so the Shooter's bullet deals 2.
		Assert.Equal(98f, playerShip.GetComponent<HealthAndDamageNew>().health);
		Assert.True(errors.Count == 0, failures);
	}

	[Fact]
	public void AShieldReflectsEnemyBulletsBackAtEnemiesAndInvincibleEnemiesTakeNoDamage()
	{
		GameObject playerShip = level();
		GameObject playerShield = shield(playerShip);
		// Mini damage: after it reflects off the shield, the bullet must deal the shield's Medium
		// minimum.
		GameObject prefab = SceneTable.BulletPrefab("Bullet", DamageAmount.Mini);
		prefab.GetComponent<BulletController>().reflectionProperties.reflectable = true;
		prefab.GetComponent<BulletController>().reflectionProperties.changeOriginOnReflaction = true;
		GameObject enemy = spawn(SceneTable.EnemyPrefab("Enemy", 10f), new Vector3(0f, 20f, 0f));
		EngineLoop.Run(3);

		// Fired down at the ship, the bullet turns back off the shield as a friendly one of medium
		// damage and hurts the enemy.
		GameObject reflected = spawn(prefab, new Vector3(0f, 12f, 0f));
		reflected.GetComponent<BulletController>().origin = BulletController.BulletOrigin.Enemy;
		// Spawned between the shield at y 5 and the enemy at y 20, and sent down at the shield.
		reflected.GetComponent<BulletController>().initialVector = Vector3.down;
		List<BulletCollisionEventArgs.CollisionType> collisions = new List<BulletCollisionEventArgs.CollisionType>();
		reflected.GetComponent<BulletController>().CollisionEvent += delegate(GameObject sender, BulletCollisionEventArgs e) { collisions.Add(e.impactType); };
		hit(reflected, playerShield.GetComponent<Collider>());
		Assert.Equal(BulletController.BulletOrigin.Friendly, reflected.GetComponent<BulletController>().origin);
		// Still 100: the shield took the bullet, not the hull.
		Assert.Equal(100f, playerShip.GetComponent<HealthAndDamageNew>().health);
		// The same bullet object, now flying back up.
		hit(reflected, enemy.GetComponent<Collider>());
		// 10 - 4 = 6, the Medium amount and not the bullet's own Mini.
		Assert.Equal(6f, enemy.GetComponent<HealthAndDamageNew>().health);
		// One bullet raised both events: Reflected at the shield, then Normal at the enemy.
		Assert.Equal(new[] { BulletCollisionEventArgs.CollisionType.Reflected, BulletCollisionEventArgs.CollisionType.Normal }, collisions);

		// Invincibility is counted: two holds need two releases; it stops bullets but not forced
		// damage.
		HealthAndDamageNew enemyHealth = enemy.GetComponent<HealthAndDamageNew>();
		enemyHealth.isInvincible = true;
		enemyHealth.isInvincible = true;
		// Two holds and one release leave one hold, so the enemy stays invincible.
		enemyHealth.isInvincible = false;
		GameObject stopped = spawn(prefab, new Vector3(0f, 10f, 0f));
		// The origin is left as the prefab sets it, which the check below expects to be Friendly.
		stopped.GetComponent<BulletController>().initialVector = Vector3.up;
		stopped.GetComponent<BulletController>().CollisionEvent += delegate(GameObject sender, BulletCollisionEventArgs e) { collisions.Add(e.impactType); };
		hit(stopped, enemy.GetComponent<Collider>());
		Assert.Equal(BulletController.BulletOrigin.Friendly, stopped.GetComponent<BulletController>().origin);
		// Third entry, because both bullets add to the same collisions list.
		Assert.Equal(BulletCollisionEventArgs.CollisionType.Invincible, collisions[2]);
		// Still 6: the bullet did nothing while a hold remains.
		Assert.Equal(6f, enemyHealth.health);
		// ForceDamage ignores the hold: 6 becomes 5.
		enemyHealth.ForceDamage(1f, null);
		Assert.Equal(5f, enemyHealth.health);
		// The second release ends invincibility, so plain Damage now applies: 5 becomes 4.
		enemyHealth.isInvincible = false;
		enemyHealth.Damage(1f, null);
		Assert.Equal(4f, enemyHealth.health);
		EngineLoop.Step();
		// The stopped bullet is removed too, although it dealt no damage.
		Assert.True(stopped == null);
		Assert.True(errors.Count == 0, failures);
	}

	[Fact]
	public void DifficultyAndCrystalModifiersChangeAnEnemysHealthAndTheDamageItTakes()
	{
		level(GameDifficulty.Easy);
		// On Easy, 10 becomes 7.5, a factor of 0.75, whether or not the prefab has
		// DifficultyHealthModifier.
		Assert.Equal(7.5f, spawn(SceneTable.EnemyPrefab("Enemy", 10f), Vector3.zero).GetComponent<HealthAndDamageNew>().health);
		Assert.Equal(7.5f, spawn(SceneTable.EnemyPrefab("Enemy", 10f, typeof(DifficultyHealthModifier)), Vector3.zero).GetComponent<HealthAndDamageNew>().health);
		GameObject infinite = SceneTable.EnemyPrefab("Enemy", float.PositiveInfinity);
		// Infinite health stays infinite on Easy.
		Assert.Equal(float.PositiveInfinity, spawn(infinite, Vector3.zero).GetComponent<HealthAndDamageNew>().health);
		GameObject notEnemy = Prefabs.Make("Prop", typeof(HealthAndDamageNew));
		notEnemy.GetComponent<HealthAndDamageNew>().health = 10f;
		// Made with Prefabs.Make rather than EnemyPrefab, this object keeps its 10 unscaled.
		Assert.Equal(10f, spawn(notEnemy, Vector3.zero).GetComponent<HealthAndDamageNew>().health);

		level(GameDifficulty.Hard);
		GameObject tough = SceneTable.EnemyPrefab("Enemy", 10f, typeof(DifficultyHealthModifier), typeof(BulletDamageModifier));
		// Hard with a multiplier of 2: 10 becomes the 20 checked below.
		tough.GetComponent<DifficultyHealthModifier>().hardModeMultiplier = 2f;
		BulletDamageModifier.BulletDamageModifierContainer modifier = new BulletDamageModifier.BulletDamageModifierContainer();
		// The grouping is listed as (None, Override); the bullets below try it in both orders.
		modifier.crystalGrouping = new CrystalGrouping(CrystalType.None, CrystalType.Override);
		modifier.damagePerDamageEvent = 0.5f;
		tough.GetComponent<BulletDamageModifier>().modifiers = new[] { modifier };
		GameObject enemy = spawn(tough, Vector3.zero);
		HealthAndDamageNew health = enemy.GetComponent<HealthAndDamageNew>();
		EngineLoop.Run(3);
		Assert.Equal(20f, health.health);

		// Bullets of a listed crystal grouping (either order) deal the modifier's fixed damage;
		// others and non-bullets deal their own.
		GameObject crystalBullet = SceneTable.BulletPrefab("Bullet", DamageAmount.Large);
		Prefabs.Fill(crystalBullet.AddComponent<ModuleIdentifier>(), 0);
		crystalBullet.GetComponent<ModuleIdentifier>().crystalGrouping = new CrystalGrouping(CrystalType.Override, CrystalType.None);
		// (Override, None) is the listed grouping reversed and still matches, so the 8 passed in
		// is replaced by 0.5: 20 becomes 19.5.
		health.Damage(8f, spawn(crystalBullet, Vector3.one));
		Assert.Equal(19.5f, health.health);
		crystalBullet.GetComponent<ModuleIdentifier>().crystalGrouping = new CrystalGrouping(CrystalType.None, CrystalType.None);
		// (None, None) is not listed, so the bullet deals the full 8: 19.5 becomes 11.5.
		health.Damage(8f, spawn(crystalBullet, Vector3.one));
		Assert.Equal(11.5f, health.health);
		Assert.True(errors.Count == 0, failures);
	}

	[Fact]
	public void ArmourReflectsBulletsUntilTheShieldKnocksItOpenForAWhile()
	{
		GameObject playerShip = level();
		GameObject playerShield = shield(playerShip);
		GameObject prefab = SceneTable.EnemyPrefab("Enemy", 10f, typeof(MeshRenderer), typeof(ArmourHandler));
		ArmourHandler armour = prefab.GetComponent<ArmourHandler>();
		armour.vulnerableMat = new Material((Shader)null);
		armour.shieldReboundProperties.makeVulnerable = true;
		armour.shieldReboundProperties.velocity = 5f;
		// Short timers keep the whole open-and-close cycle within the 15 and 90 frames run below.
		armour.loseInvincibilityDelayTimer = timer(0.2f);
		armour.vulnerabilityTimer = timer(1f);
		armour.closeArmourTimer = timer(0.2f);
		armour.justReboundedTimer = timer(0.5f);
		prefab.GetComponent<EnemyController>().impactDamageDealtAmount = DamageAmount.Custom;
		GameObject enemy = spawn(prefab, new Vector3(0f, 20f, 0f));
		HealthAndDamageNew health = enemy.GetComponent<HealthAndDamageNew>();
		// The prefab's component never runs; the spawned copy's component is the one to check.
		armour = enemy.GetComponent<ArmourHandler>();
		EngineLoop.Run(3);
		GameObject reflectable = SceneTable.BulletPrefab("Bullet", DamageAmount.Medium);
		reflectable.GetComponent<BulletController>().reflectionProperties.reflectable = true;
		// Three units below the enemy at y 20.
		GameObject shot = spawn(reflectable, new Vector3(0f, 17f, 0f));
		hit(shot, enemy.GetComponent<Collider>());
		EngineLoop.Step();
		// A frame later the bullet still exists and health is 10: the closed armour turned the
		// bullet back instead of taking damage.
		Assert.True(shot != null && health.health == 10f);

		// The shield bounces the enemy away and opens its armour after a short delay.
		enemy.SendMessage("OnTriggerEnter", playerShield.GetComponent<Collider>());
		// The shield's collider was sent to the enemy as a contact between the two; y above 4
		// means the enemy was pushed away from the shield below, toward the 5 set as rebound
		// velocity.
		Assert.True(enemy.GetComponent<Rigidbody>().velocity.y > 4f);
		// The armour opens at once, yet the enemy stays invincible until the 0.2-second delay runs
		// out.
		Assert.True(armour.isVulnerable && health.isInvincible, failures);
		EngineLoop.Run(15);
		// Both armour effects are expected to be off after these 15 frames.
		Assert.False(health.isInvincible || health.reflectionProperties.reflector);
		hit(spawn(reflectable, new Vector3(0f, 17f, 0f)), enemy.GetComponent<Collider>());
		// 10 - 4 = 6: the Medium bullet now deals its damage.
		Assert.Equal(6f, health.health);

		// Then it closes again.
		EngineLoop.Run(90);
		// After 90 more frames the 1-second vulnerable period has ended and the armour has shut,
		// restoring invincibility and reflection.
		Assert.True(health.isInvincible && health.reflectionProperties.reflector && !armour.isVulnerable);
		Assert.True(errors.Count == 0, failures);
	}

	// ---- bosses ----

	/// <summary>
	/// Gives each GameObject field of the component a part of its own under the owner, holding the
	/// given components, as the prefab's own parts would be.
	/// </summary>
	private static void parts(GameObject owner, Component component, params Type[] types)
	{
		// GetFields with no flags returns public fields only; each GameObject-typed field is
		// overwritten whatever it held, and fields of other types are left alone.
		foreach (FieldInfo field in component.GetType().GetFields())
		{
			if (field.FieldType == typeof(GameObject))
			{
				// Named after the field and parented with its local transform kept, so it sits at
				// the owner's position.
				GameObject part = new GameObject(field.Name);
				part.transform.SetParent(owner.transform, false);
				foreach (Type type in types)
				{
					Prefabs.Fill(part.AddComponent(type), 0);
				}
				field.SetValue(component, part);
			}
		}
	}

	/// <summary>
	/// A boss level: the level the game loads, whose exit tile opens the warp exit; each test places
	/// its boss's tile there.
	/// </summary>
	private void bossLevel()
	{
		level();
		// Attached after the level loads; Dispose detaches it.
		EventManager.SharedInstance.AddListener<WarpExitCreatedEvent>(warpExitCreated);
	}

	private static GameObject healthBar()
	{
		// Tagged so tests can find the instance with FindWithTag("BossHealthBar") and see it gone
		// when the fight ends.
		GameObject bar = tagged(Prefabs.Make("BossHealthBar", typeof(Animator), typeof(MeshRenderer), typeof(BossHealthBarController)), "BossHealthBar");
		parts(bar, bar.GetComponent<BossHealthBarController>());
		return bar;
	}

	private bool unlocked(string achievement)
	{
		// The full message with the "Achievement" prefix: DefeatCetus is found as
		// 'AchievementDefeatCetus' unlocked!
		return logs.Contains("Achievement 'Achievement" + achievement + "' unlocked!");
	}

	/// <summary>
	/// Ursa Major's prefab: a boss whose attack pattern shoots claw missiles above half health and
	/// fights with its claws below it.
	/// </summary>
	private static GameObject ursaMajor(GameObject constellation)
	{
		// 24 health: two Large hits of 8 leave 8, and a third ends the fight.
		GameObject ursa = SceneTable.EnemyPrefab("Enemy", 24f, typeof(UrsaController), typeof(UrsaMajorBossProperties), typeof(BehaviourPattern), typeof(UrsaShootMissiles), typeof(UrsaCloseCombatCommand));
		// Kept after death, so the removal the test waits for comes from the boss itself.
		ursa.GetComponent<HealthAndDamageNew>().destroyOnDeath = false;
		// The first two BehaviourPattern components, in GetComponents order, become the attack and
		// movement patterns.
		BehaviourPattern[] patterns = ursa.GetComponents<BehaviourPattern>();
		UrsaMajorBossProperties boss = ursa.GetComponent<UrsaMajorBossProperties>();
		parts(ursa, boss);
		boss.attackPattern = patterns[0];
		boss.movementPattern = patterns[1];
		boss.attackPattern.enabled = boss.movementPattern.enabled = false;
		boss.introAnimDuration = timer(2f);
		boss.defensePoseTimer = new CoroutineTimer(3f, 0f, 0f, true);
		boss.deathDelay = 1f;
		// Each boss gets its own health bar prefab.
		boss.bossHealthBar = healthBar();
		boss.bossConstellation = constellation;
		// The enemy controller moves by the same pattern the boss holds.
		ursa.GetComponent<EnemyController>().movementPattern = boss.movementPattern;

		UrsaShootMissiles missiles = ursa.GetComponent<UrsaShootMissiles>();
		// Each hand part gets a ParticleSystem, so rHand and lHand can supply the pre-shoot and
		// shoot effects.
		parts(ursa, missiles, typeof(ParticleSystem));
		missiles.shootProperties.bullet = SceneTable.BulletPrefab("ClawMissile", DamageAmount.Small);
		missiles.shootProperties.preshootParticleSystems = new[] { missiles.rHand.GetComponent<ParticleSystem>() };
		missiles.shootProperties.shootParticleSystems = new[] { missiles.lHand.GetComponent<ParticleSystem>() };
		missiles.shootProperties.bulletSpawnPoint = new GameObject("SpawnPoint");
		missiles.shootProperties.bulletSpawnPoint.transform.SetParent(ursa.transform, false);
		UrsaCloseCombatCommand claws = ursa.GetComponent<UrsaCloseCombatCommand>();
		parts(ursa, claws);
		claws.clawsBulletPrefab = SceneTable.BulletPrefab("Claws", DamageAmount.Medium);
		claws.prePunchTimer = timer(0.3f);
		claws.durationTimer = timer(0.5f);

		// Two situations split by health ratio: 0.5 to 1 runs the missiles and 0 to 0.5 the claws.
		// At 8 of 24 health the ratio is about 0.33, so the claws are chosen.
		BehaviourSituation[] phases = new BehaviourSituation[2];
		BehaviourCommand[] commands = new BehaviourCommand[] { missiles, claws };
		for (int i = 0; i < 2; i++)
		{
			phases[i] = new BehaviourSituation();
			phases[i].requiredHealthPercentageRange = i == 0 ? new Rangef(0.5f, 1f) : new Rangef(0f, 0.5f);
			phases[i].waitTimeAfterExecution = 0.5f;
			phases[i].behaviourOptions = new BehaviourOption[] { new BehaviourOption() };
			phases[i].behaviourOptions[0].behaviourCommand = commands[i];
		}
		boss.attackPattern.situations = phases;
		return ursa;
	}

	private static GameObject constellation()
	{
		GameObject constellation = Prefabs.Make("UrsaConstellation", typeof(UrsaConstellationController));
		UrsaConstellationController controller = constellation.GetComponent<UrsaConstellationController>();
		// Each GameObject part gets an Animation component.
		parts(constellation, controller, typeof(Animation));
		controller.gearPodPositionTransform = constellation.transform;
		controller.gearPodPrefab = Prefabs.Make("ConstellationGearPod", typeof(ConstellationGearPodController));
		return constellation;
	}

	[Fact]
	public void UrsaMajorComesOutOfItsConstellationChangesPhaseAtHalfHealthAndOpensTheExitOnDeath()
	{
		bossLevel();
		GameObject tile = Prefabs.SceneObject("UrsaMajorTile", delegate(GameObject gameObject)
		{
			UrsaMajorTileController controller = gameObject.GetComponent<UrsaMajorTileController>();
			controller.constellationSpawnDelay = 1f;
			controller.relativeUrsaSpawnPosition = new Vector2(0.5f, 1f);
			controller.warpSpawnDelay = 1f;
			controller.ursaConstellationPrefab = constellation();
			// The boss carries a constellation of its own, apart from the one the tile spawns.
			controller.ursaConstellationPrefab.GetComponent<UrsaConstellationController>().boss = ursaMajor(constellation());
			controller.gearPodPrefab = Prefabs.Make("VictoryGearPod", typeof(VictoryGearPodController));
			controller.gearPodPrefab.GetComponent<VictoryGearPodController>().gearRotateZ.rotationSpeed = 30f;
		}, typeof(LevelTileProperties), typeof(UrsaMajorTileController));
		// Starts the tile's sequence; player input goes off right away.
		EventManager.SharedInstance.Raise(new LevelWillStartEvent());
		Assert.False(Controls.playerInputEnabled);

		// The constellation comes, says its line, and turns into the boss with its health bar.
		UrsaMajorBossProperties boss = null;
		// Up to 60 * 40 frames for the constellation's intro to end in the boss.
		Assert.True(EngineLoop.RunUntil(delegate { boss = UnityEngine.Object.FindObjectOfType<UrsaMajorBossProperties>(); return boss != null; }, 60 * 40), failures);
		Assert.True(EngineLoop.RunUntil(delegate { return Controls.playerInputEnabled; }, 60 * 4));
		Assert.True(GameObject.FindWithTag("BossHealthBar") != null);
		// The constellation is gone once the boss is out.
		Assert.Null(UnityEngine.Object.FindObjectOfType<UrsaConstellationController>());
		GameObject missile = null;
		// At full health the first phase fires claw missiles.
		Assert.True(EngineLoop.RunUntil(delegate { missile = GameObject.Find("ClawMissile(Clone)"); return missile != null; }, 60 * 5), failures);

		// Below half health it stops shooting and fights with its claws.
		Collider bossCollider = boss.GetComponent<Collider>();
		// Two Large bullets, each spawned 10 below the boss: 24 becomes 8.
		hit(spawn(SceneTable.BulletPrefab("Bullet", DamageAmount.Large), boss.transform.position + Vector3.down * 10f), bossCollider);
		hit(spawn(SceneTable.BulletPrefab("Bullet", DamageAmount.Large), boss.transform.position + Vector3.down * 10f), bossCollider);
		EngineLoop.Step();
		Transform healthGraphic = GameObject.FindWithTag("BossHealthBar").GetComponent<BossHealthBarController>().healthGraphic.transform;
		// The bar's graphic scales to the remaining share: 8 / 24, about 0.333, checked to three
		// places.
		Assert.Equal(8f / 24f, healthGraphic.localScale.x, 3);
		Assert.True(EngineLoop.RunUntil(delegate { return GameObject.Find("Claws(Clone)") != null; }, 60 * 5), failures);

		// Its death unlocks the achievements, ends the bar, brings the gear pod and then the exit.
		hit(spawn(SceneTable.BulletPrefab("Bullet", DamageAmount.Large), boss.transform.position + Vector3.down * 10f), bossCollider);
		// The ship turns invincible the moment the killing hit lands.
		Assert.True(GameObject.FindWithTag("Ship").GetComponent<HealthAndDamageNew>().isInvincible);
		Assert.True(EngineLoop.RunUntil(delegate { return boss == null; }, 60 * 3));
		// Both the defeat achievement and the boss's special achievement unlock.
		Assert.True(unlocked(AchievementID.DefeatUrsaMajor) && unlocked(AchievementID.UrsaMajorSpecial));
		Assert.True(GameObject.FindWithTag("BossHealthBar") == null);
		Assert.True(EngineLoop.RunUntil(delegate { return warpExits.Count > 0; }, 60 * 20), failures);
		Assert.NotNull(warpExits[0].GetComponent<WarpExitController>());
		Assert.NotEqual(0f, tile.GetComponent<UrsaMajorTileController>().gearPodPrefab.GetComponent<VictoryGearPodController>().gearRotateZ.rotationSpeed);

		// Its claws take the hand nearer the target, with a punch or a hook on that side.
		GameObject ursa = spawn(ursaMajor(constellation()), Vector3.zero);
		// A fresh Ursa at the origin, stepped once, tests the claw choice apart from the fight.
		EngineLoop.Step();
		GameObject target = new GameObject("Target");
		// Ten units along the boss's negative right axis, on its left side.
		target.transform.position = ursa.transform.right * -10f;
		// Fifty calls give any random choice room to pick both the punch and the hook; both must
		// be on the left.
		for (int i = 0; i < 50; i++)
		{
			ursa.GetComponent<UrsaCloseCombatCommand>().Begin(target, delegate {});
		}
		Animator animator = ursa.GetComponent<Animator>();
		Assert.True(animator.GetBool(UrsaAnimationProperties.PunchingL) && animator.GetBool(UrsaAnimationProperties.HookingL));
		Assert.False(animator.GetBool(UrsaAnimationProperties.PunchingR) || animator.GetBool(UrsaAnimationProperties.HookingR));
		UnityEngine.Object.Destroy(ursa);
		// A frame after destruction, so any errors the removal logs reach the final check.
		EngineLoop.Step();
		Assert.True(errors.Count == 0, failures);
	}

	[Fact]
	public void MinibossesShareOneHealthBarAndTheExitOpensWhenTheLastDies()
	{
		bossLevel();
		MinibossTileController tile = Prefabs.SceneObject("MinibossTile", delegate(GameObject gameObject)
		{
			MinibossTileController controller = gameObject.GetComponent<MinibossTileController>();
			controller.autoSpawnMinibosses = true;
			controller.minibossSpawnDelay = 1f;
			controller.warpSpawnDelay = 1f;
			controller.minibossesName = "Twins";
			controller.healthBarPrefab = healthBar();
			controller.minibosses = new Miniboss[2];
			for (int i = 0; i < 2; i++)
			{
				controller.minibosses[i] = new Miniboss();
				// Each miniboss has 8 health, 16 together.
				controller.minibosses[i].prefab = SceneTable.EnemyPrefab("Enemy", 8f);
				controller.minibosses[i].minibossSpawnPoint = new GameObject("SpawnPoint");
				// At x 0 and x 30, both at y 20 and z 5.
				controller.minibosses[i].minibossSpawnPoint.transform.position = new Vector3(i * 30f, 20f, 5f);
			}
		}, typeof(MinibossTileController)).GetComponent<MinibossTileController>();
		HealthAndDamageNew[] minibosses = null;
		Assert.True(EngineLoop.RunUntil(delegate { minibosses = UnityEngine.Object.FindObjectsOfType<HealthAndDamageNew>().Where(h => h.name == "Enemy(Clone)").ToArray(); return minibosses.Length == 2; }, 90));
		// The spawn point's z of 5 comes out as 0 on the spawned miniboss.
		Assert.Equal(new Vector3(30f, 20f, 0f), minibosses[1].transform.position);
		BossHealthBarController bar = GameObject.FindWithTag("BossHealthBar").GetComponent<BossHealthBarController>();
		// The bar shows minibossesName.
		Assert.Equal("Twins", bar.bossNameText.text);

		EngineLoop.Run(3);
		minibosses[0].Damage(8f, null);
		EngineLoop.Run(2);
		// One of the two is dead, 8 of 16 health gone, so the shared bar is at half.
		Assert.Equal(0.5f, bar.healthGraphic.transform.localScale.x);
		Assert.False(GameObject.FindWithTag("Ship").GetComponent<HealthAndDamageNew>().isInvincible);
		minibosses[1].Damage(8f, null);
		// The ship turns invincible as soon as the last miniboss dies.
		Assert.True(GameObject.FindWithTag("Ship").GetComponent<HealthAndDamageNew>().isInvincible);
		EngineLoop.Run(2);
		Assert.True(bar == null);
		// The bar is gone at once; the exit only comes after warpSpawnDelay, within 70 frames.
		Assert.Empty(warpExits);
		Assert.True(EngineLoop.RunUntil(delegate { return warpExits.Count > 0; }, 70), failures);
		Assert.True(errors.Count == 0, failures);
	}

	private static GameObject kingCepheusConstellation(GameObject kingCepheus)
	{
		GameObject constellation = Prefabs.Make("KingCepheusConstellation", typeof(MeshRenderer), typeof(Animator), typeof(KingCepheusConstellationController));
		KingCepheusConstellationController controller = constellation.GetComponent<KingCepheusConstellationController>();
		parts(constellation, controller);
		// Camera focus and gear pod both sit at the constellation's own transform.
		controller.cameraFocusObjectTransform = controller.gearPodPositionTransform = constellation.transform;
		controller.gearPodPrefab = Prefabs.Make("ConstellationGearPod", typeof(ConstellationGearPodController));
		controller.kingCepheusPrefab = kingCepheus;
		return constellation;
	}

	[Fact]
	public void KingCepheusFallsToItsEyesAndTheExitOpensWhenBothEyesAreDestroyed()
	{
		bossLevel();
		// 16 health, all taken in a single Damage call below.
		GameObject king = SceneTable.EnemyPrefab("Enemy", 16f, typeof(StandaloneDeathExplosions));
		Prefabs.Fill(king.AddComponent<ArenaBlinkCommand>(), 1);
		Prefabs.Fill(king.AddComponent<KingCepheusController>(), 1);
		king.GetComponent<HealthAndDamageNew>().destroyOnDeath = false;
		KingCepheusController kingController = king.GetComponent<KingCepheusController>();
		// Both eye bones and the command container point at the king's own transform.
		kingController.leftEyeBoneTransform = kingController.rightEyeBoneTransform = kingController.behaviourCommandSequencesContainer = king.transform;
		kingController.healthBarPrefab = healthBar();
		kingController.soccerShieldPrefab = Prefabs.Make("SoccerShield", typeof(SoccerShieldController));
		kingController.eyeBlinkTimer = timer(1f);

		// Each eye has 4 health and fires EnergyMissile from its own position.
		GameObject eye = SceneTable.EnemyPrefab("Enemy", 4f, typeof(ShootCommand), typeof(StandaloneDeathExplosions));
		eye.GetComponent<ShootCommand>().shootProperties.bullet = SceneTable.BulletPrefab("EnergyMissile", DamageAmount.Small);
		Prefabs.Fill(eye.GetComponent<ShootCommand>().shootProperties.bullet.AddComponent<KingCepheusEnergyMissileController>(), 1);
		eye.GetComponent<ShootCommand>().shootProperties.bulletSpawnPoint = eye;
		GameObject eyes = Prefabs.Make("KingCepheusEyes", typeof(KingCepheusEyesContainerController));
		eyes.GetComponent<KingCepheusEyesContainerController>().focusObjectTransform = eyes.transform;
		eyes.GetComponent<KingCepheusEyesContainerController>().eyePrefab = eye;
		eyes.GetComponent<KingCepheusEyesContainerController>().healthBarPrefab = healthBar();

		Prefabs.SceneObject("KingCepheusTile", delegate(GameObject gameObject)
		{
			KingCepheusTileController controller = gameObject.GetComponent<KingCepheusTileController>();
			controller.constellationSpawnPointTransform = controller.blinkSphereCenterTransform = controller.centeringForceCenterTransform = gameObject.transform;
			// The tile's constellation and the eyes' death sequence each get a separate
			// constellation built around the same king prefab.
			controller.kingCepheusConstellationPrefab = kingCepheusConstellation(king);
			gameObject.GetComponent<KingCepheusDeathSequence>().kingCepheusEyesContainerPrefab = eyes;
			KingCepheusEyesDeathSequence eyesDeath = gameObject.GetComponent<KingCepheusEyesDeathSequence>();
			parts(gameObject, eyesDeath);
			eyesDeath.constellationPrefab = kingCepheusConstellation(king);
			eyesDeath.gearPodPrefab = Prefabs.Make("VictoryGearPod", typeof(VictoryGearPodController));
		}, typeof(KingCepheusTileController), typeof(KingCepheusDeathSequence), typeof(KingCepheusEyesDeathSequence));
		EventManager.SharedInstance.Raise(new LevelWillStartEvent());

		// The constellation wakes into King Cepheus, who takes the fight once the camera is back.
		KingCepheusController kingCepheus = null;
		Assert.True(EngineLoop.RunUntil(delegate { kingCepheus = UnityEngine.Object.FindObjectOfType<KingCepheusController>(); return kingCepheus != null; }, 60 * 15), failures);
		Assert.True(EngineLoop.RunUntil(delegate { return Controls.playerInputEnabled; }, 60 * 8));
		// The bar's name text reads KING CEPHEUS, although no name is set here.
		Assert.Equal("KING CEPHEUS", GameObject.FindWithTag("BossHealthBar").GetComponent<BossHealthBarController>().bossNameText.text);

		// His death leaves his two eyes to fight on under a health bar of their own.
		kingCepheus.GetComponent<HealthAndDamageNew>().Damage(16f, null);
		// 16 damage in one call kills the king, and input goes off at once.
		Assert.False(Controls.playerInputEnabled);
		KingCepheusEyesContainerController container = null;
		Assert.True(EngineLoop.RunUntil(delegate { container = UnityEngine.Object.FindObjectOfType<KingCepheusEyesContainerController>(); return container != null; }, 60 * 5), failures);
		Assert.True(kingCepheus == null);
		Assert.True(EngineLoop.RunUntil(delegate { return Controls.playerInputEnabled; }, 60 * 6));
		// The eyes are found by their clone name.
		HealthAndDamageNew[] eyeHealths = UnityEngine.Object.FindObjectsOfType<HealthAndDamageNew>().Where(h => h.name == "Enemy(Clone)").ToArray();
		Assert.Equal(2, eyeHealths.Length);
		Assert.True(EngineLoop.RunUntil(delegate { return GameObject.Find("EnergyMissile(Clone)") != null; }, 60 * 5), failures);

		eyeHealths[0].Damage(4f, null);
		// One eye down is not enough for the achievement.
		Assert.False(unlocked(AchievementID.DefeatKingCepheus));
		eyeHealths[1].Damage(4f, null);
		EngineLoop.Run(2);
		// Two frames after the second eye falls, the achievement is unlocked.
		Assert.True(unlocked(AchievementID.DefeatKingCepheus));
		Assert.True(GameObject.FindWithTag("Ship").GetComponent<HealthAndDamageNew>().isInvincible);
		Assert.True(EngineLoop.RunUntil(delegate { return warpExits.Count > 0; }, 60 * 25), failures);
		Assert.True(GameObject.FindWithTag("BossHealthBar") == null);
		Assert.True(errors.Count == 0, failures);
	}

	[Fact]
	public void FiringThreeDifferentYamatosDuringABossFightUnlocksItsAchievement()
	{
		Assert.True(Game.BootToTitleScreen());
		// The tracker sits on a scene object; no level is started.
		Prefabs.SceneObject("BossLevel", null, typeof(YamatoBossAchievementTracker));
		YamatoModuleController[] yamatos = new YamatoModuleController[4];
		for (int i = 0; i < yamatos.Length; i++)
		{
			// Math.Min(i, 2) names the modules Yamato0, Yamato1, Yamato2 and Yamato2, so the last
			// two share a name as two modules of one kind.
			yamatos[i] = Prefabs.SceneObject("Yamato" + Math.Min(i, 2), null, typeof(YamatoModuleController)).GetComponent<YamatoModuleController>();
		}
		EngineLoop.Run(2);

		// Firing before the level starts does not count, nor does a second module of one kind.
		yamatos[0].inputFire = true;
		EngineLoop.Run(2);
		EventManager.SharedInstance.Raise(new LevelWillStartEvent());
		// Modules 1, 2 and 3 fire inside the level, but 2 and 3 are one kind, so only two kinds
		// count.
		yamatos[1].inputFire = yamatos[2].inputFire = yamatos[3].inputFire = true;
		EngineLoop.Run(2);
		Assert.False(unlocked(AchievementID.UseXDifferentYamatosDuringBossLevel));
		// inputFire stays true on module 0, so once it is Ready again it fires inside the level
		// and adds the third kind.
		Assert.True(EngineLoop.RunUntil(delegate { return yamatos[0].currentState == YamatoState.Ready; }, 60 * 12));
		EngineLoop.Run(2);
		Assert.True(unlocked(AchievementID.UseXDifferentYamatosDuringBossLevel));
		Assert.True(errors.Count == 0, failures);
	}

	/// <summary>
	/// An armoured Orion part: its armour, attacks and sun targeting as the three prefabs share them.
	/// </summary>
	private static GameObject orionPart(float health, params Type[] components)
	{
		GameObject part = SceneTable.EnemyPrefab("Enemy", health);
		// These six components are on every part, each filled through Prefabs.Fill.
		foreach (Type type in new[] { typeof(MeshRenderer), typeof(OrionArmourHandler), typeof(OrionAttackerController), typeof(SunEnemyTargeter), typeof(StandaloneDeathExplosions), typeof(FocusObjectIdentifier) })
		{
			Prefabs.Fill(part.AddComponent(type), 1);
		}
		foreach (Type type in components)
		{
			Prefabs.Fill(part.AddComponent(type), 1);
		}
		part.GetComponent<HealthAndDamageNew>().destroyOnDeath = false;
		part.GetComponent<MeshRenderer>().material = new Material((Shader)null);
		part.GetComponent<OrionArmourHandler>().vulnerableMat = new Material((Shader)null);
		// Attacks come from the BehaviourPattern already on the prefab.
		part.GetComponent<OrionAttackerController>().attackPattern = part.GetComponent<BehaviourPattern>();
		part.GetComponent<OrionAttackerController>().behaviourCommandSequencesContainer = part.transform;
		part.GetComponent<SunEnemyTargeter>().sunCheckTimer = timer(1f);
		part.GetComponent<SunEnemyTargeter>().startSunCheckDelayRange = new Rangef(0f, 1f);
		part.GetComponent<FocusObjectIdentifier>().cameraFocusObject = part;
		WalkerMovementCommand walker = part.GetComponent<WalkerMovementCommand>();
		// Only parts given WalkerMovementCommand enter here, and each caller that passes it also
		// passes OrionFastRunController, which the lines below need.
		if (walker != null)
		{
			walker.redirectTimer = timer(1f);
			part.GetComponent<OrionFastRunController>().walkerMovementCommand = walker;
			part.GetComponent<OrionFastRunController>().checkRangeTimer = timer(1f);
			// Off on the prefab; the test expects it to be enabled by the time the fight starts.
			part.GetComponent<OrionFastRunController>().enabled = false;
		}
		return part;
	}

	private static GameObject orionConstellation(GameObject orion)
	{
		GameObject constellation = Prefabs.Make("OrionConstellation", typeof(MeshRenderer), typeof(Animator), typeof(OrionConstellationController));
		OrionConstellationController controller = constellation.GetComponent<OrionConstellationController>();
		parts(constellation, controller);
		controller.cameraFocusObjectTransform = controller.gearPodPositionTransform = constellation.transform;
		controller.gearPodPrefab = Prefabs.Make("ConstellationGearPod", typeof(ConstellationGearPodController));
		controller.orionPrefab = orion;
		return constellation;
	}

	/// <summary>
	/// Orion's armour turns bullets back until elemental fire strips it; then the bullets hurt.
	/// </summary>
	private static void strip(GameObject orion, DamageAmount damage, string bulletName)
	{
		Collider collider = orion.GetComponent<Collider>();
		GameObject fire = SceneTable.BulletPrefab("Bullet", DamageAmount.Mini);
		// A Mini bullet carrying ElementalFire.
		Prefabs.Fill(fire.AddComponent<ElementalFire>(), 0);
		GameObject fireShot = spawn(fire, orion.transform.position + Vector3.down * 10f);
		Assert.True(EngineLoop.RunUntil(delegate { return Vector3.Distance(fireShot.transform.position, collider.transform.position) < 1f; }, 600));
		// Sent to Orion rather than to the bullet, unlike hit, so Orion's own trigger handling
		// reacts to the fire.
		orion.SendMessage("OnTriggerEnter", fireShot.GetComponent<Collider>());
		EngineLoop.Run(2);
		// Two frames later the armour is open.
		Assert.True(orion.GetComponent<OrionArmourHandler>().vulnerable);
		// The finishing bullet, with its name chosen by the caller.
		hit(spawn(SceneTable.BulletPrefab(bulletName, damage), orion.transform.position + Vector3.down * 10f), collider);
	}

	[Fact]
	public void OrionSplitsInTwoAtDeathAndTheExitOpensWhenItsTopHalfDies()
	{
		bossLevel();
		// The whole Orion has 8 health, so one Large bullet of 8 beats it once stripped.
		GameObject orion = orionPart(8f, typeof(WalkerMovementCommand), typeof(OrionFastRunController), typeof(RegisterKillableCameraFocusTarget), typeof(OrionSplitEffectsController));
		orion.GetComponent<RegisterKillableCameraFocusTarget>().optionalFocusObject = orion;
		GameObject top = orionPart(8f, typeof(OrionTopController), typeof(ArenaBlinkIfNearObjectCommand));
		// The bottom half has infinite health; only the top must be beaten.
		GameObject bottom = orionPart(float.PositiveInfinity, typeof(WalkerMovementCommand), typeof(OrionFastRunController), typeof(OrionBottomKickCommand));
		Prefabs.SceneObject("OrionTile", delegate(GameObject gameObject)
		{
			OrionTileController controller = gameObject.GetComponent<OrionTileController>();
			controller.constellationSpawnPointTransform = controller.blinkIncludeSphereCenterPointParent = gameObject.transform;
			parts(gameObject, controller);
			controller.orionConstellationPrefab = orionConstellation(orion);
			controller.orionTopPrefab = gameObject.GetComponent<OrionSplitSequence>().orionTopPrefab = top;
			// The tile controller and the split sequence share the same half prefabs.
			controller.orionBottomPrefab = gameObject.GetComponent<OrionSplitSequence>().orionBottomPrefab = bottom;
			controller.healthBarPrefab = healthBar();
			parts(gameObject, gameObject.GetComponent<OrionTopBottomFocusController>());
			gameObject.GetComponent<OrionDeathSequence>().constellationPrefab = orionConstellation(orion);
			gameObject.GetComponent<OrionDeathSequence>().gearPodPrefab = Prefabs.Make("VictoryGearPod", typeof(VictoryGearPodController));
		}, typeof(OrionTileController), typeof(OrionSplitSequence), typeof(OrionTopBottomFocusController), typeof(OrionDeathSequence));
		EventManager.SharedInstance.Raise(new LevelWillStartEvent());

		// The constellation wakes into Orion, armoured by the time the fight starts.
		OrionFastRunController whole = null;
		Assert.True(EngineLoop.RunUntil(delegate { whole = UnityEngine.Object.FindObjectOfType<OrionFastRunController>(); return whole != null; }, 60 * 15), failures);
		Assert.True(EngineLoop.RunUntil(delegate { return Controls.playerInputEnabled; }, 60 * 8));
		// By the fight's start the run controller is on and the armour makes it invincible.
		Assert.True(whole.enabled && whole.GetComponent<HealthAndDamageNew>().isInvincible);
		Assert.Equal("ORION", GameObject.FindWithTag("BossHealthBar").GetComponent<BossHealthBarController>().bossNameText.text);

		// Stripped by fire and beaten, it splits into a top and a bottom half; the bar follows the top.
		strip(whole.gameObject, DamageAmount.Large, "Bullet");
		// One Large bullet takes the stripped whole Orion from 8 to 0, and input goes off at once.
		Assert.False(Controls.playerInputEnabled);
		OrionTopController orionTop = null;
		Assert.True(EngineLoop.RunUntil(delegate { orionTop = UnityEngine.Object.FindObjectOfType<OrionTopController>(); return orionTop != null; }, 60 * 5), failures);
		EngineLoop.Step();
		Assert.True(whole == null);
		// The top half starts armoured.
		Assert.True(orionTop.GetComponent<HealthAndDamageNew>().isInvincible);
		Assert.True(EngineLoop.RunUntil(delegate { return Controls.playerInputEnabled; }, 60 * 7));
		// Unlike at a final death, the ship is not invincible after the split.
		Assert.False(GameObject.FindWithTag("Ship").GetComponent<HealthAndDamageNew>().isInvincible);

		// The top half falls to a sun bullet: both achievements, then the exit.
		strip(orionTop.gameObject, DamageAmount.Large, "SunBullet");
		EngineLoop.Run(2);
		Assert.True(unlocked(AchievementID.DefeatOrion) && unlocked(AchievementID.OrionSpecial));
		Assert.True(EngineLoop.RunUntil(delegate { return warpExits.Count > 0; }, 60 * 25), failures);
		Assert.True(orionTop == null && GameObject.FindWithTag("BossHealthBar") == null);
		Assert.True(errors.Count == 0, failures);
	}

	/// <summary>
	/// A Cetus body segment under the boss, chained behind the previous one.
	/// </summary>
	private static GameObject segment(GameObject cetus, Transform previous, float health, params Type[] components)
	{
		GameObject part = tagged(new GameObject("Segment"), "Enemy");
		part.transform.SetParent(cetus.transform, false);
		// The first segment sits at the local origin and each next one 5 below the previous, so
		// segment k is at local y -5k.
		part.transform.localPosition = previous == null ? Vector3.zero : previous.localPosition + Vector3.down * 5f;
		List<Type> types = new List<Type> { typeof(Rigidbody), typeof(SphereCollider), typeof(HealthAndDamageNew), typeof(ScreenVisibility), typeof(Animator), typeof(EnemyController), typeof(TurretAIOverride), typeof(AIIgnore) };
		types.AddRange(components);
		foreach (Type type in types)
		{
			Prefabs.Fill(part.AddComponent(type), 1);
		}
		part.GetComponent<HealthAndDamageNew>().health = health;
		part.GetComponent<HealthAndDamageNew>().destroyOnDeath = false;
		part.GetComponent<EnemyController>().addToEnemiesFolder = false;
		part.GetComponent<EnemyController>().velocityTilt = 0f;
		part.GetComponent<EnemyController>().impactDamageDealtAmount = DamageAmount.Small;
		part.GetComponent<EnemyController>().animationProperties.root = part;
		if (previous != null)
		{
			// Links the previous segment's ChainNode to this one, building the chain from head to
			// tail.
			previous.GetComponent<ChainNode>().childTransform = part.transform;
		}
		return part;
	}

	private static GameObject cetusPrefab()
	{
		GameObject cetus = Prefabs.Make("Cetus", typeof(Animator), typeof(CameraFocusTarget), typeof(CetusHeadVulnerabilitySequence), typeof(CetusController));
		CetusController controller = cetus.GetComponent<CetusController>();
		// The head has 4 health, is the chain's parent, moves along a path and can shoot.
		GameObject head = segment(cetus, null, 4f, typeof(ChainParent), typeof(MoveAlongBezierPath), typeof(ShootCommand));
		List<GameObject> body = new List<GameObject> { head };
		for (int i = 0; i < 9; i++)
		{
			// Nine more segments, body[1] to body[9]; only the last, the tail, also gets a
			// ShootCommand.
			body.Add(segment(cetus, body[i].transform, 4f, i < 8 ? new[] { typeof(ChainNode) } : new[] { typeof(ChainNode), typeof(ShootCommand) }));
		}
		// body[1] to body[7] cannot be hurt, which leaves body[8] and body[9] as the breakable
		// ones.
		for (int i = 1; i < 8; i++)
		{
			body[i].GetComponent<HealthAndDamageNew>().invincible = true;
		}
		// body[10] is not a segment: it is a Checkers object under the head with one Checker
		// child, used as headUnderwaterCheckersParent.
		body.Add(new GameObject("Checkers"));
		body[10].transform.SetParent(head.transform, false);
		new GameObject("Checker").transform.SetParent(body[10].transform, false);
		// Head and tail shoot CetusBullet from their own positions.
		foreach (GameObject end in new[] { head, body[9] })
		{
			ShootCommand shoot = end.GetComponent<ShootCommand>();
			shoot.shootProperties.bullet = SceneTable.BulletPrefab("CetusBullet", DamageAmount.Small);
			shoot.shootProperties.bulletSpawnPoint = end;
		}
		controller.headTransform = controller.cetusPartToFocusOnTransform = head.transform;
		controller.cameraFocusObjectTransform = new GameObject("CameraFocus").transform;
		controller.cameraFocusObjectTransform.SetParent(cetus.transform, false);
		controller.headUnderwaterCheckersParent = body[10].transform;
		controller.shouldersAnimator = cetus.GetComponent<Animator>();
		controller.behaviourCommands.popoutShootCommand = head.GetComponent<ShootCommand>();
		controller.behaviourCommands.tailShootCommand = body[9].GetComponent<ShootCommand>();
		// Includes inactive children; the root and Checkers have no EnemyController, so this
		// gathers the ten segments.
		controller.bodyEnemyControllers = cetus.GetComponentsInChildren<EnemyController>(true);
		controller.healthBarPrefab = healthBar();
		controller.idleSpeed = 20f;
		controller.idleRotationRate = 6f;
		controller.jumpSpeed = 40f;
		// The only action offered: weight 1, any health share, any distance, after a fixed
		// 1-second delay.
		controller.delayToChooseActionRange = new Rangef(1f, 1f);
		CetusController.ActionRequirements jump = new CetusController.ActionRequirements();
		jump.attackState = CetusController.CetusState.TransitionToSideJump;
		jump.weight = 1f;
		jump.healthPercentageRange = new Rangef(0f, 1f);
		jump.distanceFromShipRange = new Rangef(0f, float.PositiveInfinity);
		controller.actionRequirements = new[] { jump };
		return cetus;
	}

	[Fact]
	public void CetusRunsItsStatesOpensItsHeadWhenItsBodyIsBrokenAndOpensTheExitOnDeath()
	{
		bossLevel();
		GameObject planet = Prefabs.SceneObject("WaterPlanet", delegate(GameObject gameObject)
		{
			// The planet sits at y 80 with a radius of 30.
			gameObject.transform.position = new Vector3(0f, 80f, 0f);
			gameObject.GetComponent<SphereCollider>().radius = 30f;
			gameObject.GetComponent<CetusWaterPlanetController>().boundingSphere = gameObject.GetComponent<SphereCollider>();
			GameObject orbit = new GameObject("Orbit");
			// The orbit starts inactive; the test expects orbitEnabled once the fight starts.
			orbit.SetActive(false);
			orbit.transform.SetParent(gameObject.transform, false);
			Prefabs.Fill(orbit.AddComponent<LineRenderer>(), 0);
			orbit.AddComponent<PlanetShipOrbit>();
			gameObject.GetComponent<WaterSphereController>().shipOrbit = orbit;
		}, typeof(SphereCollider), typeof(WaterSphereController), typeof(CetusWaterPlanetController));
		Prefabs.SceneObject("CetusTile", delegate(GameObject gameObject)
		{
			GameObject constellation = Prefabs.Make("CetusConstellation", typeof(MeshRenderer), typeof(Animator), typeof(CetusConstellationController));
			CetusConstellationController controller = constellation.GetComponent<CetusConstellationController>();
			parts(constellation, controller);
			controller.cameraFocusObjectTransform = controller.gearPodPositionTransform = constellation.transform;
			controller.gearPodPrefab = Prefabs.Make("ConstellationGearPod", typeof(ConstellationGearPodController));
			controller.cetusPrefab = cetusPrefab();
			gameObject.GetComponent<CetusTileController>().cetusConstellationPrefab = constellation;
		}, typeof(CetusTileController), typeof(CetusDeathSequence)).GetComponent<CetusTileController>().PlaceholderReplaced(null, planet);
		EventManager.SharedInstance.Raise(new LevelWillStartEvent());

		// Cetus comes out of its constellation, shoots from its tail, then leaves its intro to jump
		// at the ship and goes back to idling.
		CetusController cetus = null;
		Assert.True(EngineLoop.RunUntil(delegate { cetus = UnityEngine.Object.FindObjectOfType<CetusController>(); return cetus != null; }, 60 * 12), failures);
		Assert.True(EngineLoop.RunUntil(delegate { return GameObject.Find("CetusBullet(Clone)") != null; }, 60), failures);
		Assert.True(EngineLoop.RunUntil(delegate { return Controls.playerInputEnabled; }, 60 * 6));
		Assert.Equal("CETUS", GameObject.FindWithTag("BossHealthBar").GetComponent<BossHealthBarController>().bossNameText.text);
		Assert.True(planet.GetComponent<WaterSphereController>().orbitEnabled);
		Animator shoulders = cetus.shouldersAnimator;
		Assert.True(EngineLoop.RunUntil(delegate { return shoulders.GetBool(CetusController.AnimationProperties.Surfacing); }, 60 * 15), failures);
		// Surfacing going on and then off marks one jump finished.
		Assert.True(EngineLoop.RunUntil(delegate { return !shoulders.GetBool(CetusController.AnimationProperties.Surfacing); }, 60 * 15), failures);

		// A body segment that hits the hull deals its damage once, then none until its grace
		// period ends.
		HealthAndDamageNew hull = GameObject.FindWithTag("Ship").GetComponent<HealthAndDamageNew>();
		Collider hitSphere = GameObject.FindWithTag("ShipHitSphere").GetComponent<Collider>();
		float healthBefore = hull.health;
		// A segment that touches the hit sphere hurts the hull.
		cetus.segments[3].SendMessage("OnTriggerEnter", hitSphere);
		float healthAfterHit = hull.health;
		// A second contact right away deals nothing.
		cetus.segments[3].SendMessage("OnTriggerEnter", hitSphere);
		Assert.True(healthAfterHit < healthBefore);
		Assert.Equal(healthAfterHit, hull.health);

		// Its head opens once only one breakable part of its body is left standing.
		HealthAndDamageNew head = cetus.headTransform.GetComponent<HealthAndDamageNew>();
		// Skip(8) is expected to leave body[8] and body[9], the two segments not made invincible
		// in cetusPrefab.
		HealthAndDamageNew[] breakable = cetus.segments.Skip(8).Select(g => g.GetComponent<HealthAndDamageNew>()).ToArray();
		breakable[0].Damage(4f, null);
		breakable[1].Damage(4f, null);
		// The head is not open at once; it opens within 90 frames.
		Assert.True(head.isInvincible);
		Assert.True(EngineLoop.RunUntil(delegate { return !head.isInvincible; }, 90));

		// The head has 4 health, so one call kills it.
		head.Damage(4f, null);
		EngineLoop.Run(2);
		// Only the defeat achievement unlocks; the special one is not earned this way.
		Assert.True(unlocked(AchievementID.DefeatCetus) && !unlocked(AchievementID.CetusSpecial));
		Assert.True(GameObject.FindWithTag("Ship").GetComponent<HealthAndDamageNew>().isInvincible);
		Assert.True(EngineLoop.RunUntil(delegate { return warpExits.Count > 0; }, 60 * 10), failures);
		Assert.True(cetus == null);
		Assert.True(errors.Count == 0, failures);
	}

	/// <summary>
	/// A floating jail holding a friend, as the level's jail tiles hold them.
	/// </summary>
	private static GameObject jail()
	{
		GameObject friend = Prefabs.Make("Friend", typeof(Animator), typeof(MeshRenderer), typeof(HealthAndDamageNew), typeof(FriendController));
		friend.GetComponent<FriendController>().mainBone = friend;
		friend.GetComponent<FriendController>().rootTransform = friend.transform;
		GameObject jail = tagged(Prefabs.Make("WormholeJail", typeof(Animator), typeof(MeshRenderer), typeof(SphereCollider), typeof(HealthAndDamageNew), typeof(JailController)), "Enemy");
		// 4 health, broken by the single 4-damage call the wormhole test gives each jail.
		jail.GetComponent<HealthAndDamageNew>().health = 4f;
		jail.GetComponent<JailController>().jailType = JailController.JailType.Floating;
		jail.GetComponent<JailController>().mainTransform = jail.transform;
		// The friend the jail holds is made from this prefab.
		jail.GetComponent<JailController>().friendPrefab = friend;
		return jail;
	}

	[Fact]
	public void TheWormholeTravelsThroughItsWavesAndTheExitOpensOnceItsLastJailsAreBroken()
	{
		bossLevel();
		GameObject wormhole = Prefabs.Make("Wormhole", typeof(WormholeController));
		// Each GameObject part gets a MeshRenderer, an AudioSource and a WormholeTextureAnimator.
		parts(wormhole, wormhole.GetComponent<WormholeController>(), typeof(MeshRenderer), typeof(AudioSource), typeof(WormholeTextureAnimator));
		// Both cylinder animators point at the end funnel's one animator.
		wormhole.GetComponent<WormholeController>().bgCylinderTextureAnimator = wormhole.GetComponent<WormholeController>().fogCylinderTextureAnimator = wormhole.GetComponent<WormholeController>().endFunnel.GetComponent<WormholeTextureAnimator>();
		GameObject attackGroup = Prefabs.Make("AttackGroup", typeof(WaveAttackGroupController));
		WaveAttackGroupController.WaveAttackGroupItem item = new WaveAttackGroupController.WaveAttackGroupItem();
		item.prefab = SceneTable.EnemyPrefab("Enemy", 4f);
		// Exactly two enemies of 4 health per group.
		item.amountToSpawnRange = new Rangei(2, 2);
		attackGroup.GetComponent<WaveAttackGroupController>().attackGroupItems = new[] { item };
		GameObject progressBar = Prefabs.Make("WaveProgressBar", typeof(MeshRenderer), typeof(WaveProgressBarController));
		WaveProgressBarController bar = progressBar.GetComponent<WaveProgressBarController>();
		bar.progressGraphicTransform = bar.progressPointTransform = bar.shipGraphicTransform = progressBar.transform;
		// The progress bar prefab is inactive.
		progressBar.SetActive(false);
		WormholeTileController tile = Prefabs.SceneObject("WormholeTile", delegate(GameObject gameObject)
		{
			WormholeTileController controller = gameObject.GetComponent<WormholeTileController>();
			parts(gameObject, controller);
			controller.introWallsParent = controller.cameraFocusRegion.transform;
			controller.outroWallsParent = controller.warpExitPlaceholderPlane.transform;
			controller.wormholePrefab = wormhole;
			controller.jailPrefab = jail();
			controller.warpPrefab = Prefabs.Make("Warp", typeof(WarpSpawner));
			controller.waveProgressBarPrefab = progressBar;
			WaveEncounterController encounter = gameObject.GetComponent<WaveEncounterController>();
			// Waves come from the WormholeWaveEncounterProperties on the same tile, and the
			// encounter has no warp prefab of its own.
			encounter.waveSource = WaveEncounterController.WaveSource.Custom;
			encounter.customWavePropertiesObject = encounter.warpPrefab = null;
			WormholeWaveEncounterProperties waves = gameObject.GetComponent<WormholeWaveEncounterProperties>();
			waves.attackGroupA = attackGroup;
			// Two waves, each made of attack group A alone, so two enemies per wave.
			waves.waves = new WormholeWaveEncounterProperties.AttackWaveItem[2];
			for (int i = 0; i < 2; i++)
			{
				waves.waves[i] = new WormholeWaveEncounterProperties.AttackWaveItem();
				waves.waves[i].waveItem1 = WormholeWaveEncounterProperties.AttackGroupSection.A;
			}
		}, typeof(WaveEncounterController), typeof(WormholeWaveEncounterProperties), typeof(WormholeTileController)).GetComponent<WormholeTileController>();
		EngineLoop.Run(2);

		// Picking up the engine breaker sets the wormhole travelling, and the first wave comes.
		EventManager.SharedInstance.Raise(new ShipAcquiredPowerupEvent(PowerupController.PowerupType.EngineVulnerable, null));
		WormholeController controllerOfWormhole = UnityEngine.Object.FindObjectOfType<WormholeController>();
		Assert.True(EngineLoop.RunUntil(delegate { return controllerOfWormhole.travelling; }, 60 * 3));
		Func<HealthAndDamageNew[]> enemies = delegate { return UnityEngine.Object.FindObjectsOfType<HealthAndDamageNew>().Where(h => h.name == "Enemy(Clone)").ToArray(); };
		for (int wave = 0; wave < 2; wave++)
		{
			// Each wave waits for its two enemies, lets them run three frames, then kills each
			// with 4 damage.
			Assert.True(EngineLoop.RunUntil(delegate { return enemies().Length == 2; }, 60 * 15), failures);
			EngineLoop.Run(3);
			foreach (HealthAndDamageNew enemy in enemies())
			{
				enemy.Damage(4f, null);
			}
			EngineLoop.Run(2);
		}

		// Once both waves are beaten five jails warp in around the ship; breaking them ends the trip.
		JailController[] jails = null;
		Assert.True(EngineLoop.RunUntil(delegate { jails = UnityEngine.Object.FindObjectsOfType<JailController>().Where(j => j.name == "WormholeJail(Clone)").ToArray(); return jails.Length == 5; }, 60 * 8), failures);
		EngineLoop.Run(3);
		// No exit while the jails stand.
		Assert.Empty(warpExits);
		foreach (JailController caught in jails)
		{
			// 4 damage each breaks all five.
			caught.GetComponent<HealthAndDamageNew>().Damage(4f, null);
		}
		Assert.True(EngineLoop.RunUntil(delegate { return warpExits.Count > 0; }, 60 * 12), failures);
		// The trip has stopped by the time the exit opens.
		Assert.False(controllerOfWormhole.travelling);
		Assert.True(errors.Count == 0, failures);
	}
}
