using UnityEngine;

/// <summary>
/// Runs and jumps the player through its CharacterController while it is in the Move state. The
/// interior has flat floors: a player leaves the floor only by jumping or being launched and lands
/// back at the height it left from.
/// </summary>
public class CharacterMotor : PlayerScript
{
	public float walkSpeed = 6f;
	public float groundAcceleration = 60f;
	public float airAcceleration = 30f;
	public float jumpSpeed = 12f;
	public float maxFallSpeed = 20f;

	public bool inputJump { get; set; }
	public Vector3 inputMoveDirection { get; set; }

	public bool grounded { get; private set; }

	private static readonly float DefaultGravity = -40f;

	private float gravity = DefaultGravity;
	private Vector3 velocity;
	private float groundHeight;
	private bool jumpWasHeld;

	void Start()
	{
		grounded = true;
	}

	void Update()
	{
		if (!playerInputController.isPlayerState(PlayerState.Move))
		{
			jumpWasHeld = inputJump;
			return;
		}

		PlayerSpeedMultiplier multiplier = playerController.playerSpeedStack.Combined;
		float deltaTime = Time.deltaTime;

		float acceleration = grounded ? groundAcceleration * multiplier.groundAcceleration : airAcceleration * multiplier.airAcceleration;
		velocity.x = Mathf.MoveTowards(velocity.x, inputMoveDirection.x * walkSpeed * multiplier.horizontalSpeed, acceleration * deltaTime);

		// A jump needs a fresh press, so holding the button does not hop again on landing.
		if (grounded && inputJump && !jumpWasHeld)
		{
			SetVelocity(new Vector3(velocity.x, jumpSpeed, 0f));
		}
		jumpWasHeld = inputJump;

		if (!grounded)
		{
			velocity.y = Mathf.Max(velocity.y + gravity * multiplier.gravityAcceleration * deltaTime, -maxFallSpeed * multiplier.fallSpeed);
		}

		characterController.Move(velocity * deltaTime);

		if (!grounded && velocity.y <= 0f && selfTransform.localPosition.y <= groundHeight)
		{
			Vector3 landed = selfTransform.localPosition;
			landed.y = groundHeight;
			selfTransform.localPosition = landed;
			Land();
		}
	}

	/// <summary>
	/// An upward velocity takes the player off the floor it stands on.
	/// </summary>
	public void SetVelocity(Vector3 newVelocity)
	{
		velocity = newVelocity;
		if (grounded && velocity.y > 0f)
		{
			grounded = false;
			groundHeight = selfTransform.localPosition.y;
		}
	}

	/// <summary>
	/// Vertical acceleration, negative for down.
	/// </summary>
	public void SetGravity(float newGravity)
	{
		gravity = newGravity;
	}

	/// <summary>
	/// Stands the player on a floor at its current height, as when stepping off a ladder.
	/// </summary>
	public void Land()
	{
		grounded = true;
		velocity.y = 0f;
	}
}
