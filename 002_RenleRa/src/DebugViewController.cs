/*
 * In-game debug menu built on ButtonLayoutViewController. GenerateButtonLayout lays out rows of
 * labelled buttons wired to handlers that spawn pickups near the ship, end the level, change ship
 * health, toggle systems and rewrite save slots. Most targets are found by tag at the moment the
 * button is used. Labels embed current values, so toggles whose label shows state call
 * ResetButtonLayout to regenerate it. Cancel and Close both hand off to the DebugController on the
 * same object.
 */
using UnityEngine;

public class DebugViewController : ButtonLayoutViewController
{
	/// <summary>
	/// Because these fields are NonSerialized, Unity keeps no inspector value for them, and the
	/// spawn buttons need them assigned in code.
	/// </summary>
	[System.NonSerialized]
	public GameObject fpsCounterPrefab;
	[System.NonSerialized]
	public GameObject presentPrefab;
	[System.NonSerialized]
	public GameObject crowbarPrefab;
	[System.NonSerialized]
	public GameObject mapBottlePrefab;
	[System.NonSerialized]
	public GameObject macGuffinPrefab;

	/// <summary>
	/// Set only after a successful trigger, so the exit fires at most once for this controller.
	/// </summary>
	private bool finishLevelTriggered;
	private CameraTarget cameraTarget;
	private static readonly Vector2 ButtonViewSize = new Vector2(850,750);
	private static readonly Vector2 ButtonMargin = new Vector2(10, 10);

	protected override void Start()
	{
		// Cached here because GenerateButtonLayout reads it for the camera override label.
		cameraTarget = GameObject.FindWithTag("CameraTarget").GetComponent<CameraTarget>();
		base.Start();		
	}
	
	protected override void OnViewControllerGUI()
	{
		// A lower GUI.depth draws on top, so the menu covers other OnGUI output.
		GUI.depth = -1000;
		base.OnViewControllerGUI();
	}

	protected override ButtonLayout GenerateButtonLayout()
	{
		// Every label is built from values at this moment and only updates when the layout is
		// regenerated.
		ButtonLayout buttonLayout = new ButtonLayout(ViewSize(), ButtonMargin);
		
		buttonLayout.AddRow();
		buttonLayout.AddButton("Toggle FPS", delegate{fpsCounterEnabled = !fpsCounterEnabled;});

		buttonLayout.AddRow();
		buttonLayout.AddButton("Present", spawnPresent);
		buttonLayout.AddButton("Crowbar", spawnCrowbar);
		buttonLayout.AddButton("Map Bottle", spawnMapBottle);
		buttonLayout.AddButton("MacGuffin", spawnMacGuffin);
		
		buttonLayout.AddRow();
		buttonLayout.AddButton("Finish Level", finishLevel);
		
		buttonLayout.AddRow();
		buttonLayout.AddButton("Ship Invincible: " + shipInvincible, delegate{shipInvincible = !shipInvincible;});
	
		buttonLayout.AddRow();
		buttonLayout.AddButton("Reset Ship Health", resetShipHealth);
		buttonLayout.AddButton("Destroy Ship", destroyShip);

		buttonLayout.AddRow();
		buttonLayout.AddButton("Toggle Spawn Lord Debug", toggleSpawnLordDebug);

		buttonLayout.AddRow();
		buttonLayout.AddButton("Discover All MacGuffins", discoverAllMacGuffins);

		buttonLayout.AddRow();
		buttonLayout.AddButton("Toggle HUD", delegate{hudEnabled = !hudEnabled;});

		buttonLayout.AddRow();
		buttonLayout.AddButton("Target Frame Rate: " + Application.targetFrameRate, toggleTargetFrameRate);
		buttonLayout.AddButton("VSync Count: " + QualitySettings.vSyncCount, toggleVSyncCount);

		buttonLayout.AddRow();
		buttonLayout.AddButton("Camera Override: " + (cameraTarget.debugEnabled ? "Enabled" : "Disabled"), toggleCameraOverride);

		buttonLayout.AddRow();

		// Slot indexes 0 to 2 map to save slots 1 to 3.
		buttonLayout.AddButton("Unlock Slot 1", delegate{unlockAll(0);});
		buttonLayout.AddButton("Unlock Slot 2", delegate{unlockAll(1);});
		buttonLayout.AddButton("Unlock Slot 3", delegate{unlockAll(2);});

		buttonLayout.AddRow();
		buttonLayout.AddButton("Close", closeDebug);
		
		return buttonLayout;
	}
	
	protected override Vector2 ViewSize()
	{
		return ButtonViewSize;
	}

	protected override void CancelButtonPressed(PlayerNumber player)
	{
		closeDebug();
	}
	
	private void spawnPresent()
	{
		GameObject ship = GameObject.FindWithTag("Ship");
		// The spawn point is a random point 25 units from the ship. The Vector2 cast gives z = 0.
		Instantiate(presentPrefab, ship.transform.position + (Vector3)MathUtilities.RandomOnUnitCircle() * 25f, Quaternion.identity);
	}

	private void spawnCrowbar()
	{
		GameObject ship = GameObject.FindWithTag("Ship");
		Instantiate(crowbarPrefab, ship.transform.position + (Vector3)MathUtilities.RandomOnUnitCircle() * 25f, Quaternion.identity);
	}
	
	private void spawnMapBottle()
	{
		GameObject ship = GameObject.FindWithTag("Ship");
		Instantiate(mapBottlePrefab, ship.transform.position + (Vector3)MathUtilities.RandomOnUnitCircle() * 25f, Quaternion.identity);
	}

	private void spawnMacGuffin()
	{
		GameObject ship = GameObject.FindWithTag("Ship");
		Instantiate(macGuffinPrefab, ship.transform.position + (Vector3)MathUtilities.RandomOnUnitCircle() * 25f, Quaternion.identity);
	}

	private void finishLevel()
	{
		if (finishLevelTriggered)
		{
			return;
		}
		
		CampaignLevelController level;
		GameObject levelGameObject =  GameObject.FindWithTag("CampaignLevel");
		// The event is raised before the level's exit is triggered. When there is no level object
		// or component, nothing happens and the button can be pressed again.
		if (levelGameObject != null && levelGameObject.GetComponent<CampaignLevelController>(out level))
		{
			EventManager.SharedInstance.Raise(new ShipEnteredWarpExitEvent(gameObject));
			level.DEBUG_ManuallyTriggerWarpExit();
			
			finishLevelTriggered = true;
		}
	}
	
	private void resetShipHealth()
	{
		HealthAndDamageNew shipHealth = GameObject.FindWithTag("Ship").GetComponent<HealthAndDamageNew>();
		shipHealth.health = shipHealth.initialHealth;
	}
	
	private void destroyShip()
	{
		HealthAndDamageNew shipHealth = GameObject.FindWithTag("Ship").GetComponent<HealthAndDamageNew>();
		// Damage equal to the current health drains it to zero. A freshly created empty GameObject
		// is passed as the damage source.
		shipHealth.Damage(shipHealth.health, new GameObject());
	}


	private void toggleSpawnLordDebug()
	{
		// When the tagged object or its LevelSpawnLord is missing, the toggle does nothing.
		GameObject spawnLordObject = GameObject.FindWithTag("SpawnLord");
		if (spawnLordObject != null)
		{
			LevelSpawnLord spawnLord = spawnLordObject.GetComponent<LevelSpawnLord>();
			if (spawnLord != null)
			{
				spawnLord.debug = !spawnLord.debug;
			}
		}
	}

	private void discoverAllMacGuffins()
	{
		// FindObjectsOfType returns only active objects. Of those, only controllers that carry a
		// MapDiscovery are discovered.
		MapIconMacGuffinController[] macGuffins = (MapIconMacGuffinController[])FindObjectsOfType(typeof(MapIconMacGuffinController));
		foreach (MapIconMacGuffinController controller in macGuffins)
		{
			if (controller.GetComponent<MapDiscovery>() != null)
			{
				controller.GetComponent<MapDiscovery>().Discover();
			}
		}
	}

	/// <summary>
	/// The counter's state is whether a tagged counter object exists, so no field has to be kept in
	/// sync.
	/// </summary>
	private bool fpsCounterEnabled
	{
		get
		{
			GameObject counter = GameObject.FindWithTag("FPSCounter");
			return counter != null;
		}

		set
		{
			if (value)
			{
				GameObject counter = GameObject.FindWithTag("FPSCounter");
				if (counter == null)
				{
					Instantiate(fpsCounterPrefab);
				}
			}
			else
			{
				GameObject counter = GameObject.FindWithTag("FPSCounter");
				if (counter != null)
				{
					Destroy(counter);
				}
			}
		}
	}

	private bool hudEnabled
	{
		get
		{
			// Both accessors assume a HudCamera-tagged object with a Camera exists.
			return GameObject.FindWithTag("HudCamera").GetComponent<Camera>().enabled;
		}

		set
		{
			Camera hudCamera = GameObject.FindWithTag("HudCamera").GetComponent<Camera>();
			hudCamera.enabled = value;
		}
	}
	
	private bool shipInvincible
	{
		get
		{
			// Without a ship this reads false. The setter then changes nothing but still rebuilds
			// the layout.
			GameObject ship = GameObject.FindWithTag("Ship");
			if (ship != null)
			{
				return ship.GetComponent<HealthAndDamageNew>().invincible;
			}
			
			return false;
		}

		set
		{
			GameObject ship = GameObject.FindWithTag("Ship");
			if (ship != null)
			{
				ship.GetComponent<HealthAndDamageNew>().invincible = value;
			}			
			ResetButtonLayout();
		}
	}

	private void toggleTargetFrameRate()
	{
		// Cycles -1, 15, 30, 60, 120 and back to -1. Any other value also resets to -1.
		if (Application.targetFrameRate == -1)
		{
			Application.targetFrameRate = 15;
		}
		else if (Application.targetFrameRate == 15)
		{
			Application.targetFrameRate = 30;
		}
		else if (Application.targetFrameRate == 30)
		{
			Application.targetFrameRate = 60;
		}
		else if (Application.targetFrameRate == 60)
		{
			Application.targetFrameRate = 120;
		}
		else
		{
			Application.targetFrameRate = -1;
		}
		
		ResetButtonLayout();
	}
	
	private void toggleVSyncCount()
	{
		int vSyncCount = QualitySettings.vSyncCount;
		// Cycles 0, 1, 2 and back to 0.
		vSyncCount++;
		
		if (vSyncCount > 2)
		{
			vSyncCount = 0;
		}
		
		QualitySettings.vSyncCount = vSyncCount;
		
		ResetButtonLayout();
	}

	private void toggleCameraOverride()
	{
		bool enableCameraOverride = !cameraTarget.debugEnabled;
		cameraTarget.debugEnabled = enableCameraOverride;
		
		// The override is switched on both the camera target and the CameraOverride on the
		// navigation controller, so the two stay in step.
		CameraOverride cameraOverride = navigationController.GetComponent<CameraOverride>();
		cameraOverride.enabled = enableCameraOverride;
	}

	private void unlockAll(int slotIndex)
	{
		// Replaces the whole chosen slot. Any other index leaves the slots alone but still writes
		// the save data.
		SaveSlot unlockedSaveSlot = GameManager.DEBUG_GenerateUnlockedSaveSlot();
		
		if (slotIndex == 0)
		{
			SaveDataManager.SharedInstance.currentLoadedUserSaveData.saveSlot1 = unlockedSaveSlot;
		}
		else if (slotIndex == 1)
		{
			SaveDataManager.SharedInstance.currentLoadedUserSaveData.saveSlot2 = unlockedSaveSlot;
		}
		else if (slotIndex == 2)
		{
			SaveDataManager.SharedInstance.currentLoadedUserSaveData.saveSlot3 = unlockedSaveSlot;
		}
		
		// A write failure is rethrown from the callback.
		SaveDataManager.SharedInstance.WriteUserSaveData(delegate(System.Exception exception) {if (exception != null) {throw exception;}});
	}

	private void closeDebug()
	{
		// The same close path runs for the Close button and the cancel input.
		GetComponent<DebugController>().CloseDebug();
	}
}
