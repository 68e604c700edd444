/*
 * Shows an animated button-prompt bubble for one player and one kind of action. Setup or
 * UpdatePlayer must run first to store the action type and player and pass them to
 * BubbleTextureChooser. External code then sets state, which fires Grow, Bounce or Shrink triggers
 * on the Animator. While the bubble is not Hidden, Update checks connected joysticks each frame,
 * picks gamepad or keyboard mode, and toggles the key icons and localized labels for the action
 * type. When the shrink animation ends, an animation event destroys the object if
 * destroyWhenAnimationFinished is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlBubbleController : MonoBehaviour
{

	public enum State
	{
		Hidden = 0,
		Visible = 1,
		VisibleBounce = 2,
	};

	public enum BubbleType
	{
		Use = 0,
		Jump = 1,
		Map = 2,
		Control = 3,
		Open = 4,
		Engine = 5,
	};
	//keep track of our state to make sure that we don't "muliple start" our animation
	//ie, if we are hidden, and start Showing, it stays showing until we call the Hiding state
	//we don't want to restart showing everytime.
	State _state;
	
	
	public GameObject gamepad;
	public GameObject keyboard;

    public Text actionTop;
    public Text actionBottom;

    public GameObject petAction;

    BubbleType bubbleType = BubbleType.Use;

	/// <summary>
	/// Rewritten every visible frame by Update from the joystick count, so this starting value only
	/// lasts until the first visible frame.
	/// </summary>
	CommandPromptController.CommandPromptMode currentMode = CommandPromptController.CommandPromptMode.Gamepad;

	PlayerNumber playerNumber;

    Animator animator;

    void Awake()
    {
		// The state setter uses this reference, so state must not be set before Awake has run.
		animator = GetComponent<Animator>();
	}

	//set the player and type of control that we are targeting
	public void Setup( BubbleType bubbleType, PlayerNumber playerNumber )
	{
		this.bubbleType = bubbleType;
		this.playerNumber = playerNumber;
		// A BubbleTextureChooser must sit on the same GameObject, or GetComponent returns null and
		// this call throws.
		GetComponent<BubbleTextureChooser>().Setup( bubbleType, playerNumber );
	}

	/// <summary>
	/// Keeps the current bubbleType and only swaps the player, then refreshes the textures the same
	/// way Setup does.
	/// </summary>
	public void UpdatePlayer( PlayerNumber playerNumber )
	{
		this.playerNumber = playerNumber;
		GetComponent<BubbleTextureChooser>().Setup( bubbleType, playerNumber );
	}
	
	
	void Update()
	{
		if( state != State.Hidden )
		{
			string[] i = Input.GetJoystickNames();

			// A gamepad counts as present only if there are enough joystick names to reach this
			// player's index; for example, if playerNumber casts to 1, two names are needed, and
			// with one name the bubble falls back to keyboard.
			if( i.Length >= (int)playerNumber + 1 )
			{
				currentMode = CommandPromptController.CommandPromptMode.Gamepad;
			}
			else
			{
				currentMode = CommandPromptController.CommandPromptMode.Keyboard;
				setKeyboardControls();
			}

			if( bubbleType == BubbleType.Control )
			{
				{
					// Control bubbles use a different test: Player2 gets the gamepad icon if any
					// joystick is connected at all, and every other case uses the keyboard icon
					// with the rebindable key text.
					if( playerNumber == PlayerNumber.Player2 && i.Length > 0 )
					{
						keySetActive( gamepad, true );
						keySetActive( keyboard, false );

                        petAction.SetActive(true);
                        actionTop.gameObject.SetActive(true);
                        actionTop.text = Localizer.SharedInstance.GetStringValue("GUI.ControlBubble.Hold");

                        actionBottom.gameObject.SetActive(false);
                    }
					else
					{
						keySetActive( gamepad, false );
						keySetActive( keyboard, true );

                        petAction.SetActive(true);
                        actionTop.gameObject.SetActive(true);
                        actionTop.text = Localizer.SharedInstance.GetStringValue("GUI.ControlBubble.Hold");

                        actionBottom.gameObject.SetActive(false);


                        setKeyboardControls();
                    }
				}	
			}
			else if( bubbleType == BubbleType.Map )
			{
				{
					// Map always shows the gamepad icon and hides the keyboard one, whichever mode
					// was detected above.
					keySetActive( gamepad, true );
					keySetActive( keyboard, false );

                    petAction.SetActive(false);
                    actionTop.gameObject.SetActive(false);

                    actionBottom.gameObject.SetActive(false);
                }
			}
			else if( bubbleType == BubbleType.Use )
			{
				keySetActive( gamepad, currentMode == CommandPromptController.CommandPromptMode.Gamepad );
				keySetActive( keyboard, currentMode == CommandPromptController.CommandPromptMode.Keyboard );

                petAction.SetActive(false);
                actionTop.gameObject.SetActive(false);

                actionBottom.gameObject.SetActive(false);

            }
            else if( bubbleType == BubbleType.Jump )
            {
                keySetActive( gamepad, currentMode == CommandPromptController.CommandPromptMode.Gamepad );
                keySetActive( keyboard, currentMode == CommandPromptController.CommandPromptMode.Keyboard );

                actionTop.gameObject.SetActive(false);

                petAction.SetActive(false);

                actionBottom.gameObject.SetActive(true);
                actionBottom.text = Localizer.SharedInstance.GetStringValue("GUI.ControlBubble.Jump");
            }
            else if( bubbleType == BubbleType.Open )
            {
				keySetActive( gamepad, currentMode == CommandPromptController.CommandPromptMode.Gamepad );
				keySetActive( keyboard, currentMode == CommandPromptController.CommandPromptMode.Keyboard );

                petAction.SetActive(false);
                actionTop.gameObject.SetActive(false);

                actionBottom.gameObject.SetActive(false);
            }
            else if (bubbleType == BubbleType.Engine)
            {
                keySetActive(gamepad, currentMode == CommandPromptController.CommandPromptMode.Gamepad);
                keySetActive(keyboard, currentMode == CommandPromptController.CommandPromptMode.Keyboard);

                petAction.SetActive(false);
                actionTop.gameObject.SetActive(true);
                actionTop.text = Localizer.SharedInstance.GetStringValue("GUI.ControlBubble.Hold");

                actionBottom.gameObject.SetActive(false);
            }
        }
    }

	//refernced by AnimationEvent.  ONLY CALL FROM THE ANIMATION!
	public void MechanimEventShrinkAnimationFinished()
	{
		shrinkAnimationFinished();	
	}
	
	
	void shrinkAnimationFinished()
	{
		// Without the flag, a finished shrink leaves the object alive but hidden, ready to be
		// shown again.
		if( destroyWhenAnimationFinished )
		{
			GameObject.Destroy( this.gameObject );
		}
	}

    public State state
    {
        get
        {
            return _state;
        }
        set
        {
            // Setting the same state again returns early, so triggers are not re-fired and the
            // animation does not restart every frame.
            if (value == _state) return;
            // A Visible request is ignored while bouncing, so a bouncing bubble is not knocked
            // back to Grow; only Hidden ends a bounce.
            if (value == State.Visible && _state == State.VisibleBounce) return;
            _state = value;
            if (_state == State.Visible)
            {
                animator.SetTrigger("Grow");
            }
            else if (_state == State.VisibleBounce)
            {
                animator.SetTrigger("Bounce");
            }
            else
            {
                animator.SetTrigger("Shrink");
                // Clearing a pending Grow keeps a Grow set just before hiding from firing after
                // the Shrink and reopening the bubble.
                animator.ResetTrigger("Grow");
            }
        }
    }

    public bool destroyWhenAnimationFinished
    {
        get;
        set;
    }

    private void setKeyboardControls()
    {
        // Text is only written when the keyboard icon passes GameObjectUtilities.NotNullAndActive;
        // a player other than Player1 or Player2 gets no text.
        if( GameObjectUtilities.NotNullAndActive( keyboard ) )
        {
            if (playerNumber == PlayerNumber.Player1)
            {
                if (bubbleType == BubbleType.Use)
                {
                    keyboard.GetComponentInChildren<Text>().text = cInput.GetText("1P Fire");
                }
                else if (bubbleType == BubbleType.Jump)
                {
                    keyboard.GetComponentInChildren<Text>().text = cInput.GetText("1P Jump");
                }
                else if (bubbleType == BubbleType.Map)
                {
                    keyboard.GetComponentInChildren<Text>().text = cInput.GetText("1P Fire");
                }
                else if (bubbleType == BubbleType.Control)
                {
                    // For Control bubbles each player is shown the other player's Switch binding:
                    // Player1 reads "2P Switch" and Player2 reads "1P Switch".
                    keyboard.GetComponentInChildren<Text>().text = cInput.GetText("2P Switch");
                }
                else if (bubbleType == BubbleType.Open)
                {
                    keyboard.GetComponentInChildren<Text>().text = cInput.GetText("1P Fire");
                }
                else if (bubbleType == BubbleType.Engine)
                {
                    keyboard.GetComponentInChildren<Text>().text = cInput.GetText("1P Fire");
                }
            }
            else if (playerNumber == PlayerNumber.Player2)
            {
                if (bubbleType == BubbleType.Use)
                {
                    keyboard.GetComponentInChildren<Text>().text = cInput.GetText("2P Fire");
                }
                else if (bubbleType == BubbleType.Jump)
                {
                    keyboard.GetComponentInChildren<Text>().text = cInput.GetText("2P Jump");
                }
                else if (bubbleType == BubbleType.Map)
                {
                    keyboard.GetComponentInChildren<Text>().text = cInput.GetText("2P Fire");
                }
                else if (bubbleType == BubbleType.Control)
                {
                    keyboard.GetComponentInChildren<Text>().text = cInput.GetText("1P Switch");
                }
                else if (bubbleType == BubbleType.Open)
                {
                    keyboard.GetComponentInChildren<Text>().text = cInput.GetText("2P Fire");
                }
                else if (bubbleType == BubbleType.Engine)
                {
                    keyboard.GetComponentInChildren<Text>().text = cInput.GetText("2P Fire");
                }
            }
        }
    }

    private void keySetActive(GameObject key, bool active)
    {
        // Null icons are skipped, and SetActive is only called when the active flag would actually
        // change.
        if (key != null)
        {
            if (key.activeSelf != active)
            {
                key.SetActive(active);
            }
        }
    }


}
