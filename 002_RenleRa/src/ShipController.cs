/*
 * Drives the ship that the players crew. It turns the health held in HealthAndDamageNew into crack
 * visuals and damage feedback, and when health runs out it tears the ship down and flings the
 * players away. It also keeps the folders that hold spawned presents, crystals and crowbars. It
 * listens to global EventManager events while enabled, and to its own health component's damage
 * and death events from Start until OnDestroy. On level load it either restores health and
 * rebuilds items and station groupings from the load properties, or applies the ship's crystal
 * variant; in both cases the station work waits one frame. Other code asks it for crystal counts,
 * item spawn points, control stations and whether an outside source is rotating the ship.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShipController : MonoBehaviour, IRadiusProvider {
	
	public Color mainColor;
	public Color cracksColor;
	public GameObject shipPlane;
	public GameObject healthRechargeParticles;
	public GameObject shipDeathDecoy;
	public GameObject shipHitSphere;
	public GameObject playerDustsFolder;
	public Material particleShipBitMaterial;
	public GameObject shipContents;
	public GameObject shipExplode1;
	public GameObject shipExplode2;
	public GameObject shipDamageSustainedSparks;
	public GameObject shipDamageInstantSparks;
	public GameObject shipInterior;
	public GameObject[] controlStations;
	public GameObject itemSpawnBoxContainer;
	public GameObject presentPrefab;
	
	/// <summary>
	/// Parent for presents made by generatePresent and generatePresentCrowbar;
	/// NumberOfCrystalPresents counts its children.
	/// </summary>
	public Transform presentsFolderTransform {
		get;
		private set;
	}
	/// <summary>
	/// Parent for crystals spawned from load properties; NumberOfUnsocketedCrystals counts its
	/// Spawned or Held children.
	/// </summary>
	public Transform crystalsFolderTransform {
		get;
		private set;
	}
	public Transform crowbarsFolderTransform {
		get;
		private set;
	}
	
	/// <summary>
	/// Filled by RegisterYamatoStation; YamatoFiring casts each entry's module to
	/// YamatoModuleController.
	/// </summary>
	private List<ControlStation> yamatoStations = new List<ControlStation>();
	
	/// <summary>
	/// Seconds the eased return to identity rotation takes once outside rotation ends.
	/// </summary>
	private static readonly float ResetRotationDuration = 4f;
	
	private CountedBoolean _rotatedByOutsideSource;
	/// <summary>
	/// Non-null only while the reset-rotation ease runs; its completion callback sets it back to
	/// null.
	/// </summary>
	private CoroutineWrapper resetRotationCoroutine;
	
	/// <summary>
	/// Keeps its default value unless Start finds a CampaignLevel-tagged object.
	/// </summary>
	private GameDifficulty difficulty;
	private HealthAndDamageNew healthAndDamage;
	private SphereCollider shipHitSphereCollider;
	private CameraShakerController cameraShakerController;
	private Transform selfTransform;
	private Animator shipPlaneAnimator;
	private Renderer shipPlaneRenderer;
	
	/// <summary>
	/// These subscriptions are paired with OnDisable, so deactivating the ship in destroyShip also
	/// detaches them.
	/// </summary>
	void OnEnable() {
		EventManager.SharedInstance.AddListener<WarpEvent>(warpEventHandler);
		EventManager.SharedInstance.AddListener<LevelLoadedEvent>(levelLoadedEventHandler);
		EventManager.SharedInstance.AddListener<PresentOpenedEvent>(presentOpenedEventHandler);
		EventManager.SharedInstance.AddListener<ControlStation.CrystalDidSocketEvent>(crystalDidSocketEventHandler);
	}
	
	void OnDisable() {
		EventManager.SharedInstance.RemoveListener<WarpEvent>(warpEventHandler);
		EventManager.SharedInstance.RemoveListener<LevelLoadedEvent>(levelLoadedEventHandler);
		EventManager.SharedInstance.RemoveListener<PresentOpenedEvent>(presentOpenedEventHandler);
		EventManager.SharedInstance.RemoveListener<ControlStation.CrystalDidSocketEvent>(crystalDidSocketEventHandler);
	}
	
	void Awake() {
		selfTransform = GetComponent<Transform>();
		
		shipPlaneAnimator = shipPlane.GetComponent<Animator>();
		shipPlaneRenderer = shipPlane.GetComponent<Renderer>();
		
		shipHitSphereCollider = shipHitSphere.GetComponent<SphereCollider>();
		
		healthAndDamage = GetComponent<HealthAndDamageNew>();
		
		// default presents folder
		GameObject presentsFolder = new GameObject(PresentsFolderName);
		presentsFolderTransform = presentsFolder.GetComponent<Transform>();
		
		// default crystals folder
		GameObject crystalsFolder = new GameObject(CrystalsFolderName);
		crystalsFolderTransform = crystalsFolder.GetComponent<Transform>();
		
		// default crowbars folder
		GameObject crowbarsFolder = new GameObject(CrowbarsFolderName);
		crowbarsFolderTransform = crowbarsFolder.GetComponent<Transform>();
		
		// The three folders are created at the scene root in Awake and then moved under the ship
		// interior, so the folder properties are set before Start runs.
		presentsFolderTransform.parent  = crowbarsFolderTransform.parent = crystalsFolderTransform.parent = shipInterior.GetComponent<Transform>();
	}
	
	void Start() {
		GameObject campaignLevel = GameObject.FindWithTag("CampaignLevel");
		if (campaignLevel != null)
			difficulty = campaignLevel.GetComponent<CampaignLevelController>().launchOptions.difficulty;
		
		// An object tagged CameraShaker must exist, or the GetComponent call on the null result
		// throws.
		cameraShakerController = GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>();
		
		// These subscriptions last until OnDestroy and do not follow the enable state, unlike the
		// EventManager listeners.
		healthAndDamage.DamageEvent += damageEventHandler;
		healthAndDamage.ImpactEvent += impactEventHandler;
		healthAndDamage.DeathEvent += deathEventHandler;
		
		// The colours are applied only here, so changes made later, for example by
		// ShipCrystalVariants.SetAsVariant, reach the materials only if they happen before Start.
		// The particle tint is written to the referenced material itself.
		shipPlaneRenderer.material.SetColor("_CracksColor", cracksColor);
		particleShipBitMaterial.SetColor("_TintColor", mainColor);
	}
	
	void OnDestroy() {
		HealthAndDamageNew healthAndDamage = GetComponent<HealthAndDamageNew>();
		healthAndDamage.DamageEvent -= damageEventHandler;
		healthAndDamage.ImpactEvent -= impactEventHandler;
		healthAndDamage.DeathEvent -= deathEventHandler;
	}
	
	void Update() {
		// Health as a fraction of its starting value. The checks run from the lowest threshold
		// upward, so the most severe band wins. Example: 20 of 100 gives 0.2, which is not below
		// 0.05 or 0.1 but is below 0.3, so the blend is 0.333 and the offset is (0, 0.5).
		float displayedHealth = healthAndDamage.health / healthAndDamage.initialHealth;
		if (displayedHealth < ShipNearDeathThreshold4) {
			shipPlaneAnimator.SetFloat("ShipNearDeathBlend", 1f);
			
			shipPlaneRenderer.material.SetInt("_Alpha", 1);
            shipPlaneRenderer.material.SetTextureOffset("_MainTex", new Vector2(0.5f,0.5f));
		} else if (displayedHealth < ShipNearDeathThreshold3) {
			shipPlaneAnimator.SetFloat("ShipNearDeathBlend", 0.666f);
			
			shipPlaneRenderer.material.SetInt("_Alpha", 1);
            shipPlaneRenderer.material.SetTextureOffset("_MainTex", new Vector2(0.5f,0.0f));
		} else if (displayedHealth < ShipNearDeathThreshold2) {
			shipPlaneAnimator.SetFloat("ShipNearDeathBlend", 0.333f);
			
			shipPlaneRenderer.material.SetInt("_Alpha", 1);
            shipPlaneRenderer.material.SetTextureOffset("_MainTex", new Vector2(0.0f,0.5f));
		} else if (displayedHealth < ShipNearDeathThreshold1) {
			shipPlaneAnimator.SetFloat("ShipNearDeathBlend", 0f);
			
			shipPlaneRenderer.material.SetInt("_Alpha", 1);
            shipPlaneRenderer.material.SetTextureOffset("_MainTex", new Vector2(0.0f,0.0f));
		} else {
			// At 0.5 or above, _Alpha is set to 0 and the texture offset stays at whatever was
			// last set.
			shipPlaneAnimator.SetFloat("ShipNearDeathBlend", 0f);
			
			shipPlaneRenderer.material.SetInt("_Alpha", 0);
		}
	}
	
	void FixedUpdate() {
        // Every physics step adds a tiny random push between -0.01 and 0.01 on x and y, with
        // nothing on z.
        GetComponent<Rigidbody>().AddForce(UnityEngine.Random.Range(-0.01f,0.01f), UnityEngine.Random.Range(-0.01f,0.01f), 0f);
	}
	
	void destroyShip() {
		// Raised while the ship is still active, before any of the teardown below.
		EventManager.SharedInstance.Raise(new ShipWillDestroyEvent(gameObject));
		
		TimeManager.PushTimeScale(0.6f, TimeManager.TimeScaleSource.ShipDestroyed);
		
		cameraShakerController.ShakeCameraAnimation(CameraShakeAnimationType.Crash);
		Instantiate(shipExplode1, selfTransform.position, Quaternion.identity);
		Instantiate(shipExplode2, selfTransform.position, Quaternion.identity);
		
		// Hiding the interior also hides the item folders that Awake parented under it.
		shipInterior.SetActive(false);
		
		// Deactivating the ship stops Update and FixedUpdate and, through OnDisable, removes the
		// EventManager listeners.
		gameObject.SetActive(false);
		
		var upwardsForce = 30f;
		var gravity = -1f;
		
		PlayerManager playerManager = Singleton<PlayerManager>.SharedInstance;
		// Each player is thrown upward with a random sideways speed and weak gravity and leaves
		// any station. The player and its PlayerChild are then reparented to the death decoy,
		// which is moved 50 units further along z than the ship.
		foreach (GameObject player in playerManager.AllPlayers) {
			CharacterMotor motor = player.GetComponent<CharacterMotor>();
			
			motor.SetVelocity(new Vector3(Random.Range(-10f, 10f), upwardsForce, 0f));
			motor.SetGravity(gravity);
			
			player.GetComponent<OperateControls>().LeaveStation();
			player.transform.parent = shipDeathDecoy.transform;
			player.GetComponent<PlayerController>().PlayerChild.transform.parent = shipDeathDecoy.transform;
		}
		
		shipDeathDecoy.transform.position = new Vector3(selfTransform.position.x, selfTransform.position.y, selfTransform.position.z + 50f);
		
		// This changes gravity for the whole scene, not just for this ship.
		Physics.gravity = new Vector3(0f, -5f, 0f);
		
		// Raised after all teardown, unlike ShipWillDestroyEvent.
		EventManager.SharedInstance.Raise(new ShipDestroyedEvent(gameObject));
	}
	
	public void AddHealth(float healthRecharge) {
		// Only Easy and Hard rescale the recharge, by that mode's modifier divided by the Normal
		// one; any other difficulty uses the amount as passed.
		if (difficulty == GameDifficulty.Easy)
			healthRecharge *= DifficultyConstants.ShipHealthModifierEasyMode / DifficultyConstants.ShipHealthModifierNormalMode;
		if (difficulty == GameDifficulty.Hard)
			healthRecharge *= DifficultyConstants.ShipHealthModifierHardMode / DifficultyConstants.ShipHealthModifierNormalMode;
		
		// The lower bound is the current health, so a negative recharge never lowers it, and the
		// upper bound is initialHealth. Example: 90 of 100 plus 20 gives 100.
		healthAndDamage.health = Mathf.Clamp(healthAndDamage.health + healthRecharge, healthAndDamage.health, healthAndDamage.initialHealth);
		
		// The count uses the scaled recharge, not the amount actually added. A recharge of 5 gives
		// ceil(5 / 2) = 3 particles even at full health, and zero or a negative recharge gives
		// none.
		var numberOfRechargeParticles = Mathf.CeilToInt(healthRecharge / AmountOfHealthPerRechargeParticle);
		for (float i = 0f; i < numberOfRechargeParticles; i++) {
			GameObject temp = Instantiate(healthRechargeParticles, selfTransform.position , Quaternion.identity) as GameObject;
			// The particles are parented to the ship so they move with it.
			temp.transform.parent = selfTransform;
		}
	}
	
	/// <summary>
	/// Health-fraction bands read by Update. Each one must stay below the one before it for the
	/// else-if chain to choose the right band.
	/// </summary>
	private static readonly float ShipNearDeathThreshold1 = 0.5f;
	private static readonly float ShipNearDeathThreshold2 = 0.3f;
	private static readonly float ShipNearDeathThreshold3 = 0.1f;
	private static readonly float ShipNearDeathThreshold4 = 0.05f;
	
	/// <summary>
	/// Inclusive damage tiers for damageEventHandler. The shared bounds 3 and 7 fall into the
	/// higher tier because it is tested first.
	/// </summary>
	private static readonly Rangef MinorDamageRange = new Rangef(1f, 3f);
	private static readonly Rangef MediumDamageRange = new Rangef(3f, 7f);
	private static readonly Rangef MajorDamageRange = new Rangef(7f, Mathf.Infinity);
	
	private static readonly string PresentsFolderName = "Presents";
	private static readonly string CrystalsFolderName = "Crystals";
	private static readonly string CrowbarsFolderName = "Crowbars";
	
	private static readonly float AmountOfHealthPerRechargeParticle = 2f;
	
	public Vector3 RandomItemLocation() {
		// The container needs at least one child, and that child's collider must be a BoxCollider.
		int childNumber = UnityEngine.Random.Range(0, itemSpawnBoxContainer.transform.childCount);
		
		// Re-rolls to avoid repeating the last box when there is more than one. Because the index
		// starts at -1, the first pick is never re-rolled, and a single box is reused every time.
		while (childNumber == previousItemSpawnBoxIndex && itemSpawnBoxContainer.transform.childCount > 1)
			childNumber = UnityEngine.Random.Range(0, itemSpawnBoxContainer.transform.childCount);
		
		previousItemSpawnBoxIndex = childNumber;
		
		GameObject itemBox = itemSpawnBoxContainer.transform.GetChild(childNumber).gameObject;
		BoxCollider box = itemBox.GetComponent<Collider>() as BoxCollider;
		
		// The result has a random x across the box's width and sits at its bottom edge, using the
		// collider's local size around the box's position. Example: size (4, 2) gives an x offset
		// in [-2, 2] and lowers y by 1.
		Vector3 pos = itemBox.transform.position;
		pos.x += UnityEngine .Random.Range(-box.size.x / 2, box.size.x / 2);
		pos.y -= box.size.y / 2;
		return pos;
	}
	
	/// <summary>
	/// Index of the box last chosen by RandomItemLocation; -1 until the first call.
	/// </summary>
	private int previousItemSpawnBoxIndex = -1;
	
	/// <summary>
	/// Passes no position and leaves placement to PresentController.Setup.
	/// </summary>
	public void GeneratePresent(PlayerNumber playerNumber) {
		generatePresent(playerNumber, null);
	}
	
	void generatePresent(PlayerNumber playerNumber, Vector3? position) {
        GameObject present = Instantiate(presentPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        present.GetComponent<PresentController>().Setup(PresentController.PresentType.Crystal, playerNumber, position);
		// Parenting to the presents folder is what lets NumberOfCrystalPresents count it.
		present.GetComponent<Transform>().parent = presentsFolderTransform;
    }
	
	public void GeneratePresentCrowbar(PlayerNumber playerNumber) {
		generatePresentCrowbar(playerNumber, null);
	}
	
	/// <summary>
	/// Same as generatePresent but sets up a Crowbar present, which NumberOfCrystalPresents
	/// excludes.
	/// </summary>
	void generatePresentCrowbar(PlayerNumber playerNumber, Vector3? position) {
		GameObject present = Instantiate(presentPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        present.GetComponent<PresentController>().Setup(PresentController.PresentType.Crowbar, playerNumber, position);
		present.GetComponent<Transform>().parent = presentsFolderTransform;
    }
	
	/// <summary>
	/// Counts filled front and back slots across all control stations, so each station adds 0, 1 or
	/// 2.
	/// </summary>
	public int NumberOfSocketedCrystals() {
		int count = 0;
		for(int i = 0; i < controlStations.Length; i++) {
			ControlStation controlStation = controlStations[i].GetComponent<ControlStation>();
			CrystalGrouping crystalGrouping = controlStation.currentCrystalGrouping;
			
			if (crystalGrouping.frontCrystalType != CrystalType.None)
				count++;
			if (crystalGrouping.backCrystalType != CrystalType.None)
				count++;
		}
		return count;
	}
	
	public int NumberOfUnsocketedCrystals() {
		int count = 0;
		// Children without a CrystalController are skipped. Example: two Spawned crystals, one
		// Held and one in another state give 3.
		foreach (Transform child in crystalsFolderTransform) {
			CrystalController crystal = child.GetComponent<CrystalController>();
			if (crystal != null)
				if (crystal.itemState == ItemState.Spawned || crystal.itemState == ItemState.Held)
					count++;
		}
		return count;
	}
	
	public int NumberOfCrystalPresents() {
		int count = 0;
		// Crowbar presents share this folder and are not counted; every child must have a
		// PresentController.
		foreach (Transform child in presentsFolderTransform) {
			PresentController present = child.GetComponent<PresentController>();
			if (present.presentType == PresentController.PresentType.Crystal)
				count++;
		}
		return count;
	}
	
	public void VisuallyShatterAllCrystals(float crystalTrembleDuration, float delayBetweenShatters, GameObject crystalShatterFXPrefab) {
		StartCoroutine(visuallyShatterAllCrystals(crystalTrembleDuration, delayBetweenShatters, crystalShatterFXPrefab));
	}
	
	/// <summary>
	/// Runs in two phases. First every socketed crystal on a station with powerup ports trembles at
	/// once; after crystalTrembleDuration the stations shatter one by one. The crystals are only
	/// hidden and shown with particles, not destroyed.
	/// </summary>
	private IEnumerator visuallyShatterAllCrystals(float crystalTrembleDuration, float delayBetweenShatters, GameObject crystalShatterFXPrefab) {
		foreach (GameObject station in controlStations) {
			ControlStation controlStation = station.GetComponent<ControlStation>();
			if (controlStation.powerupProperties.HasPowerupPorts()) {
				if (controlStation.currentSocketedFrontCrystal != null) {
					CrystalController crystalController = controlStation.currentSocketedFrontCrystal.GetComponent<CrystalController>();
					crystalController.Tremble();
				}
				
				if (controlStation.currentSocketedBackCrystal != null) {
					CrystalController crystalController = controlStation.currentSocketedBackCrystal.GetComponent<CrystalController>();
					crystalController.Tremble();
				}
			}
		}
		
		yield return new WaitForSeconds(crystalTrembleDuration);
		
		foreach (GameObject station in controlStations) {
			ControlStation controlStation = station.GetComponent<ControlStation>();
			if (controlStation.powerupProperties.HasPowerupPorts()) {
				// Only the front crystal gets the FX prefab and a minor camera shake; the back one
				// only shows particles and is hidden.
				if (controlStation.currentSocketedFrontCrystal != null) {
					CrystalController crystalController = controlStation.currentSocketedFrontCrystal.GetComponent<CrystalController>();
					crystalController.ShowShatterParticles();
					crystalController.visual.SetActive(false);
					
					Instantiate(crystalShatterFXPrefab, crystalController.visual.transform.position, Quaternion.identity);
					GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(CameraShakeAnimationType.Minor);
				}
				
				if (controlStation.currentSocketedBackCrystal != null) {
					CrystalController crystalController = controlStation.currentSocketedBackCrystal.GetComponent<CrystalController>();
					crystalController.ShowShatterParticles();
					crystalController.visual.SetActive(false);
				}
				
				// The pause follows every port station, even one with no crystals. Example: 3 port
				// stations with a 0.5 delay make the shatter phase last 1.5 seconds.
				yield return new WaitForSeconds(delayBetweenShatters);
			}
		}
	}
	
	public void RegisterYamatoStation(ControlStation yamatoStation) {
		yamatoStations.Add(yamatoStation);
	}
	
	public void UnregisterYamatoStation(ControlStation yamatoStation) {
		yamatoStations.Remove(yamatoStation);
	}
	
	public bool YamatoFiring() {
		// True as soon as any registered station's module is Firing, and false for an empty list.
		foreach (ControlStation yamatoStation in yamatoStations) {
			var yamatoModuleController = yamatoStation.currentModuleController as YamatoModuleController;
			if (yamatoModuleController.currentState == YamatoState.Firing)
				return true;
		}
		return false;
	}
	
	public IList<ControlStation> YamatoStations() {
		// A read-only view over the live list, so later registrations show through it.
		return yamatoStations.AsReadOnly();
	}
	
	private void damageEventHandler(GameObject sender, DamageEventArgs eventArgs) {
		// Zero or negative damage is ignored entirely.
		if (eventArgs.damage > 0f) {
			// Set on the first positive hit and never cleared in this class.
			hasTakenDamage = true;
			shipPlaneAnimator.SetTrigger("PainFlash");
			
			// Major is tested first, so 7 counts as major and 3 as medium. Damage below 1, for
			// example 0.5, still flashes but gets no vignette or shake.
			if (MajorDamageRange.ContainsInclusive(eventArgs.damage)) {
				SceneSingleton<ScreenEffects>.SharedSceneInstance.ShowRedVignette();
				cameraShakerController.ShakeCameraAnimation(CameraShakeAnimationType.Crash);
				
				// Sparks appear only for major and medium hits, and only when the damage source
				// object is known.
				if (eventArgs.other != null)
					makeDamageSparks(eventArgs.other.transform.position);
			} else if (MediumDamageRange.ContainsInclusive(eventArgs.damage)) {
				SceneSingleton<ScreenEffects>.SharedSceneInstance.ShowRedVignetteMedium();
				cameraShakerController.ShakeCameraAnimation(CameraShakeAnimationType.Medium);
				
				if (eventArgs.other != null)
					makeDamageSparks(eventArgs.other.transform.position);
			} else if (MinorDamageRange.ContainsInclusive(eventArgs.damage)) {
				SceneSingleton<ScreenEffects>.SharedSceneInstance.ShowRedVignetteMinor();
				cameraShakerController.ShakeCameraAnimation(CameraShakeAnimationType.Minor);
			}
		}
	}
	
	private void makeDamageSparks(Vector3 position) {
		// The sustained sparks sit at 0.95 of the hit-sphere radius toward the hit point and are
		// parented to the ship. The instant sparks sit at 1.1 of the radius and are not parented.
		// Both are shifted 4 units along z; example: radius 10 puts them 9.5 and 11 units out
		// before the shift.
		GameObject damageSparks1 = Instantiate(shipDamageSustainedSparks, selfTransform.position, Quaternion.identity) as GameObject;
		damageSparks1.transform.LookAt(position);
		damageSparks1.transform.position = selfTransform.position + (position - damageSparks1.transform.position).normalized * radius * 0.95f + new Vector3(0f, 0f, 4f);
		damageSparks1.transform.parent = selfTransform;
		
		GameObject damageSparks2 = Instantiate(shipDamageInstantSparks, selfTransform.position, Quaternion.identity) as GameObject;
		damageSparks2.transform.LookAt(position);
		damageSparks2.transform.position = selfTransform.position + (position - damageSparks2.transform.position).normalized * radius * 1.1f + new Vector3(0f, 0f, 4f);
	}
	
	private void impactEventHandler(GameObject sender, ImpactEventArgs eventArgs) {
	}
	
	private void deathEventHandler(GameObject sender, DeathEventArgs eventArgs) {
		// A death event from the ship's health component runs the full teardown.
		destroyShip();
	}
	
	public void HideAllStations() {
		foreach (GameObject periscope in controlStations) {
			// Every control station must have a HideStation component.
			periscope.GetComponent<HideStation>().Hide();
		}
	}
	
	private void warpEventHandler(WarpEvent e) {
		// Warp events for other objects are ignored.
		if (e.warpObject != gameObject)
			return;
		
		HealthAndDamageNew healthAndDamage = GetComponent<HealthAndDamageNew>();
		// Every warp type except DidWarpIn makes the ship invincible; DidWarpIn makes it
		// vulnerable again.
		if (e.type == WarpEvent.Type.DidWarpIn)
			healthAndDamage.isInvincible = false;
		else
			healthAndDamage.isInvincible = true;
	}
	
	private void levelLoadedEventHandler(LevelLoadedEvent e) {
		if (e.loadProperties == null) { // we need setup the ship as-is if there are no load properties, but we need to wait until the level + controlstations load
			ShipCrystalVariants crystalVariants;
			// Acts only if the ship has a ShipCrystalVariants set to a real variant. The next
			// frame, that powerup is applied to each station with powerup ports, and the method
			// returns before any load-property handling.
			if (gameObject.GetComponent(out crystalVariants) && crystalVariants.variantType != CrystalType.None) {
				StartCoroutine(CoroutineUtilities.WaitForNextFrame(() => {
					foreach (var controlStation in controlStations) {
						var controlScript = controlStation.GetComponent<ControlStation>();
						if (controlScript.powerupProperties.HasPowerupPorts())
							controlScript.ForceApplyPowerup(crystalVariants.variantType);
					}}));
			}
			return;
		}
		
		// ship health is tracked as part of LevelLoadProperties
		if (e.loadProperties != null) {
			// The debug flag keeps the current health instead of the saved one.
			if (!Singleton<GameManager>.SharedInstance.debugProperties.fullHealthAtStartOfEachLevel)
				GetComponent<HealthAndDamageNew>().health = e.loadProperties.shipHealth;
		}
		
		// Deferred one frame. The order is station groupings, crystal presents, loose crystals,
		// crowbar presents, then crowbars.
		StartCoroutine(CoroutineUtilities.WaitForNextFrame(() => {
			foreach (LevelLoadProperties.PowerupMapping mapping in e.loadProperties.powerups) {
				// A mapping whose unique ID matches no station is skipped.
				var control = GetControlStation(mapping.controlID);
				if (control != null)
					control.GetComponent<ControlStation>().ForceApplyGrouping(mapping.crystalGrouping);
			}
			
	        foreach (LevelLoadProperties.PresentMapping mapping in e.loadProperties.presents) {
	            generatePresent(mapping.targetPlayerNumber, mapping.position);
	        }

	        foreach (LevelLoadProperties.CrystalMapping mapping in e.loadProperties.crystals) {
				var crystalPrefab = Singleton<PowerupPrefabManager>.SharedInstance.GetCrystalPrefab(mapping.crystalType);
	            GameObject crystal = Instantiate(crystalPrefab, mapping.position, Quaternion.identity) as GameObject;
	            // Parented so that NumberOfUnsocketedCrystals finds it.
	            crystal.transform.parent = crystalsFolderTransform;
	        }

	        foreach (LevelLoadProperties.PresentMapping mapping in e.loadProperties.crowbarPresents) {
	            generatePresentCrowbar(mapping.targetPlayerNumber, mapping.position);
	        }

	        foreach (LevelLoadProperties.CrowbarMapping mapping in e.loadProperties.crowbars) {
				var crowbarPrefab = Singleton<PowerupPrefabManager>.SharedInstance.crowbarPrefab;
	            GameObject crowbar = Instantiate(crowbarPrefab, mapping.position, Quaternion.identity) as GameObject;
	            crowbar.transform.parent = crowbarsFolderTransform;
	        }}));
	}
	
	private void presentOpenedEventHandler(PresentOpenedEvent e) {
		// Checked on every opened present. The achievement unlocks for all players once enough
		// Spawned or Held crystals sit in the crystals folder.
		int numOfCrystals = NumberOfUnsocketedCrystals();
		if (numOfCrystals >= AchievementConstants.NumberOfConcurrentUnslottedCrystals)
			AchievementManager.UnlockAchievement(AchievementID.HaveXUnusedCrystalsInShip, PlayerNumber.PlayerAll);
	}
	
	private void crystalDidSocketEventHandler(ControlStation.CrystalDidSocketEvent e) {
		// Stations without powerup ports are ignored. If no station has ports, the flag stays true
		// and the achievement unlocks on the first socket event.
		var didCompleteUpgrade = true;
		for (int i = 0; i < controlStations.Length; i ++) {
			var controlStation = controlStations[i].GetComponent<ControlStation>();
			if (controlStation.powerupProperties.HasPowerupPorts()) {
				// A port station blocks the achievement if it is not upgraded or its grouping is
				// not full.
				if (!controlStation.upgraded || !controlStation.currentCrystalGrouping.IsFull()) {
					didCompleteUpgrade = false;
					break;
				}
			}
		}
		
		if (didCompleteUpgrade)
			AchievementManager.UnlockAchievement(AchievementID.AllSlotsFilledInUpgradedShip, PlayerNumber.PlayerAll);
	}
	
	public IList<GameObject> GetControlStations(ControlID controlID) {
		// Builds a new list on each call; it is empty when nothing matches, and several stations
		// may share a ControlID.
		var foundStations = new List<GameObject>();
		foreach (var controlStation in controlStations) {
			if (controlStation.GetComponent<ControlStation>().controlID == controlID)
				foundStations.Add(controlStation);
		}
		return foundStations;
	}
	
    /// <summary>
    /// Returns the first station with this unique ID, or null if none has it.
    /// </summary>
    public GameObject GetControlStation(ControlStation.UniqueControlID uniqueControlID) {
        foreach (var controlStation in controlStations) {
            var controlStationScript = controlStation.GetComponent<ControlStation>();
            if (controlStationScript.uniqueControlID == uniqueControlID) {
                return controlStation;
            }
        }
        return null;
    }
	
	public bool hasTakenDamage {
		get;
		private set;
	}
	
	/* IRadiusProvider */
	
	public float radius { get { return shipHitSphereCollider.radius; } }
	
	/* OUTSIDE SOURCE REGULATION */
	
	public CountedBoolean rotatedByOutsideSource {
		get {
			return _rotatedByOutsideSource;
		}
		// Each change is judged against the old value. Going from true to false starts a 4-second
		// ease-out back to identity rotation, unless one is already running. When the old value
		// was false, any running reset is cancelled, whatever the new value.
		set {
            if (_rotatedByOutsideSource) {
                if (!value && resetRotationCoroutine == null) {
                    resetRotationCoroutine = this.StartCoroutineWrapper(selfTransform.EaseRotation(selfTransform.rotation, Quaternion.identity, ResetRotationDuration, MathUtilities.EaseOutCubic), wrapper => {
                        resetRotationCoroutine = null;
                    });
                }
            } else if (resetRotationCoroutine != null) {
                resetRotationCoroutine.Cancel();
                resetRotationCoroutine = null;
            }
            _rotatedByOutsideSource = value;
		}
	}
	
	/// <summary>
	/// The engine may rotate the ship only when no outside source holds it and no reset ease is
	/// running.
	/// </summary>
	public bool allowEngineToRotateShip { get { return !rotatedByOutsideSource && resetRotationCoroutine == null; } }
}
