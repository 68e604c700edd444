using UnityEngine;

/// <summary>
/// While a player holds the AI overlay, the stick picks the station lying that way from the ship's
/// centre, and the CPU partner is sent there.
/// </summary>
public class AINavigationChooser : PlayerScript
{
	public Vector3 inputMoveDirection { get; set; }

	private static readonly float Deadzone = 0.4f;

	/// <summary>
	/// Cleared here after use, so a direction counts only in the frame it was given.
	/// </summary>
	void LateUpdate()
	{
		// The raw stick reads right and down as positive while the screen shows world +x on the
		// left, so the world direction it points is its negative.
		if (inputMoveDirection.magnitude > Deadzone)
		{
			chooseStation(-inputMoveDirection.normalized);
		}
		inputMoveDirection = Vector3.zero;
	}

	private void chooseStation(Vector3 direction)
	{
		GameObject cpuPlayer = PlayerManager.SharedInstance.GetCPUPlayer();
		if (cpuPlayer == null)
		{
			return;
		}
		PlayerAIMovement movement = cpuPlayer.GetComponent<PlayerAIMovement>();

		GameObject ship = GameObject.FindWithTag("Ship");
		ShipController shipController = ship.GetComponent<ShipController>();
		Vector3 interiorCentre = shipController.shipInterior.transform.position;

		// Stations are compared by their on-screen direction from the centre, the interior offset
		// turned with the ship.
		ControlStation bestStation = null;
		float bestDot = 0f;
		foreach (GameObject station in shipController.controlStations)
		{
			ControlStation controlStation = station.GetComponent<ControlStation>();
			Vector3 stationDirection = (ship.transform.rotation * (station.transform.position - interiorCentre)).normalized;
			float dot = Vector3.Dot(stationDirection, direction);
			if (movement.MayUse(controlStation) && dot > bestDot)
			{
				bestStation = controlStation;
				bestDot = dot;
			}
		}

		if (bestStation != null)
		{
			movement.GoToStation(bestStation);
		}
	}
}
