/*
 * Drives the hub menu that offers to resume a campaign at a stored level, to pick a new
 * destination, or to cancel back to character select. Start fills the resume text, ship name and
 * progress bar from resumeLaunchOptions and resumeLevelNumber, so both must be set before Start
 * runs. A private difficultyIndex, seeded through defaultDifficulty, is stepped by
 * OnDifficultyMove between DefaultGameDifficulty.MinIndex and MaxIndex. After each change or
 * selection, setupDifficultyButton redraws the label, message and arrows. Resuming builds new
 * launch options that carry the chosen difficulty and hands them to GameManager.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

/// <summary>
/// This class is the view controller class for the resume level menu.
/// </summary>
public class CampaignResumeViewController : HubViewController
{
	#region Fields
	public Text resumeMessage;
	public Text shipName;
	public CampaignProgressBarController campaignProgressBarController;
	public GameObject difficultyButton;
	public NavigationArrowButtonController difficultyArrowController;
	public Text difficultyButtonText;
	public Text difficultyMessage;

	/// <summary>
	/// Holds the difficulty as the GameDifficulty value cast to int; setupDifficultyButton only has
	/// text for -1, 0 and 1, and any other value leaves the previous text in place.
	/// </summary>
	private int difficultyIndex;

	#endregion

	#region Properties
	public CampaignLaunchOptions resumeLaunchOptions { get; set; }
	public int resumeLevelNumber { get; set; }
	public CampaignLevelLoadProperties resumeLoadProperties { get; set; }

	/// <summary>
	/// Write-only; the enum is stored by its underlying integer, so the enum values must line up
	/// with the indices handled in setupDifficultyButton.
	/// </summary>
	public GameDifficulty defaultDifficulty
	{
		set
		{
			difficultyIndex = (int)value;
		}
	}
	#endregion

	#region Unity Lifecycle

	protected override void Start() 
	{
		base.Start();

		// resumeLevelNumber is 1-based: level 3 reads levels[2], so a level number of 0 would
		// index outside the array.
		resumeMessage.text = string.Format( "{0} {1}: {2}", localize( resumeLaunchOptions.world.displayNameKey ), resumeLevelNumber.ToString(), localize( resumeLaunchOptions.world.levels[resumeLevelNumber - 1].levelSubtitleKey ) );
		shipName.text = localize( "GUI.HubScreen.Ship", resumeLaunchOptions.ship.displayNameKey );

		campaignProgressBarController.SetUpProgressBar( resumeLaunchOptions.world, resumeLevelNumber );
		
	}
	public override void ViewDidAppear()
	{		
		base.ViewDidAppear();

		// A null sender never equals difficultyButton, so on appearing the difficulty message is
		// made transparent and both arrows are hidden until that button is selected.
		setupDifficultyButton( null );

		CampaignWorldStageController stageController = stage.GetComponent<CampaignWorldStageController>();
		stageController.SetComputerScreenVisible( true );
		// The cast assumes the active input module is a ControllerInputModule; input is then given
		// to player one.
		ControllerInputModule currentInputModule = EventSystem.current.currentInputModule as ControllerInputModule;
		currentInputModule.activePlayerNumber = PlayerNumber.Player1;
	}
	#endregion

	#region Event handling
	/// <summary>
	/// Called when the Resume button is selected
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnResumeButtonPressed( BaseEventData eventData )
	{
		Singleton<GUIAudioManager>.SharedInstance.PlayLaunchMission();

		// Navigation events are switched off before the level starts, so later stick moves are not
		// sent to this menu.
		EventSystem.current.sendNavigationEvents = false;

		// Copies world, ship and start level from the stored options, but replaces the difficulty
		// with the one picked on this screen.
		CampaignLaunchOptions launchOptions = new CampaignLaunchOptions( resumeLaunchOptions.world, resumeLaunchOptions.ship, (GameDifficulty)difficultyIndex, resumeLaunchOptions.startLevelNumber );
		Singleton<GameManager>.SharedInstance.StartCampaignLevel( launchOptions, resumeLevelNumber, resumeLoadProperties, null, true );
	}

	/// <summary>
	/// Called when the New Destination button is selected
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnNewDestinationButtonPressed( BaseEventData eventData )
	{
		Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();

		// Leaves through the navigation controller with a fade instead of starting a level.
		navigationController.SendCloseMenuEvent( ViewControllerAnimationState.FadeOut );
	}

	public void OnCancel( BaseEventData eventData )
	{
		Singleton<GUIAudioManager>.SharedInstance.PlayCancel();
		
		EventSystem.current.sendNavigationEvents = false;
		Singleton<GameManager>.SharedInstance.StartCharacterSelectMenu(true, false);
	}

	public void OnSelect( BaseEventData eventData )
	{
		// Passing the newly selected object means the difficulty message and arrows appear only
		// while the difficulty button has focus.
		setupDifficultyButton( eventData.selectedObject );
	}

	public void OnDifficultyMove( BaseEventData eventData )					
	{
        PlayerAxisEventData playerEventData = (PlayerAxisEventData)eventData;
		// Left lowers the index by one and plays a swipe unless it is already at MinIndex; for
		// example, with MinIndex at -1 and the index at 0, one Left gives -1 and a second Left
		// stays at -1 without a sound.
		if (playerEventData.moveDir == MoveDirection.Left)
		{
			if( difficultyIndex > DefaultGameDifficulty.MinIndex )
			{
				Singleton<GUIAudioManager>.SharedInstance.PlaySwipe();
				difficultyIndex--;
			}
			else
			{
				// An index at or below the minimum is snapped back to MinIndex, with no sound.
				difficultyIndex = DefaultGameDifficulty.MinIndex;
			}
		}
		else if (playerEventData.moveDir == MoveDirection.Right)
		{
			if( difficultyIndex < DefaultGameDifficulty.MaxIndex )
			{
				Singleton<GUIAudioManager>.SharedInstance.PlaySwipe();
				difficultyIndex++;
			}
			else
			{
				difficultyIndex = DefaultGameDifficulty.MaxIndex;
			}
		}
		// Redraws after every move, so the label and arrows reflect the new index even when it did
		// not change.
		setupDifficultyButton( eventData.selectedObject );
	}

	public void OnMove( BaseEventData eventData )
	{
		// Play move sound effect when in navigation mode
    	PlayerAxisEventData playerEventData = (PlayerAxisEventData)eventData;

    	if (playerEventData.moveDir == MoveDirection.Up) 
    	{
            Selectable slider = playerEventData.sender.GetComponent<Selectable>();
            if (slider != null && slider.FindSelectableOnUp() != null) 
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayMove();
            }
    	} 
    	else if (playerEventData.moveDir == MoveDirection.Down) 
    	{
            Selectable slider = playerEventData.sender.GetComponent<Selectable>();
            if (slider != null && slider.FindSelectableOnDown() != null) 
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayMove();
            }
    	} 
    	else if (playerEventData.moveDir == MoveDirection.Left)
        {
            Selectable slider = playerEventData.sender.GetComponent<Selectable>();
            if (slider != null && slider.FindSelectableOnLeft() != null) 
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayMove();
            }
        }
    	else if (playerEventData.moveDir == MoveDirection.Right)
        {
            Selectable slider = playerEventData.sender.GetComponent<Selectable>();
            if (slider != null && slider.FindSelectableOnRight() != null) 
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayMove();
            }
        }
	}

	#endregion

	#region Helper Functions

	private void setupDifficultyButton( GameObject sender )
	{
		// Only the alpha is toggled (1 when focused, 0 otherwise); the message keeps its RGB.
		Color originalColor = difficultyMessage.color;
		if( sender == difficultyButton )
		{
			difficultyMessage.color = new Color( originalColor.r, originalColor.g, originalColor.b, 1 );
			// Each arrow shows only when another difficulty remains on that side.
			if ( difficultyIndex > DefaultGameDifficulty.MinIndex )
			{
				difficultyArrowController.ShowNavigationArrow( NavigationArrowButtonController.Direction.Left );
			}
			else
			{
				difficultyArrowController.HideNavigationArrow( NavigationArrowButtonController.Direction.Left );
			}

			if ( difficultyIndex < DefaultGameDifficulty.MaxIndex )
			{
				difficultyArrowController.ShowNavigationArrow( NavigationArrowButtonController.Direction.Right );
			}
			else
			{
				difficultyArrowController.HideNavigationArrow( NavigationArrowButtonController.Direction.Right );
			}
		}
		else
		{
			difficultyMessage.color = new Color( originalColor.r, originalColor.g, originalColor.b, 0 );

			difficultyArrowController.HideNavigationArrow( NavigationArrowButtonController.Direction.Both );
		}

		if (difficultyIndex == 0)
		{
			difficultyButtonText.text = localize( "GUI.SelectDifficulty.Normal" );
			difficultyMessage.text = localize( "GUI.SelectDifficulty.NormalMessage" );
		}
		else if (difficultyIndex == 1)
		{
			difficultyButtonText.text = localize( "GUI.SelectDifficulty.Hard" );
			difficultyMessage.text = localize( "GUI.SelectDifficulty.HardMessage" );
		}
		else if (difficultyIndex == -1)
		{
			difficultyButtonText.text = localize( "GUI.SelectDifficulty.Easy" );
			difficultyMessage.text = localize( "GUI.SelectDifficulty.EasyMessage" );
		}
	}
	#endregion
}
