using UnityEngine;

/// <summary>
/// Feeds the player's Animator its parameters from movement, ladder, station and carrying, shows
/// the human model or the pet model, and plays the one-off animations other scripts ask for.
/// </summary>
public class PlayerAnimator : PlayerScript
{
	public GameObject playerModel;
	public GameObject petModel;

	public Vector3 inputMoveDirection { get; set; }
	public bool inputJump { get; set; }

	private Animator animator;
	private bool _hidden;

	/// <summary>
	/// A hidden player shows neither model.
	/// </summary>
	public bool hidden
	{
		get { return _hidden; }
		set
		{
			_hidden = value;
			updateModels();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Fetched here, before PlayerController moves the visual child out of the player.
		animator = GetComponentInChildren<Animator>();
	}

	void Start()
	{
		updateModels();
	}

	void Update()
	{
		bool onLadder = playerInputController.isPlayerState(PlayerState.Ladder);

		animator.SetFloat("Speed", Mathf.Abs(inputMoveDirection.x));
		if (inputMoveDirection.x != 0f)
		{
			animator.SetFloat("Direction", Mathf.Sign(inputMoveDirection.x));
		}
		animator.SetBool("Grounded", characterMotor.grounded);
		animator.SetBool("Jump", inputJump);
		animator.SetBool("Ladder", onLadder);
		animator.SetFloat("LadderSpeed", onLadder ? inputMoveDirection.y : 0f);
		animator.SetBool("Controls", playerInputController.isPlayerState(PlayerState.Controls));
		animator.SetBool("Carrying", carryItems.currentCarryState != CarryItems.CarryState.Empty);
		animator.speed = playerController.playerSpeedStack.Combined.animatorSpeed;
	}

	public void PlayPetHappyJump()
	{
		animator.SetTrigger("PetHappyJump");
	}

	public void PlayerBubbleGrow()
	{
		animator.SetTrigger("BubbleGrow");
	}

	public void playLoveTouchAnim()
	{
		animator.SetTrigger("LoveTouch");
	}

	public void PlayPresentOpenAnimation()
	{
		animator.SetTrigger("PresentOpen");
	}

	private void updateModels()
	{
		bool pet = playerController.Type == PlayerType.CPU;
		playerModel.SetActive(!_hidden && !pet);
		petModel.SetActive(!_hidden && pet);
	}
}
