using UnityEngine;
using System;

/// <summary>
/// Turns controller or AI input into per-frame flags and a direction, then routes them in
/// LateUpdate to whichever movement, ladder, station or carry component matches the current state.
/// </summary>
public class PlayerInputController : PlayerScript
{
    [NonSerialized] public PlayerState currentState;

    public bool inputSwitchDisabled { get; set; }
    public bool inputJumpDisabled { get; set; }
    public bool movementDisabled { get; set; }

    public bool inputJump { get; private set; }
    public bool inputFire { get; private set; }
    public bool inputFireDown { get; private set; }
    public bool inputBack { get; private set; }
    public bool inputSwitch { get; private set; }

    private bool showingAIOverlay = false;
    private bool inputSwitchUp = false;
    private static readonly float DeadzoneForMovement = 0.4f;

    private Vector3 directionVector;
    private ControlStation controlStation;
    private Transform shipTransform;

    void Start()
    {
        shipTransform = GameObject.FindWithTag("Ship").transform;
    }

    void Update()
    {
        // Every flag is cleared each frame, so a press is only seen in the frame it is read and
        // nothing carries over when input is skipped.
        inputFire = false;
        inputJump = false;
        inputFireDown = false;
        inputBack = false;
        inputSwitch = false;
        inputSwitchUp = false;
        directionVector = Vector3.zero;

        if (playerController.Type == PlayerType.User)
        {
            if (!GameStateManager.SharedInstance.isPaused 
                && GameStateManager.SharedInstance.currentState != GameState.WaitingToStart 
                && GameStateManager.SharedInstance.currentState != GameState.Starting)
            {
                // Only one button is taken per frame, in this order of priority; holding fire
                // hides a jump or back pressed in the same frame.
                if (GameStateManager.SharedInstance.currentGameMode == GameMode.Mode1P && Controls.GetButton(playerController.InputActionSwitch))
                {
					inputSwitch = true;
				}
				else if (GameStateManager.SharedInstance.currentGameMode == GameMode.Mode1P && showingAIOverlay == true)
				{
					// while showing over the top AI names, we want to reset the showingAIOverlay's state on input switch up
					// this is a compromise. We could pass input switch up, but then we need to change state management here - since it will be after custom mode's overlay update order. We also need to override or remove the play state AI overlay update
					// as such we don't have full control over when and how the AI names text shows and hides
					if (!Controls.GetButton(playerController.InputActionSwitch))
					{
						inputSwitchUp = true;
					}
				}
                else if (Controls.GetButton(playerController.InputActionFire))
                {
                    inputFire = true;
                    inputFireDown = Controls.GetButtonDown(playerController.InputActionFire);
                }
                else if (Controls.GetButton(playerController.InputActionJump))
                {
                    inputJump = true;
                }
                else if (GameStateManager.SharedInstance.currentGameMode != GameMode.Mode1PSavant && Controls.GetButton(playerController.InputActionBack))
                {
                    inputBack = true;
                }
            }

            // get the direction vector separately. we can move even if we're using the station
            if (!GameStateManager.SharedInstance.isPaused 
                && GameStateManager.SharedInstance.currentState != GameState.WaitingToStart 
                && GameStateManager.SharedInstance.currentState != GameState.Starting)
            {
                // Horizontal is negated here; the overlay code and the station code each negate
                // again to get back their own sign.
                directionVector = new Vector3(-Controls.GetAxis(playerController.InputAxisHorizontal, playerController.InputAxisVertical), Controls.GetAxis(playerController.InputAxisVertical, playerController.InputAxisHorizontal), 0);
            }
        }
        else
            if (playerController.Type == PlayerType.CPU)
			{
                directionVector = playerAIMovement.movementDirection;
            }
    }

    void LateUpdate()
    {
        // Filtering happens in LateUpdate so it overrides whatever Update gathered, for both human
        // and CPU players.
        if (!Controls.playerInputEnabled)
        {
            inputFire = false;
            inputJump = false;
            inputFireDown = false;
            inputBack = false;
            inputSwitch = false;
            inputSwitchUp = false;
            directionVector = Vector3.zero;
        }

        // if input switch is disabled, make sure we leave it false so it doesn't fire
        if (inputSwitchDisabled)
        {
            inputSwitch = false;
            inputSwitchUp = false;
        }

        if (inputJumpDisabled)
        {
            inputJump = false;
        }

        // The overlay opens on the first frame the switch is held and closes only on the release
        // frame, so holding it does not raise the event again.
        if (inputSwitch && !showingAIOverlay && canShowAIOverlay())
        {
			EventManager.SharedInstance.Raise(new PlayerPressedAIOverlayButtonEvent(gameObject));
            showingAIOverlay = true;
        }
        else
        {
            // if we're showing and then release, hide
            if (showingAIOverlay == true && inputSwitchUp == true)
            {
				EventManager.SharedInstance.Raise(new PlayerReleasedAIOverlayButtonEvent(gameObject));
                showingAIOverlay = false;
            }
        }

        // if the overlay is showing, send the movement direction to the AI Navigation Chooser
        // note that we don't do this in the Update() (the earlier block of code in LateUpdate) as the chooser uses LateUpdate() to clear, which can happen after the Player's Update()
        if (showingAIOverlay)
        {
            Vector3 inputMoveDirection = Vector3.zero;
            // Undoes the horizontal flip made when the axes were read, so the chooser gets the raw
            // stick direction.
            inputMoveDirection.x = -directionVector.x;
            inputMoveDirection.y = directionVector.y;
            aiNavigationChooser.inputMoveDirection = inputMoveDirection;

            // and empty the directionVector for player movement
            directionVector = Vector3.zero;
        }

        if (movementDisabled)
        {
            directionVector = Vector3.zero;
        }

        if (playerController.Type == PlayerType.User)
        {
            if (isPlayerState(PlayerState.Move))
            {
                characterMotor.inputJump = inputJump;
            }
            else
            if (isPlayerState(PlayerState.Ladder))
            {
                ladderClimb.inputJump = inputJump;
            }
            else
            if (isPlayerState(PlayerState.Controls))
            {
                operateControls.inputJump = inputJump;
                operateControls.inputBack = inputBack;

				// Assumes stationUsing is set with a ControlStation whenever the state is
				// Controls.
				controlStation = operateControls.stationUsing.GetComponent<ControlStation>();
                controlStation.inputFire = inputFire;
                // we need to push down event to station for flying
                controlStation.inputFireDown = inputFireDown;
                // invert direction for station movement
                controlStation.directionVector = -directionVector;
                
                // Records the station each frame it is in use; whether repeats are filtered
                // depends on AddUsedStation.
                playerController.AddUsedStation(controlStation.uniqueControlID);
            }

            // top-down usage
            carryItems.useItem = inputFireDown;

            // check if we should use the item to map a present
            // to use it: must not be carrying anything, have a present overhead, and not be using a control station
            if (carryItems.currentCarryState == CarryItems.CarryState.Empty && carryItems.availableItem == null && !isPlayerState(PlayerState.Controls))
            {
                playerPresentHandler.useItem = inputFire;
            }
            else
            {
                playerPresentHandler.useItem = false;
            }
        }

        Vector3 actualDirectionVector = Vector3.zero;

        if (playerController.Type == PlayerType.User)
        {
            // to move in the right direction we need to move rotate by the ship's rotation
            actualDirectionVector = shipTransform.rotation * directionVector;
        }
        else
            if (playerController.Type == PlayerType.CPU)
			{
            	actualDirectionVector = directionVector;
			}

        ladderClimb.inputMoveDirection = actualDirectionVector;

        if (isPlayerState(PlayerState.Move))
        {
            // if our input is below a certain threshold we won't move
            if (Mathf.Abs(actualDirectionVector.x) > DeadzoneForMovement)
            {
                characterMotor.inputMoveDirection = new Vector3(actualDirectionVector.x, 0, 0).normalized;
            }
            else
            {
                characterMotor.inputMoveDirection = Vector3.zero;
            }
        }

        if (Mathf.Abs(actualDirectionVector.x) > DeadzoneForMovement)
        {
            playerAnimator.inputMoveDirection = actualDirectionVector;
        }
        else
        {
            // Inside the deadzone the animator still gets y and z, so ladder and vertical poses
            // keep their input.
            playerAnimator.inputMoveDirection = new Vector3(0, actualDirectionVector.y, actualDirectionVector.z);
        }

        // this is a direct translate using the unit vectors (up, down, to the right and to the left relative to the world)
        carryItems.inputDirection = new Vector3(actualDirectionVector.x, -actualDirectionVector.y, 0);

        // we send the input fire all states
        operateControls.inputFire = inputFire;
        operateControls.inputFireDown = inputFireDown;

        playerAnimator.inputJump = inputJump;
    }

    // functions
    public void setPlayerState(PlayerState state)
    {
        currentState = state;
    }

    public bool isPlayerState(PlayerState state)
    {
        return state == currentState;
    }
    
    private bool canShowAIOverlay()
	{
		// The overlay cannot open while the world map is shown or still animating.
		return !SceneSingleton<WorldMapController>.SharedSceneInstance.visible && !SceneSingleton<WorldMapController>.SharedSceneInstance.animating;
	}
}
