using UnityEngine;

/// <summary>
/// Climbs ladders: up from a ladder bottom, down from a ladder top, and off again at the far end,
/// or sideways or with a jump at an exit point. The ladder triggers report where the checker is.
/// The input's vertical axis reads up as negative, as the controls' vertical axis does; left and
/// right are as seen on screen, where left is world +x (as ControlStation.StationFacing has it).
/// </summary>
public class LadderClimb : PlayerScript
{
	public float ladderUpSpeed = 5f;
	public float ladderDownSpeed = 7f;

	public bool inputJump { get; set; }
	public Vector3 inputMoveDirection { get; set; }

	private static readonly float Deadzone = 0.4f;

	private bool atLadderTop;
	private bool atLadderBottom;
	public GameObject currentExitPoint { get; private set; }
	private float climbDirection;

	void Update()
	{
		if (playerInputController.isPlayerState(PlayerState.Move))
		{
			if (characterMotor.grounded && ((atLadderBottom && inputMoveDirection.y < -Deadzone) || (atLadderTop && inputMoveDirection.y > Deadzone)))
			{
				startClimbing();
			}
		}
		else if (playerInputController.isPlayerState(PlayerState.Ladder))
		{
			climb();
		}
	}

	private void startClimbing()
	{
		characterMotor.SetVelocity(Vector3.zero);
		// Centre on the ladder when an exit point tells where it is.
		if (currentExitPoint != null)
		{
			Vector3 position = selfTransform.position;
			position.x = currentExitPoint.transform.position.x;
			selfTransform.position = position;
		}
		playerInputController.setPlayerState(PlayerState.Ladder);
	}

	private void climb()
	{
		if (currentExitPoint != null)
		{
			LadderExitPoint exitPoint = currentExitPoint.GetComponent<LadderExitPoint>();
			if (inputJump
				|| (inputMoveDirection.x > Deadzone && exitPoint.canExitLeft)
				|| (inputMoveDirection.x < -Deadzone && exitPoint.canExitRight)
				|| (inputMoveDirection.y > Deadzone && exitPoint.isBottom))
			{
				stopClimbing();
				return;
			}
		}

		PlayerSpeedMultiplier multiplier = playerController.playerSpeedStack.Combined;
		climbDirection = 0f;
		if (inputMoveDirection.y < -Deadzone)
		{
			climbDirection = ladderUpSpeed * multiplier.ladderUpSpeed;
		}
		else if (inputMoveDirection.y > Deadzone)
		{
			climbDirection = -ladderDownSpeed * multiplier.ladderDownSpeed;
		}
		characterController.Move(new Vector3(0f, climbDirection * Time.deltaTime, 0f));
	}

	private void stopClimbing()
	{
		climbDirection = 0f;
		characterMotor.Land();
		playerInputController.setPlayerState(PlayerState.Move);
	}

	/// <summary>
	/// Reaching the top while climbing up steps off onto the floor above.
	/// </summary>
	public void EnterLadderTop()
	{
		atLadderTop = true;
		if (playerInputController.isPlayerState(PlayerState.Ladder) && climbDirection > 0f)
		{
			stopClimbing();
		}
	}

	public void ExitLadderTop()
	{
		atLadderTop = false;
	}

	/// <summary>
	/// Reaching the bottom while climbing down steps off onto the floor below.
	/// </summary>
	public void EnterLadderBottom()
	{
		atLadderBottom = true;
		if (playerInputController.isPlayerState(PlayerState.Ladder) && climbDirection < 0f)
		{
			stopClimbing();
		}
	}

	public void ExitLadderBottom()
	{
		atLadderBottom = false;
	}

	public void EnterLadderExitPoint(GameObject exitPoint)
	{
		currentExitPoint = exitPoint;
	}

	public void ExitLadderExitPoint(GameObject exitPoint)
	{
		if (currentExitPoint == exitPoint)
		{
			currentExitPoint = null;
		}
	}
}
