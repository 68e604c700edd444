/*
 * Shows the world map while a player operates the station holding this module, and hides it again.
 * Station entered and exited events are filtered by whether the station's current module is this
 * object. Entering records the player and shows the map; exiting clears the player and hides the
 * map. Both directions grow or shrink the map at MapGrowthPoint, a sibling under the parent,
 * mapped from the main camera's view into HUD camera space. Update lets a human leave with fire,
 * and in one-player mode lets the human dismiss a map opened by the CPU partner.
 */
using UnityEngine;

public class MapModuleController : ModuleController
{
    private PlayerController currentPlayerController = null;

    private GameObject mapGrowthPoint = null;
    private Transform worldMapTransform = null;
    private Camera mainCamera = null;
    private Camera hudCamera = null;
    
    void Start()
    {
        mapGrowthPoint = transform.parent.FindChild("MapGrowthPoint").gameObject;
        worldMapTransform = WorldMapController.SharedSceneInstance.transform;
        mainCamera = Camera.main;
        hudCamera = GameObject.FindWithTag("HudCamera").GetComponent<Camera>();
    }
    
    void OnEnable()
    {
        EventManager.SharedInstance.AddListener<PlayerEnteredStationEvent>(playerEnteredStationEventHandler);
        EventManager.SharedInstance.AddListener<PlayerExitedStationEvent>(playerExitedStationEventHandler);
    }

    void OnDisable()
    {
        EventManager.SharedInstance.RemoveListener<PlayerEnteredStationEvent>(playerEnteredStationEventHandler);
        EventManager.SharedInstance.RemoveListener<PlayerExitedStationEvent>(playerExitedStationEventHandler);
    }

    void Update()
    {
        // Dismiss the world map if the player presses fire on the controller.
        if (currentPlayerController != null && currentPlayerController.Type == PlayerType.User && currentPlayerController.GetComponent<PlayerInputController>().inputFireDown)
        {
            // For a human operator, fire leaves the station rather than hiding the map directly.
            currentPlayerController.GetComponent<OperateControls>().LeaveStation();
        }
        
        // Mimic human behavior and dismiss the map upon pressing a button.
        if (GameStateManager.SharedInstance.currentGameMode == GameMode.Mode1P && currentPlayerController != null && currentPlayerController.Type == PlayerType.CPU)
        {
            PlayerInputController humanInputController;
            // The human is whichever of Player1 and Player2 the CPU operator is not.
            if (currentPlayerController.Number == PlayerNumber.Player1)
            {
                humanInputController = PlayerManager.SharedInstance.GetPlayerInputController(PlayerNumber.Player2);
            }
            else
            {
                humanInputController = PlayerManager.SharedInstance.GetPlayerInputController(PlayerNumber.Player1);
            }

            if (humanInputController.inputBack || humanInputController.inputFireDown || humanInputController.inputJump || humanInputController.inputSwitch)
            {
                // Hides the map but leaves currentPlayerController set, so the CPU stays recorded
                // as the operator until its exit event.
                dismissMap();
            }
        }
    }

    private void showMap()
    {
        // Returns early when the map is already shown, so a repeated enter does not call ShowMap
        // again.
        if (WorldMapController.SharedSceneInstance.visible)
        {
            return;
        }
        
        // The screen point's z is its depth from the main camera and is reused as depth from the
        // HUD camera. Z is then replaced by the map's own z, so the point sits on the map's plane.
        Vector3 growthPos = hudCamera.ScreenToWorldPoint(mainCamera.WorldToScreenPoint(mapGrowthPoint.transform.position));
		growthPos.z = worldMapTransform.position.z;
		WorldMapController.SharedSceneInstance.ShowMap(growthPos);
    }
    
    private void dismissMap()
    {
        if (!WorldMapController.SharedSceneInstance.visible)
        {
            return;
        }
        
        Vector3 growthPos = hudCamera.ScreenToWorldPoint(mainCamera.WorldToScreenPoint(mapGrowthPoint.transform.position));
		growthPos.z = worldMapTransform.position.z;
		WorldMapController.SharedSceneInstance.HideMap(growthPos);
    }

    private void playerEnteredStationEventHandler(PlayerEnteredStationEvent e)
    {
        // Events from every station reach here; only the station whose current module is this
        // object counts.
        if (e.controlStation.GetComponent<ControlStation>().currentModule == gameObject)
        {
            currentPlayerController = e.player.GetComponent<PlayerController>();
            showMap();
        }
    }
    
    private void playerExitedStationEventHandler(PlayerExitedStationEvent e)
    {
        if (e.controlStation.GetComponent<ControlStation>().currentModule == gameObject)
        {
            currentPlayerController = null;
            dismissMap();
        }
    }
}
