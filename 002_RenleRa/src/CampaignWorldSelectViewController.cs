/*
 * Runs the campaign world picker as a carousel: index 0 is the tutorial world and index i, from 1
 * to worlds.Length, is worlds[i - 1]. Start reads the world count, fills the button and places the
 * stage; if showUnlockAnimation is set, it advances to the next index and plays an unlock
 * transition, and ViewDidAppear then turns navigation off. OnMove shifts campaignIndex within
 * 0..campaignCount and slides the stage; button labels, badges and arrows are refreshed when a
 * SlideTransitionEvent arrives through the listener added in OnEnable. OnSubmit refuses a world
 * whose predecessor is incomplete, starts the tutorial directly, or pushes an options view.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class is the view controller class for the campaign world select menu.
/// </summary>
using UnityEngine.EventSystems;

public class CampaignWorldSelectViewController : HubViewController
{
	#region Fields
	public GameObject campaignOptionsViewControllerPrefab;
	public Button campaignButton;
	public Text campaignButtonText;
	public NavigationArrowButtonController navigationArrowButtonController;
	public GameObject completionInfo;
	public GameObject friendInfo;
	public GameObject shipBadgeInfo;
	public Text friendNumber;
	public Text friendTotal;
	public GameObject badge1;
	public GameObject badge2;
	public GameObject badge3;

	private int campaignIndex;   // 0 is the tutorial world, otherwise index + 1 for the world index
	/// <summary>
	/// Equals worlds.Length, which is also the highest valid campaignIndex because index 0 is taken
	/// by the tutorial.
	/// </summary>
	private int campaignCount;
	/// <summary>
	/// Set in Start when an unlock transition begins; ViewDidAppear reads it to turn navigation
	/// off, and ViewWillDisappear clears it.
	/// </summary>
	private bool willUnlock;
	private CampaignWorldStageController stageController;

	private WorldManager worldManager;

	#endregion

	#region Properties

	public GameDifficulty defaultDifficulty { get; set; }
	public bool showUnlockAnimation { get; set; }

	/// <summary>
	/// The setter caches the stage's CampaignWorldStageController, so stage must be assigned before
	/// Start, OnMove or OnSubmit use stageController.
	/// </summary>
	public override GameObject stage
	{
		get
		{
			return _stage;
		}
		set
		{
			_stage = value;
			stageController = _stage.GetComponent<CampaignWorldStageController>();
		}
	}

	/// <summary>
	/// Write-only; it must be set before Start, which uses it for the first button contents and
	/// stage position.
	/// </summary>
	public int defaultCampaignIndex
	{
		set
		{
			campaignIndex = value;
		}
	}

	#endregion

	#region Unity Lifecycle
	private void OnEnable()
	{
		// Registered here and removed in OnDisable, so slide events refresh the button only while
		// this view is enabled.
		EventManager.SharedInstance.AddListener<SlideTransitionEvent>( slideTransitionEventHandler );
	}
	private void OnDisable()
	{
		EventManager.SharedInstance.RemoveListener<SlideTransitionEvent>( slideTransitionEventHandler );
	}
	protected override void Start() 
	{
		base.Start();

		worldManager = Singleton<GameManager>.SharedInstance.worldManager;
		campaignCount = worldManager.worlds.Length;
		
		setupCampaignButton( campaignIndex );
		// false places the stage at the starting world without animation.
		stageController.SetPosition (campaignIndex, false);

		if (showUnlockAnimation) 
		{
			// For example, with 3 worlds, index 2 unlocks index 3 (3 <= 3), while index 3 would
			// give 4 and no unlock is played.
			int nextUnlockedIndex = campaignIndex + 1;

			if (nextUnlockedIndex <= campaignCount)
			{
				// avoid additional swipes
				willUnlock = true;
				// The index moves to the unlocked world before the transition, so later moves and
				// submits start from it.
				campaignIndex = nextUnlockedIndex;

				stageController.PlayUnlockTransition(campaignIndex);
			}
		}
	}

	public override void ViewDidAppear()
	{
		base.ViewDidAppear();
		if (willUnlock) 
		{
			EventSystem.current.sendNavigationEvents = false;
		}

		ControllerInputModule currentInputModule = EventSystem.current.currentInputModule as ControllerInputModule;
		currentInputModule.activePlayerNumber = PlayerNumber.Player1;
	}

	public override void ViewWillDisappear()
	{
		base.ViewWillDisappear();
		willUnlock = false;
	}
	#endregion

	#region Event handling
	public void OnSubmit( BaseEventData eventData )
	{
		// Resolves the world first; the lock check below can still return before it is used.
		World world = worldForIndex ( campaignIndex );

		// peek at the last universe
		WorldSaveData prevWorldSave = null;

		var currentState = eventData.selectedObject.GetComponent<Animator>();
		currentState.SetTrigger("Pressed");

		// A world at index i > 1 is locked when save data for worlds[i - 2], the previous world,
		// exists and is not completed. The tutorial and the first world are never locked, and
		// missing save data counts as unlocked. For example, index 3 checks worlds[1].
		if (campaignIndex > 1)
		{
			prevWorldSave = SaveDataManager.SharedInstance.currentSaveSlot.campaignData.GetWorldData( worldManager.worlds[campaignIndex - 2].prefix );
		}

		// check if previous world has been completed
		if (prevWorldSave != null && !prevWorldSave.IsWorldCompleted()) 
		{
			// campaignIndex - 1 is the zero-based worlds index of the selected world; no confirm
			// sound plays for a locked world.
			stageController.PlayLockedAnimation ( campaignIndex - 1 );
			return;
		}				

		Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();
		
		// The tutorial skips the options view and starts level 1 with the first ship on Normal.
		if (world == Singleton<GameManager>.SharedInstance.worldManager.tutorialWorld)
		{
			// Start level
			CampaignLaunchOptions launchOptions = new CampaignLaunchOptions( Singleton<GameManager>.SharedInstance.worldManager.tutorialWorld, Singleton<GameManager>.SharedInstance.shipManager.ships[0], GameDifficulty.Normal, 1 );
			EventSystem.current.sendNavigationEvents = false;
			Singleton<GameManager>.SharedInstance.StartCampaignLevel( launchOptions, 1 );
		}
		else
		{
			// Other worlds push the options view and hand it the world, the default difficulty and
			// the shared stage.
			GameObject viewController1 = navigationController.Push(campaignOptionsViewControllerPrefab);
			CampaignOptionsViewController viewController = viewController1.GetComponent<CampaignOptionsViewController> ();
			viewController.selectedWorld = world;
			viewController.defaultDifficulty = defaultDifficulty;
			viewController.stage = stage;
		}
	}

	public void OnCancel( BaseEventData eventData )
	{
		Singleton<GUIAudioManager>.SharedInstance.PlayCancel();
		
		EventSystem.current.sendNavigationEvents = false;
		Singleton<GameManager>.SharedInstance.StartCharacterSelectMenu(true, false);
	}

	public void OnMove( BaseEventData eventData )
	{
		PlayerAxisEventData playerEventData = (PlayerAxisEventData)eventData;
		
		if (playerEventData.moveDir == MoveDirection.Left) 
		{
			// Left stops at 0 and Right stops at campaignCount; the swipe sound and the Pressed
			// trigger fire only when the index actually changes.
			if (campaignIndex > 0) 
			{
				Singleton<GUIAudioManager>.SharedInstance.PlayCampaignSwipe();
				campaignIndex--;
				var currentState = eventData.selectedObject.GetComponent<Animator>();
				currentState.SetTrigger("Pressed");
			}
			else
			{
				campaignIndex = 0;
			}
		}
		else if (playerEventData.moveDir == MoveDirection.Right)
		{
			if (campaignIndex < campaignCount) 
			{
				Singleton<GUIAudioManager>.SharedInstance.PlayCampaignSwipe();
				campaignIndex++;
				var currentState = eventData.selectedObject.GetComponent<Animator>();
				currentState.SetTrigger("Pressed");
			}
			else
			{
				campaignIndex = campaignCount;
			}
		}

		// The stage moves with animation even at an edge; the button text is refreshed later, in
		// slideTransitionEventHandler.
		stageController.SetPosition (campaignIndex, true);
	}

	#endregion

	#region Helper Functions
	/// <summary>
	/// Fills the button for a carousel index from save data for that world and the one before it.
	/// With no save data (the tutorial, or a world with no saved entry), the completion, friend and
	/// badge panels are hidden. The lock rule matches OnSubmit, and a locked world's name is shown
	/// as "? ? ?".
	/// </summary>
	private void setupCampaignButton( int index )
	{
		// Retrieve the previous world state before retrieving the current one.

		WorldSaveData prevWorldSave = null;
		WorldSaveData currentWorldSave = null;

		if (index > 1)
		{
			prevWorldSave = SaveDataManager.SharedInstance.currentSaveSlot.campaignData.GetWorldData( worldManager.worlds[index - 2].prefix );
		}

		if (index > 0)
		{
			currentWorldSave = SaveDataManager.SharedInstance.currentSaveSlot.campaignData.GetWorldData( worldManager.worlds[index - 1].prefix );
		}

		if( currentWorldSave != null )
		{
			// The friend panel shows only when at least one was collected, though the count text
			// is always written.
			friendInfo.SetActive( currentWorldSave.GetMaxmimumNumberOfMacGuffinsCollectedInWorld() > 0 );
			friendNumber.text = currentWorldSave.GetMaxmimumNumberOfMacGuffinsCollectedInWorld().ToString();

            if (currentWorldSave.IsWorldCompleted()) 
            {
            	completionInfo.SetActive(true);
            } 
            else 
            {
    			completionInfo.SetActive(false);
            }

            // The badge panel shows if any of the three ship badges was earned; each badge icon is
            // then toggled on its own.
            if (currentWorldSave.EarnedShipBadge(ShipManager.DefaultShipID) || 
            	currentWorldSave.EarnedShipBadge(ShipManager.DivorcedShipID) || 
            	currentWorldSave.EarnedShipBadge(ShipManager.RotatingShipID)) 
            {
        		shipBadgeInfo.SetActive(true);
            	badge1.SetActive(currentWorldSave.EarnedShipBadge(ShipManager.DefaultShipID));
        		badge2.SetActive(currentWorldSave.EarnedShipBadge(ShipManager.DivorcedShipID));
        		badge3.SetActive(currentWorldSave.EarnedShipBadge(ShipManager.RotatingShipID));
            }
            else
            {
            	shipBadgeInfo.SetActive(false);
            }
		}
		else
		{
			completionInfo.SetActive(false);
			friendInfo.SetActive(false);
			shipBadgeInfo.SetActive(false);
		}
		// The total is computed for the resolved world, including the tutorial at index 0.
		friendTotal.text = Singleton<GameManager>.SharedInstance.worldManager.MaximumNumberOfMacGuffinsAvailableInWorld( worldForIndex( index ) ).ToString();

		if (prevWorldSave != null && !prevWorldSave.IsWorldCompleted()) // locked.
		{
			campaignButtonText.text = "? ? ?";
		}
		else
		{
			campaignButtonText.text = localize( worldForIndex( index ).displayNameKey );
		}
		setupNavigationArrows( index, 0, campaignCount, campaignButton );
	}

	private void setupNavigationArrows( int index, int leftValue, int rightValue, Button button )
	{	
		// The left arrow shows while index > leftValue and the right arrow while index <
		// rightValue; at campaignCount only the left arrow remains.
		if ( index > leftValue )
		{
			button.GetComponent<NavigationArrowButtonController>().ShowNavigationArrow( NavigationArrowButtonController.Direction.Left );
		}
		else
		{
			button.GetComponent<NavigationArrowButtonController>().HideNavigationArrow( NavigationArrowButtonController.Direction.Left );
		}
		if ( index < rightValue )
		{
			button.GetComponent<NavigationArrowButtonController>().ShowNavigationArrow( NavigationArrowButtonController.Direction.Right );
		}
		else
		{
			button.GetComponent<NavigationArrowButtonController>().HideNavigationArrow( NavigationArrowButtonController.Direction.Right );
		}
	}

	/// <summary>
	/// Maps a carousel index to a world: 0 gives the tutorial, and any other index n gives worlds[n
	/// - 1], so n must not exceed campaignCount.
	/// </summary>
	private World worldForIndex( int index )
	{
		if (index == 0)
		{
			return Singleton<GameManager>.SharedInstance.worldManager.tutorialWorld;
		}
		else
		{
			return Singleton<GameManager>.SharedInstance.worldManager.worlds[index - 1];
		}
	}
	#endregion

	#region Event Subscriptions

	/// <summary>
	/// Occurs when a modal view is dismissed.
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="eventArgs">Event arguments.</param>
	protected override void dismissModalEventHandler( GameObject sender, DismissModalEventArgs eventArgs )
	{
		base.dismissModalEventHandler( sender, eventArgs );
	}

	private void slideTransitionEventHandler( SlideTransitionEvent e )
	{
		// Refreshes the button for the current index when a slide transition event is raised,
		// which follows OnMove's SetPosition call.
		setupCampaignButton( campaignIndex );
	}
	#endregion
}
