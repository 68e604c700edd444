/*
 * Links a crewed ship station to the device it drives, shows a hint bubble, and manages the
 * crystal powerups socketed into it. Players who enter the trigger are offered this station
 * through OperateControls, and SetCrewman records who operates it. FixedUpdate then forwards
 * inputFire, inputFireDown and directionVector to the current module and optional Rotater,
 * clearing them while nobody is seated. SocketCrystal runs a coroutine that updates the front and
 * back sockets, optionally plays sparkles and waits, and then swaps the module prefab through
 * StationModuleHandler for the new crystal grouping. Awake must read the upgrade flag before Start
 * lays out the ports, and Start must cache moduleController before the first FixedUpdate.
 */
using System;
using System.Collections;
using UnityEngine;

public class ControlStation : MonoBehaviour {
	// Control Station Configuration
	public GameObject controlsFor;
	/// <summary>
	/// Reparented under the ship contents in Start; used for the tier 1 material swap and as the
	/// spawn point for plane sparkles.
	/// </summary>
	public GameObject controlsPlane;
	/// <summary>
	/// Selects the upgrade lookup in Awake, the event subscriptions, the bubble type, the module
	/// prefab and whether the station registers as a Yamato station.
	/// </summary>
	public ControlID controlID;
	public UniqueControlID uniqueControlID;

	// Powerup Configuration
	public GameObject shipInterior;
	/// <summary>
	/// Both crystal ports must be assigned for any socket listeners or port layout to be set up.
	/// </summary>
	public PowerupProperties powerupProperties;

	// Miscellaneous Configuration
	public StationFacing stationFacing;
	public bool allowAutoSit = true;
	/// <summary>
	/// Copied into aiAccess in Start.
	/// </summary>
	public PlayerNumber aiDefaultAccess;
	public bool allowAutoSitZeroVelocity;

	public Material singleGemMaterial;
	public Material singleGemPowerupOutlineMaterial;
	/// <summary>
	/// Device sparkles spawn this far along the current module's up axis from the module's
	/// position.
	/// </summary>
	private static readonly float DeviceDistanceFromShipCentre = 14f;

	public Transform controlBubbleParentTransform;
	public GameObject controlBubblePrefab;
	/// <summary>
	/// Null when no bubble exists; createControlBubble sets it and its controller together, and
	/// dismissal clears both.
	/// </summary>
	private GameObject controlBubble;
	private ControlBubbleController controlBubbleController;

	/// <summary>
	/// Object found by tag in Start and handed to OperateControls when a player leaves the trigger,
	/// replacing this station.
	/// </summary>
	private GameObject noControls;
	private ShipController shipController;
	private GameObject ship;
	/// <summary>
	/// Cached from StationModuleHandler in Start and refreshed after every module swap; FixedUpdate
	/// writes input into it each step.
	/// </summary>
	private ModuleController moduleController;

	// Powerup Sockets
	private static readonly Vector3 FrontCrystalPortLocalPosition = new Vector3(0.08f, 0.32f, -0.01f);
	/// <summary>
	/// Upgraded stations use the front and back positions; tier 1 stations use
	/// SingleCrystalPortLocalPosition for the front port only.
	/// </summary>
	private static readonly Vector3 BackCrystalPortLocalPosition = new Vector3(-0.2f, 0.32f, -0.01f);
	private static readonly Vector3 SingleCrystalPortLocalPosition = new Vector3(-0.045f, 0.32f, -0.01f);

	// The z positions where crystals will sit when in the 'port'
	private static readonly float FrontCrystalVisualLocalPositionZ = 0.149f;
	/// <summary>
	/// Only the z of a socketed crystal's visual is overwritten with these values; its x and y are
	/// kept.
	/// </summary>
	private static readonly float BackCrystalVisualLocalPositionZ = 0.15f;

	// The x-offset the crystal uses when flung away by a crowbar
	private static readonly float CrowbarredCrystalXOffset = 1.5f;

	/// <summary>
	/// Written only inside the socket coroutine; the back slot is filled only by shifting the front
	/// crystal back on upgraded stations.
	/// </summary>
	public GameObject currentSocketedFrontCrystal { get; private set; }
	public GameObject currentSocketedBackCrystal { get; private set; }

	// crew
	private PlayerNumber _playerNumber = PlayerNumber.PlayerNone;

	[Serializable]
	public class PowerupProperties {
		public GameObject powerupOutline;
		public GameObject frontCrystalPort;
		public GameObject backCrystalPort;
		/// <summary>
		/// Raised by the pickup handler and lowered by the drop handler; the outline is hidden once
		/// its boolean value is false.
		/// </summary>
		public CountedBoolean playerHoldingPowerup { get; set; }

		/// <summary>
		/// Gates listener registration, unregistration and the port setup in Start.
		/// </summary>
		public bool HasPowerupPorts() {
			return frontCrystalPort != null && backCrystalPort != null;
		}
	}

	/// <summary>
	/// Cast to int and used as the sign of x offsets, so Left pushes crowbarred crystals toward +x
	/// and Right toward -x.
	/// </summary>
	public enum StationFacing {
		Left = 1,
		Right = -1,
	}

	/// <summary>
	/// Turret2 to Turret4 take 101 to 103 through implicit increment from Turret1.
	/// </summary>
	public enum UniqueControlID {
		None = 0,
		Turret1 = 100,
		Turret2,
		Turret3,
		Turret4,
		Yamato1 = 200,
		Shield1 = 300,
		Engine1 = 400,
	};

	/// <summary>
	/// Can be null when controlsFor has no Rotater; FixedUpdate checks before writing to it.
	/// </summary>
	public Rotater rotatorControls { get; private set; }
	
	/// <summary>
	/// Read from the handler on every access, so it follows module swaps without caching.
	/// </summary>
	public GameObject currentModule {
		get {
			return controlsFor.GetComponent<StationModuleHandler>().currentModule;
		}
	}

	public ModuleController currentModuleController {
		get {
			return controlsFor.GetComponent<StationModuleHandler>().currentModuleController;
		}
	}
	
	/// <summary>
	/// PlayerNone means the station is unmanned, which makes FixedUpdate zero the device inputs.
	/// </summary>
	public PlayerNumber playerNumber {
		get {
			return _playerNumber;
		}
		private set {
			_playerNumber = value;
		}
	}

	/// <summary>
	/// Once true, entering the trigger and SetCrewman stop creating bubbles; firing and the world
	/// map event set it, and no shown code resets it.
	/// </summary>
	public bool controlBubbleDismissed {
		get;
		private set;
	}

	public bool canFire { get; set; }
    /// <summary>
    /// Set from outside and copied to the module each FixedUpdate only while a player is seated.
    /// </summary>
    public bool inputFire { get; set; }
    public bool inputFireDown { get; set; }
    public Vector3 directionVector { get; set; }
	public PlayerNumber aiAccess { get; set; }

    // upgraded (tier 2) stations support socketing two powerups and combining their effects
    public bool upgraded { get; private set; }

	/// <summary>
	/// Takes the port's offset from the ship interior, rotates it by the ship's rotation and adds
	/// the ship's position, mapping the interior point onto the ship.
	/// </summary>
	public Vector3 visualFrontCrystalPortPosition {
		get {
			return ship.transform.position + ship.transform.rotation * (powerupProperties.frontCrystalPort.transform.position - shipController.shipInterior.transform.position);
		}
	}

	public Vector3 visualBackCrystalPortPosition {
		get {
            return ship.transform.position + ship.transform.rotation * (powerupProperties.backCrystalPort.transform.position - shipController.shipInterior.transform.position);
        }
	}


	#region Lifecycle

	/// <summary>
	/// Uses the same conditions as OnDisable so each subscription added here is removed there.
	/// </summary>
	void OnEnable() {
		if (powerupProperties.HasPowerupPorts()) {
			EventManager.SharedInstance.AddListener<PlayerPickedUpPowerupEvent>(playerPickedUpPowerupEventHandler);
			EventManager.SharedInstance.AddListener<PlayerDroppedPowerupEvent>(playerDroppedPowerupEventHandler);
		}

		if (controlID == ControlID.Map) {
			EventManager.SharedInstance.AddListener<WorldMapDidShowEvent>(worldMapDidShowEvent);
		}
	}

	void OnDisable() {
		if (powerupProperties.HasPowerupPorts()) {
			EventManager.SharedInstance.RemoveListener<PlayerPickedUpPowerupEvent>(playerPickedUpPowerupEventHandler);
			EventManager.SharedInstance.RemoveListener<PlayerDroppedPowerupEvent>(playerDroppedPowerupEventHandler);
		}

		if (controlID == ControlID.Map) {
			EventManager.SharedInstance.RemoveListener<WorldMapDidShowEvent>(worldMapDidShowEvent);
		}
	}

	/// <summary>
	/// Runs before Start, which depends on upgraded to choose the tier 1 or tier 2 port layout.
	/// </summary>
	void Awake() {
		// this script is shared between turrets, the engine station, and a shield control station
		// these are all high level upgrades that are either available or not to the currently selected vessel
		upgraded = SaveDataManager.SharedInstance.currentSaveSlot.globalData.selectedUpgrades.UpgradeUnlocked(controlID);
	}
	
	void Start() {
		// A GameObject tagged Ship must exist when Start runs; every later ship and shipController
		// access depends on it.
		ship = GameObject.FindWithTag("Ship");
		shipController = ship.GetComponent<ShipController>();

		// ai specific setups
		aiAccess = aiDefaultAccess;

		if (powerupProperties.HasPowerupPorts()) {
			// Tier 1 moves the front port to the single centred position and swaps in single gem
			// materials; the back port is left unpositioned but is still reparented below.
			if (!upgraded) {
				// update visuals and crystal positions to make the vessel appear tier 1
				controlsPlane.GetComponent<Renderer>().material = singleGemMaterial;
				powerupProperties.frontCrystalPort.GetComponent<Transform>().localPosition = SingleCrystalPortLocalPosition;
				powerupProperties.powerupOutline.GetComponent<Renderer>().material = singleGemPowerupOutlineMaterial;
			} else {
				powerupProperties.frontCrystalPort.GetComponent<Transform>().localPosition = FrontCrystalPortLocalPosition;
				powerupProperties.backCrystalPort.GetComponent<Transform>().localPosition = BackCrystalPortLocalPosition;
			}
			
			// After this, both ports move with shipInterior rather than with the station.
			Transform crystalsParent = shipInterior.GetComponent<Transform>();
			powerupProperties.frontCrystalPort.GetComponent<Transform>().parent = crystalsParent;
			powerupProperties.backCrystalPort.GetComponent<Transform>().parent = crystalsParent;
		}

		controlsPlane.transform.parent = shipController.shipContents.transform;
		// The plane keeps its place by summing the station's local offset and its parent's local
		// offset into the new parent's space.
		controlsPlane.transform.localPosition = transform.localPosition + transform.parent.localPosition;

		noControls = GameObject.FindWithTag ("ControlsNone");
		// Must succeed before the first FixedUpdate, which writes into moduleController without a
		// null check.
		moduleController = currentModuleController;
		rotatorControls = controlsFor.GetComponent<Rotater>();

		if (controlID == ControlID.Yamato) {
			shipController.RegisterYamatoStation(this);
		}
	}

	void OnDestroy() {
		// Skips unregistering when the ship is gone or inactive.
		if (shipController != null && shipController.gameObject.activeSelf) {
			shipController.UnregisterYamatoStation(this);
		}
	}

	#endregion Lifecycle

	#region Control Station Behavior

	/// <summary>
	/// Runs every physics step, so an empty station continuously holds its device at zero input.
	/// </summary>
	void FixedUpdate () {
		if (playerNumber == PlayerNumber.PlayerNone) {
			moduleController.inputFire = false;
            moduleController.inputFireDown = false;
            moduleController.inputMoveDirection = Vector3.zero;
            if (rotatorControls != null) {
                rotatorControls.inputMoveDirection = Vector3.zero;
            }
        } else {
			// If the player is trying to use the device...
			if (inputFire && controlBubble != null) {
				// ... hide the control bubble if the player is trying to use the device (useful for Phytopus)
				controlBubbleController.destroyWhenAnimationFinished = true;
				controlBubbleController.state = ControlBubbleController.State.Hidden;
				controlBubble = null;
				controlBubbleController = null;
				controlBubbleDismissed = true;
			}

			moduleController.inputFire = inputFire;
            moduleController.inputFireDown = inputFireDown;
            moduleController.inputMoveDirection = directionVector;
            if (rotatorControls != null) {
                rotatorControls.inputMoveDirection = directionVector;
            }
        }
	}

    #endregion Control Station Behavior

	#region Trigger Behavior

	/// <summary>
	/// Any player entering is offered this station; only Yamato stations show a bubble here, while
	/// turrets and engines show theirs in SetCrewman.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if (other.gameObject.CompareTag ("Player")) {
			other.gameObject.GetComponent<OperateControls> ().ControlsAvailable (this.gameObject);

			PlayerController player = other.GetComponent<PlayerController>();
			// CPU players never get a bubble.
			if (controlID == ControlID.Yamato && player.Type != PlayerType.CPU && !controlBubbleDismissed) {
				if (controlBubble == null) {
					createControlBubble(player.Number);
				}
				controlBubbleController.UpdatePlayer(player.Number);
				controlBubbleController.state = ControlBubbleController.State.Visible;
			}
		}
	}
	
	/// <summary>
	/// A VisibleBounce bubble from the tutorial methods stays visible when the player leaves.
	/// </summary>
	void OnTriggerExit(Collider other) {
		if (other.gameObject.CompareTag ("Player")) {
			other.gameObject.GetComponent<OperateControls> ().ControlsAvailable (noControls);
			if (controlBubbleController != null && controlBubbleController.state != ControlBubbleController.State.VisibleBounce) {
				controlBubbleController.state = ControlBubbleController.State.Hidden;
			}
		}
	}

	#endregion Trigger Behavior

	#region Authority

	/// <summary>
	/// Pass PlayerNone to vacate. The bubble is hidden only when the station was unmanned before
	/// this call and the bubble is not bouncing.
	/// </summary>
	public void SetCrewman(PlayerNumber newPlayerNumber) {
		if (playerNumber == PlayerNumber.PlayerNone && controlBubbleController != null && controlBubbleController.state != ControlBubbleController.State.VisibleBounce) {
			controlBubbleController.state = ControlBubbleController.State.Hidden;
		}

		playerNumber = newPlayerNumber;

		if (playerNumber != PlayerNumber.PlayerNone) {
			// The player manager must return an object for any non-None number.
			GameObject player = Singleton<PlayerManager>.SharedInstance.GetPlayerByNumber(playerNumber);
			PlayerController playerController = player.GetComponent<PlayerController>();

			// Only turret and engine stations show the bubble on seating, and only for human
			// players who have not dismissed it.
			if (controlID == ControlID.Turret || controlID == ControlID.Engine) {
				if (playerController.Type != PlayerType.CPU && !controlBubbleDismissed) {
					if (controlBubble == null) {
						createControlBubble(playerNumber);
					}
					controlBubbleController.UpdatePlayer(playerNumber);
					controlBubbleController.state = ControlBubbleController.State.Visible;
				}
			}
		}
	}

	/// <summary>
	/// Clears fire and direction, which FixedUpdate forwards on its next step; inputFireDown is
	/// left untouched.
	/// </summary>
	void resetControls() {
		inputFire = false;
		directionVector = Vector3.zero;
	}

	// Tutorial method
	public void ShowPersistentControlBubble() {
		if (controlBubble == null) {
			createControlBubble(PlayerNumber.Player1);
		}
		controlBubbleController.state = ControlBubbleController.State.VisibleBounce;
	}

	// Tutorial method
	public void ShowPersistentControlBubbleDelayed(float delay) {
		// The delay is in seconds; the coroutine stops early if this component's object is
		// deactivated before it fires.
		StartCoroutine(showPersistentControlBubbleDelayed(delay));
	}
	
	/// <summary>
	/// Behaves like ShowPersistentControlBubble once the wait ends, checking for an existing bubble
	/// only at that point.
	/// </summary>
	IEnumerator showPersistentControlBubbleDelayed(float delay) {
		yield return new WaitForSeconds(delay);
		
		if (controlBubble == null) {
			createControlBubble(PlayerNumber.Player1);
		}
		controlBubbleController.state = ControlBubbleController.State.VisibleBounce;
	}

	/// <summary>
	/// Parenting with worldPositionStays false keeps the prefab's local layout under
	/// controlBubbleParentTransform. Map and Engine stations get matching bubble types; all others
	/// get Use.
	/// </summary>
	private void createControlBubble(PlayerNumber playerNumber) {
		controlBubble = (GameObject) Instantiate(controlBubblePrefab);
		controlBubble.GetComponent<Transform>().SetParent(controlBubbleParentTransform, false);
		controlBubbleController = controlBubble.GetComponent<ControlBubbleController>();

		ControlBubbleController.BubbleType bubbleType;
		if (controlID == ControlID.Map) {
			bubbleType = ControlBubbleController.BubbleType.Map;
		} else if (controlID == ControlID.Engine) {
			bubbleType = ControlBubbleController.BubbleType.Engine;
		} else {
			bubbleType = ControlBubbleController.BubbleType.Use;
		}
		controlBubbleController.Setup(bubbleType, playerNumber);
	}

	public void ShowControlSparklesOnPlane(GameObject sparklesPrefab) {
		// Spawns at the plane's world position with no rotation, then follows the ship.
		GameObject sparkles = (GameObject) Instantiate(sparklesPrefab, controlsPlane.GetComponent<Transform>().position, Quaternion.identity);
		sparkles.transform.parent = ship.transform;
	}

	#endregion Authority

	#region Powerups

	/// <summary>
	/// Returns true only when there is a non-override crystal to knock out: either slot on upgraded
	/// stations, the front slot otherwise.
	/// </summary>
	public bool CanSocketCrowbar() {
		CrystalGrouping crystalGrouping = currentCrystalGrouping;
		if (upgraded) {
			return !crystalGrouping.IsOverride() && (crystalGrouping.frontCrystalType != CrystalType.None || crystalGrouping.backCrystalType != CrystalType.None);
        }
        else {
			return !crystalGrouping.IsOverride() && crystalGrouping.frontCrystalType != CrystalType.None;
        }
	}

    // You may provide the local rotation the item should take after being crowbarred off.
    public void SocketCrowbar(Quaternion rotation)
    {
        // Each ejected crystal is replaced by a fresh instance spawned at its port and shifted 1.5
        // along the facing; for example, facing Right with the port at x=10, it spawns at x=8.5.
        // socketCrystal(null) then destroys the socketed originals and rebuilds the module.
        if (upgraded)
        {
            // if it's not the first socket, push it off
            bool crystalsCrowbarred = false;

            CrystalController crystalController;
            if (currentSocketedFrontCrystal != null && currentSocketedFrontCrystal.GetComponent(out crystalController) &&
                crystalController.crystalType != CrystalType.None && crystalController.crystalType != CrystalType.Override)
            {
				createUnsocketedCrystal(crystalController.crystalType, powerupProperties.frontCrystalPort.transform.position + new Vector3((int)stationFacing * CrowbarredCrystalXOffset, 0f, 0f), rotation);
                crystalsCrowbarred = true;
            }

            CrystalController backCrystalController;
            if (currentSocketedBackCrystal != null && currentSocketedBackCrystal.GetComponent(out backCrystalController) &&
                backCrystalController.crystalType != CrystalType.None && backCrystalController.crystalType != CrystalType.None)
            {
				createUnsocketedCrystal(backCrystalController.crystalType, powerupProperties.backCrystalPort.transform.position + new Vector3((int)stationFacing * CrowbarredCrystalXOffset, 0f, 0f), rotation);
                crystalsCrowbarred = true;
            }

            // Sockets are cleared only when at least one crystal was actually ejected.
            if (crystalsCrowbarred)
            {
                // destroy sockets afterwards
                socketCrystal(null, false);
            }
        }
        else
        {
            CrystalController crystalController;
            if (currentSocketedFrontCrystal != null && currentSocketedFrontCrystal.GetComponent(out crystalController) &&
                crystalController.crystalType != CrystalType.None && crystalController.crystalType != CrystalType.Override)
            {
				createUnsocketedCrystal(crystalController.crystalType, powerupProperties.frontCrystalPort.transform.position + new Vector3((int)stationFacing * CrowbarredCrystalXOffset, 0f, 0f), rotation);
                socketCrystal(null, false);
            }
        }
    }

	// helper method to unsocket a crystal. no additinal logic - this just does the work.
	private void createUnsocketedCrystal(CrystalType crystalType, Vector3 spawnPoint, Quaternion rotation)
	{
		// Velocity goes diagonally up and toward the facing side with equal x and y magnitude; the
		// new crystal cannot socket again until held or grounded, and lives under the ship's
		// crystals folder.
		Vector3 rejectionPush = new Vector3((int)stationFacing*CrystalController.RejectionPushPower, CrystalController.RejectionPushPower, 0);
		GameObject crowbarredCrystal = (GameObject)Instantiate(
			Singleton<PowerupPrefabManager>.SharedInstance.GetCrystalPrefab(crystalType), 
			spawnPoint, 
			Quaternion.identity);
		
		CrystalController crowbarredCrystalController = crowbarredCrystal.GetComponent<CrystalController>();
		crowbarredCrystalController.DisableSocketingUntilHeldOrGrounded();
        crowbarredCrystalController.showPopup = false;
        crowbarredCrystalController.visual.transform.rotation = rotation;
		crowbarredCrystalController.Bounce();
		crowbarredCrystal.transform.parent = shipController.crystalsFolderTransform;
		crowbarredCrystal.GetComponent<Rigidbody>().velocity = rejectionPush;
	}

	/// <summary>
	/// On upgraded stations a type is rejected only when both slots already hold it; for example,
	/// with front A and back B, socketing A passes because B differs. Tier 1 rejects only a repeat
	/// of the front type, and both tiers reject any crystal while an override is socketed.
	/// </summary>
	public bool CanSocketCrystal(CrystalType crystalType) {
		CrystalGrouping crystalGrouping = currentCrystalGrouping;
		
		// if this is the first tier or they are combined, just test if there is an overlap
		if (upgraded) {
			return (crystalGrouping.frontCrystalType != crystalType ||
					crystalGrouping.backCrystalType != crystalType) &&
					!crystalGrouping.IsOverride();
		}

		// otherwise test if the socket is different from before
		else {
			return crystalGrouping.frontCrystalType != crystalType &&
					!crystalGrouping.IsOverride();
		}
	}

	// pass null to clear the sockets
	public void SocketCrystal(GameObject crystal)
	{
		// Always runs the full animated path, with sparkles and the 0.3 second wait when a crystal
		// is given.
		socketCrystal(crystal, false);
	}

	/// <summary>
	/// force skips the sparkles and the wait, so the coroutine finishes within StartCoroutine,
	/// before socketCrystal returns.
	/// </summary>
	private void socketCrystal(GameObject crystal, bool force)
	{
		StartCoroutine(socketCrystalCoroutine(crystal, force));
	}

	/// <summary>
	/// Socketing order: announce, notify override handlers, clear sockets when needed, shift or
	/// shatter the old front crystal, place the new one, optionally wait, swap the module, and
	/// announce completion.
	/// </summary>
	private IEnumerator socketCrystalCoroutine(GameObject crystal, bool force) {
		CrystalType crystalType;
		if (crystal == null) {
			crystalType = CrystalType.None;
		} else {
			crystalType = crystal.GetComponent<CrystalController>().crystalType;
		}

		// Raised before any socket changes, with None and a null crystal when clearing.
		EventManager.SharedInstance.Raise(new CrystalWillSocketEvent(this, crystalType, crystal));

		if (crystalType == CrystalType.Override) {
			crystal.GetInterface<IOverrideCrystalSocketHandler>().CrystalWillSocket(this);
        }

        // An outgoing override crystal is told it is leaving before it is destroyed below.
        if (currentCrystalGrouping.IsOverride()) {
			currentSocketedFrontCrystal.GetInterface<IOverrideCrystalSocketHandler>().CrystalWillUnsocket(this);
		}

		// Clearing, adding an override, or replacing an override destroys both sockets, so an
		// override never shares the station and null leaves it empty.
		if (crystal == null || crystalType == CrystalType.Override || currentCrystalGrouping.IsOverride()) {
			// destroy sockets
			if (currentSocketedFrontCrystal != null) {
				currentSocketedFrontCrystal.GetComponent<CrystalController>().Destroy();
				currentSocketedFrontCrystal = null;
			}

			if (currentSocketedBackCrystal != null) {
				currentSocketedBackCrystal.GetComponent<CrystalController>().Destroy();
				currentSocketedBackCrystal = null;
			}
		}

		// shift crystals
		if (upgraded) {
			// if the back crystal is an overlap, it should shatter
			if (currentSocketedBackCrystal != null) {
				currentSocketedBackCrystal.GetComponent<CrystalController>().Shatter();
			}

			currentSocketedBackCrystal = currentSocketedFrontCrystal;
			if (currentSocketedBackCrystal != null) {
				currentSocketedBackCrystal.GetComponent<Transform>().position = powerupProperties.backCrystalPort.GetComponent<Transform>().position.XY();
				Vector3 backLocalPosition = currentSocketedBackCrystal.GetComponent<CrystalController>().visual.GetComponent<Transform>().localPosition;
				backLocalPosition.z = BackCrystalVisualLocalPositionZ;
				currentSocketedBackCrystal.GetComponent<CrystalController>().visual.GetComponent<Transform>().localPosition = backLocalPosition;
				currentSocketedBackCrystal.GetComponent<CrystalController>().PlaySecondarySocketAnimation(stationFacing);
			}
		} else {
			// Tier 1 keeps only one crystal, so the previous front crystal shatters.
			if (currentSocketedFrontCrystal != null) {
				currentSocketedFrontCrystal.GetComponent<CrystalController>().Shatter();
			}
		}

		currentSocketedFrontCrystal = crystal;
		if (currentSocketedFrontCrystal != null) {
			currentSocketedFrontCrystal.GetComponent<Transform>().position = powerupProperties.frontCrystalPort.GetComponent<Transform>().position.XY();
			Vector3 frontLocalPosition = currentSocketedFrontCrystal.GetComponent<CrystalController>().visual.GetComponent<Transform>().localPosition;
			frontLocalPosition.z = FrontCrystalVisualLocalPositionZ;
			currentSocketedFrontCrystal.GetComponent<CrystalController>().visual.GetComponent<Transform>().localPosition = frontLocalPosition;
		}
		
		// get sockets from the switchboard
		GameObject deviceTransitionSparkles = null;

		if (!force) {
			if (crystal != null) {
				CrystalController crystalController = crystal.GetComponent<CrystalController>();
				
				if (crystalController.socketSparklesPrefab != null) {
                    GameObject socketSparkles = (GameObject)Instantiate(crystalController.socketSparklesPrefab, crystalController.visual.GetComponent<Transform>().position, Quaternion.identity);
					socketSparkles.GetComponent<Transform>().parent = crystalController.visual.GetComponent<Transform>();
				}

				GameObject sparklePrefab = null;
				if (controlID != ControlID.Shield) {
					sparklePrefab = crystalController.deviceSparklesPrefab;
				} else {
					sparklePrefab = crystalController.shieldSparklesPrefab;
				}

				if (sparklePrefab != null) {
					GameObject oldModule = currentModule;
					deviceTransitionSparkles = (GameObject)Instantiate(sparklePrefab, oldModule.transform.position + oldModule.transform.up * DeviceDistanceFromShipCentre, oldModule.transform.rotation);
					deviceTransitionSparkles.transform.parent = oldModule.transform;
				}

				// Waits only for a non-null, unforced crystal, giving the sparkles time to play
				// before the module changes.
				yield return new WaitForSeconds(0.3f);
			}
		}

		// Detached before SetModule so the sparkles are not tied to the outgoing module, then
		// attached to the new module below.
		if (deviceTransitionSparkles != null) {
			deviceTransitionSparkles.transform.parent = null;
		}

		// set the station module to reflect the new powerup grouping
		StationModuleHandler handler = controlsFor.GetComponent<StationModuleHandler>();

		GameObject modulePrefab;
		// An override crystal supplies its own module; otherwise the prefab is looked up from the
		// new grouping and this station's controlID.
		if (crystalType == CrystalType.Override) {
			modulePrefab = crystal.GetInterface<IOverrideCrystalSocketHandler>().modulePrefab;
		} else {
			modulePrefab = Singleton<PowerupPrefabManager>.SharedInstance.GetStationModulePrefab(currentCrystalGrouping, controlID);
		}

		handler.SetModule(modulePrefab);
		// Both caches are refreshed because the module and Rotater may have changed with the new
		// prefab.
		moduleController = handler.currentModuleController;
        rotatorControls = controlsFor.GetComponent<Rotater>();
        
        // send sockets to the new switchboard
        if (deviceTransitionSparkles != null) {
            deviceTransitionSparkles.transform.parent = handler.currentModule.transform;
        }

		EventManager.SharedInstance.Raise(new CrystalDidSocketEvent());
	}

	// ForceApplyPowerup and ForceApplyGrouping have no WillSocket or DidSocket events!

	public void ForceApplyPowerup(CrystalType crystalType) {
		// Builds a crystal already in the socketed state with colliders and updating off at the
		// front port, then sockets it without animation; None clears the station.
		GameObject crystalSocket = null;
		if (crystalType != CrystalType.None) {
			crystalSocket = (GameObject)Instantiate(Singleton<PowerupPrefabManager>.SharedInstance.GetCrystalPrefab(crystalType));
			crystalSocket.transform.parent = shipInterior.transform;
			crystalSocket.transform.position = powerupProperties.frontCrystalPort.GetComponent<Transform>().position;

			CrystalController crystalController = crystalSocket.GetComponent<CrystalController>();
			crystalController.showPopup = false;
			crystalController.itemState = ItemState.Socketed;
			crystalController.SetCollidersEnabled(false);
			crystalController.SetUpdating(false);
		}

		socketCrystal(crystalSocket, true);
	}

	/// <summary>
	/// Sockets back then front so the upgraded shift moves the first crystal into the back slot;
	/// forced calls finish immediately, so the order holds. On tier 1 or with no back type, the
	/// first call passes null and clears the station.
	/// </summary>
	public void ForceApplyGrouping(CrystalGrouping grouping) {
		GameObject backCrystalSocket = null;
		if (upgraded && grouping.backCrystalType != CrystalType.None) {
			backCrystalSocket = (GameObject)Instantiate(Singleton<PowerupPrefabManager>.SharedInstance.GetCrystalPrefab(grouping.backCrystalType));
			backCrystalSocket.transform.parent = shipInterior.GetComponent<Transform>();

			CrystalController backCrystalController = backCrystalSocket.GetComponent<CrystalController>();
			backCrystalController.animationObject.transform.rotation = shipController.shipContents.transform.rotation;
            backCrystalController.showPopup = false;
			backCrystalController.itemState = ItemState.Socketed;
			backCrystalController.SetCollidersEnabled(false);
			backCrystalController.SetUpdating(false);
		}

		socketCrystal(backCrystalSocket, true);

		GameObject frontCrystalSocket = null;
		if (grouping.frontCrystalType != CrystalType.None) {
			frontCrystalSocket = (GameObject)Instantiate(Singleton<PowerupPrefabManager>.SharedInstance.GetCrystalPrefab(grouping.frontCrystalType));
			frontCrystalSocket.transform.parent = shipInterior.GetComponent<Transform>();

			CrystalController frontCrystalController = frontCrystalSocket.GetComponent<CrystalController>();
			frontCrystalController.animationObject.transform.rotation = shipController.shipContents.transform.rotation;
			frontCrystalController.showPopup = false;
			frontCrystalController.itemState = ItemState.Socketed;
			frontCrystalController.SetCollidersEnabled(false);
			frontCrystalController.SetUpdating(false);
		}

		socketCrystal (frontCrystalSocket, true);
	}

	/// <summary>
	/// Rebuilt from the socketed objects on every read, with None for an empty slot.
	/// </summary>
	public CrystalGrouping currentCrystalGrouping {
		get {
			CrystalType frontCrystal = CrystalType.None;
			if (currentSocketedFrontCrystal != null) {
				frontCrystal = currentSocketedFrontCrystal.GetComponent<CrystalController>().crystalType;
			}
			
			CrystalType backCrystal = CrystalType.None;
			if (currentSocketedBackCrystal != null) {
				backCrystal = currentSocketedBackCrystal.GetComponent<CrystalController>().crystalType;
			}
			
			return new CrystalGrouping(frontCrystal, backCrystal);
		}
	}

	#endregion Powerups

	#region Behavior

	/// <summary>
	/// Pickups while an override is socketed neither count nor show the outline.
	/// </summary>
	private void playerPickedUpPowerupEventHandler(PlayerPickedUpPowerupEvent e) {
		// We only want to outline fuel sockets if the override crystal is not present
		if (!currentCrystalGrouping.IsOverride()) {
			powerupProperties.playerHoldingPowerup++;
			powerupProperties.powerupOutline.SetActive(true);
		}
	}

	/// <summary>
	/// Every drop lowers the counter, whether or not the matching pickup was counted.
	/// </summary>
	private void playerDroppedPowerupEventHandler(PlayerDroppedPowerupEvent e) {
		powerupProperties.playerHoldingPowerup--;
		if (!powerupProperties.playerHoldingPowerup) {
			powerupProperties.powerupOutline.SetActive(false);
		}
	}

	/// <summary>
	/// Showing the world map dismisses the bubble permanently, like firing does.
	/// </summary>
	private void worldMapDidShowEvent(WorldMapDidShowEvent e) {
		if (controlBubble != null) {
			controlBubbleController.destroyWhenAnimationFinished = true;
			controlBubbleController.state = ControlBubbleController.State.Hidden;
			controlBubble = null;
			controlBubbleController = null;
			controlBubbleDismissed = true;
		}
	}

	#endregion

	// ux events
	public class CrystalWillSocketEvent : GameEvent {
		/// <summary>
		/// Carries the station, the incoming type and the crystal, which are None and null when
		/// sockets are being cleared.
		/// </summary>
		public ControlStation controlStation;
		public CrystalType crystalType;
		public GameObject crystal;

		public CrystalWillSocketEvent(ControlStation controlStation, CrystalType crystalType, GameObject crystal) {
			this.controlStation = controlStation;
			this.crystalType = crystalType;
			this.crystal = crystal;
		}
	}

	/// <summary>
	/// Raised after the module swap, with no data.
	/// </summary>
	public class CrystalDidSocketEvent : GameEvent {
		public CrystalDidSocketEvent() {

		}
	}
}
