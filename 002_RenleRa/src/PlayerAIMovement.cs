using UnityEngine;

/// <summary>
/// Walks the CPU partner to its target station, along the floor or up and down a ladder whose exit
/// points reach the station's floor, and sits it down on arrival. The target starts as the station
/// reserved for this player and changes when the other player points the partner elsewhere.
/// </summary>
public class PlayerAIMovement : PlayerScript
{
	public Vector3 movementDirection { get; private set; }
	public ControlStation targetStation { get; private set; }

	private static readonly float FloorTolerance = 1.5f;
	private static readonly float ArrivalDistance = 0.5f;

	private LadderExitPoint[] ladderExitPoints;

	/// <summary>
	/// While set, the partner and the other players pass through each other instead of bumping.
	/// </summary>
	public bool ignoreCollisions
	{
		set
		{
			foreach (GameObject player in PlayerManager.SharedInstance.AllPlayers)
			{
				if (player != gameObject)
				{
					Physics.IgnoreCollision(characterController, player.GetComponent<CharacterController>(), value);
				}
			}
		}
	}

	void Update()
	{
		movementDirection = Vector3.zero;
		if (playerController.Type != PlayerType.CPU)
		{
			return;
		}

		// Chosen on the first frame, once every station has started and set its AI access.
		if (ladderExitPoints == null)
		{
			ladderExitPoints = FindObjectsOfType<LadderExitPoint>();
			targetStation = reservedStation();
		}

		if (operateControls.usingStation)
		{
			if (targetStation == null || operateControls.stationUsing == targetStation.gameObject)
			{
				return;
			}
			operateControls.LeaveStation();
		}

		if (targetStation == null || !MayUse(targetStation))
		{
			return;
		}

		Vector3 position = selfTransform.position;
		Vector3 target = targetStation.transform.position;
		bool sameFloor = Mathf.Abs(target.y - position.y) <= FloorTolerance;
		movementDirection = directionTo(position, target, sameFloor);

		if (movementDirection == Vector3.zero && sameFloor && playerInputController.isPlayerState(PlayerState.Move)
			&& targetStation.allowAutoSit && targetStation.playerNumber == PlayerNumber.PlayerNone)
		{
			operateControls.EnterStation(targetStation);
		}
	}

	/// <summary>
	/// Sends the partner to this station; it leaves the one it sits at.
	/// </summary>
	public void GoToStation(ControlStation station)
	{
		targetStation = station;
	}

	/// <summary>
	/// Hidden stations and stations reserved for someone else are out of bounds.
	/// </summary>
	public bool MayUse(ControlStation station)
	{
		return station.aiAccess == playerController.Number || station.aiAccess == PlayerNumber.PlayerAll;
	}

	private ControlStation reservedStation()
	{
		foreach (GameObject station in GameObject.FindWithTag("Ship").GetComponent<ShipController>().controlStations)
		{
			ControlStation controlStation = station.GetComponent<ControlStation>();
			if (controlStation.aiAccess == playerController.Number)
			{
				return controlStation;
			}
		}
		return null;
	}

	private Vector3 directionTo(Vector3 position, Vector3 target, bool sameFloor)
	{
		// Up is negative, as on the controls' vertical axis that LadderClimb reads.
		float verticalDirection = -Mathf.Sign(target.y - position.y);

		if (playerInputController.isPlayerState(PlayerState.Ladder))
		{
			// Climb to an exit point on the station's floor, then step off towards it.
			GameObject exitPoint = ladderClimb.currentExitPoint;
			if (exitPoint != null && Mathf.Abs(exitPoint.transform.position.y - target.y) <= FloorTolerance)
			{
				return new Vector3(Mathf.Sign(target.x - position.x), 0f, 0f);
			}
			return new Vector3(0f, verticalDirection, 0f);
		}

		float goalX = target.x;
		if (!sameFloor)
		{
			LadderExitPoint ladder = ladderTowards(position, target.y);
			if (ladder == null)
			{
				return Vector3.zero;
			}
			goalX = ladder.transform.position.x;
			if (Mathf.Abs(goalX - position.x) <= ArrivalDistance)
			{
				return new Vector3(0f, verticalDirection, 0f);
			}
		}

		if (Mathf.Abs(goalX - position.x) <= ArrivalDistance)
		{
			return Vector3.zero;
		}
		return new Vector3(Mathf.Sign(goalX - position.x), 0f, 0f);
	}

	/// <summary>
	/// The nearest exit point on this floor of a ladder that also has an exit point on the target
	/// floor; exit points of one ladder share its x.
	/// </summary>
	private LadderExitPoint ladderTowards(Vector3 position, float targetY)
	{
		LadderExitPoint nearest = null;
		float nearestDistance = float.PositiveInfinity;
		foreach (LadderExitPoint start in ladderExitPoints)
		{
			Vector3 startPosition = start.transform.position;
			float distance = Mathf.Abs(startPosition.x - position.x);
			if (Mathf.Abs(startPosition.y - position.y) > FloorTolerance || distance >= nearestDistance)
			{
				continue;
			}
			foreach (LadderExitPoint end in ladderExitPoints)
			{
				Vector3 endPosition = end.transform.position;
				if (Mathf.Abs(endPosition.x - startPosition.x) <= ArrivalDistance && Mathf.Abs(endPosition.y - targetY) <= FloorTolerance)
				{
					nearest = start;
					nearestDistance = distance;
					break;
				}
			}
		}
		return nearest;
	}
}
