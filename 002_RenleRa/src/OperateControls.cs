using UnityEngine;

/// <summary>
/// Takes and leaves control stations: the use button takes the free station the player stands at,
/// jump or back leaves it. One player a station; the CPU partner's AI is told where it sits.
/// </summary>
public class OperateControls : PlayerScript
{
	public bool inputJump { get; set; }
	public bool inputBack { get; set; }
	public bool inputFire { get; set; }
	public bool inputFireDown { get; set; }

	public GameObject stationUsing { get; private set; }

	public bool usingStation
	{
		get { return stationUsing != null; }
	}

	private ControlStation availableStation;

	void Update()
	{
		if (usingStation)
		{
			if (inputJump || inputBack)
			{
				LeaveStation();
			}
		}
		else if (inputFireDown && availableStation != null && playerInputController.isPlayerState(PlayerState.Move)
			&& carryItems.currentCarryState == CarryItems.CarryState.Empty && carryItems.availableItem == null
			&& carryItems.lastUseFrame != Time.frameCount)
		{
			EnterStation(availableStation);
		}
	}

	/// <summary>
	/// The station the player stands at; an object without a ControlStation means none.
	/// </summary>
	public void ControlsAvailable(GameObject controls)
	{
		availableStation = controls.GetComponent<ControlStation>();
	}

	/// <summary>
	/// Does nothing when another player already has the station.
	/// </summary>
	public void EnterStation(ControlStation station)
	{
		if (station.playerNumber != PlayerNumber.PlayerNone)
		{
			return;
		}

		stationUsing = station.gameObject;
		inputJump = false;
		inputBack = false;
		characterMotor.SetVelocity(Vector3.zero);
		playerInputController.setPlayerState(PlayerState.Controls);
		station.SetCrewman(playerController.Number);

		if (playerController.Type == PlayerType.CPU)
		{
			playerAI.currentControlStation = station;
			playerAI.currentStationModuleHandler = station.controlsFor.GetComponent<StationModuleHandler>();
			if (station.controlID == ControlID.Turret || station.controlID == ControlID.Shield || station.controlID == ControlID.Yamato)
			{
				playerAI.currentState = AIState.Search;
			}
		}

		EventManager.SharedInstance.Raise(new PlayerEnteredStationEvent(gameObject, stationUsing));
	}

	/// <summary>
	/// Frees the station with its inputs cleared; does nothing when no station is in use.
	/// </summary>
	public void LeaveStation()
	{
		if (!usingStation)
		{
			return;
		}

		GameObject stationObject = stationUsing;
		ControlStation station = stationObject.GetComponent<ControlStation>();
		stationUsing = null;
		// The press that left the station does not take it again.
		inputFireDown = false;
		station.inputFire = false;
		station.inputFireDown = false;
		station.directionVector = Vector3.zero;
		station.SetCrewman(PlayerNumber.PlayerNone);
		playerInputController.setPlayerState(PlayerState.Move);

		if (playerController.Type == PlayerType.CPU)
		{
			playerAI.currentControlStation = null;
			playerAI.currentStationModuleHandler = null;
			playerAI.ResetTargetCollider();
			playerAI.currentState = AIState.Move;
		}

		EventManager.SharedInstance.Raise(new PlayerExitedStationEvent(gameObject, stationObject));
	}
}
