/*
 * Lets the player pick a new difficulty for the campaign level already in progress and, once
 * confirmed, restarts that level with it. Start reads the current difficulty from the tagged
 * CampaignLevel object and uses it as both the baseline and the working index. Left and right
 * moves on the difficulty button step the working index within DefaultGameDifficulty's bounds.
 * After each move or selection change, setupApplyButton compares the index with the baseline to
 * enable Apply and set hasChanged, and setupDifficultyButton redraws the label, message and
 * arrows. Apply and Cancel open two-button modals, and dismissModalEventHandler acts on their
 * confirm results.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Runtime.CompilerServices;

public class ChangeDifficultyViewController : ViewController
{
    public GameObject difficultyButton;
    public Button applyButton;
    public NavigationArrowButtonController difficultyArrowController;
    public Text difficultyButtonText;
    public Text difficultyMessage;

    /// <summary>
    /// Difficulty in effect when the view opened; the working index is compared with it to decide
    /// whether anything changed.
    /// </summary>
    private int defaultDifficultyIndex;
    private int difficultyIndex;

    /// <summary>
    /// Mirrors whether Apply is enabled; only setupApplyButton writes it, and OnCancel reads it to
    /// choose between a discard prompt and leaving directly.
    /// </summary>
    private bool hasChanged;
    /// <summary>
    /// Both modals are kept so dismissModalEventHandler can tell which one closed, by comparing the
    /// sender with each modal's gameObject.
    /// </summary>
    private ModalController confirmModal;
    private ModalController cancelModal;

    private CampaignLevelController campaignLevelController;

    protected override void Start()
    {
        base.Start();
        // Needs a GameObject tagged CampaignLevel that carries a CampaignLevelController; without
        // one the chained call throws and the rest of Start never runs.
        campaignLevelController = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();
        defaultDifficultyIndex = (int)campaignLevelController.launchOptions.difficulty;
        difficultyIndex = defaultDifficultyIndex;

        setupApplyButton();
        // Passing null makes the difficulty button count as unselected, so both arrows start
        // hidden and the message transparent until OnSelect reports the button.
        setupDifficultyButton(null);
    }

    public void ApplyButtonPressed(BaseEventData eventData)
    {
        Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();

        confirmModal = showModalTwoButton(eventData.selectedObject, localize("GUI.ChangeDifficulty.ApplyMessage"), localize("GUI.ChangeDifficulty.ApplyConfirm"), localize("GUI.Default.Cancel"));
    }

    public void OnCancel(BaseEventData eventData)
    {
        Singleton<GUIAudioManager>.SharedInstance.PlayCancel();

        // With no pending change there is nothing to lose, so the view is popped without asking.
        if (hasChanged)
        {
            cancelModal = showModalTwoButton(eventData.selectedObject, localize("GUI.ChangeDifficulty.DiscardMessage"), localize("GUI.ChangeDifficulty.DiscardConfirm"), localize("GUI.Default.Cancel"));
        }
        else
        {
            navigationController.Pop();
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
        setupDifficultyButton(eventData.selectedObject);
        setupApplyButton();
    }

    public void OnDifficultyMove(BaseEventData eventData)
    {
        // The cast assumes the move event always arrives as a PlayerAxisEventData; any other event
        // type throws InvalidCastException here.
        PlayerAxisEventData axisEvent = (PlayerAxisEventData)eventData;
        if (axisEvent.moveDir == MoveDirection.Left)
        {
            // Steps down and plays the swipe sound only when above the minimum; at the minimum the
            // index is pinned to MinIndex with no sound, so repeated presses never leave the
            // range.
            if (difficultyIndex > DefaultGameDifficulty.MinIndex)
            {
                Singleton<GUIAudioManager>.SharedInstance.PlaySwipe();

                difficultyIndex--;
            }
            else
            {
                difficultyIndex = DefaultGameDifficulty.MinIndex;
            }
        }
        else if (axisEvent.moveDir == MoveDirection.Right)
        {
            // Same clamping as the left case, against MaxIndex.
            if (difficultyIndex < DefaultGameDifficulty.MaxIndex)
            {
                Singleton<GUIAudioManager>.SharedInstance.PlaySwipe();

                difficultyIndex++;
            }
            else
            {
                difficultyIndex = DefaultGameDifficulty.MaxIndex;
            }
        }

        // Both are refreshed after every move; moving right and then left back to the starting
        // difficulty disables Apply again and clears hasChanged.
        setupApplyButton();
        setupDifficultyButton(eventData.selectedObject);
    }

    /// <summary>
    /// Only plays the move sound, and only when the sender has a neighbouring Selectable in that
    /// direction; this method does not change the selection itself.
    /// </summary>
    public void OnMove(BaseEventData eventData)
    {
        PlayerAxisEventData axisEvent = (PlayerAxisEventData)eventData;
        if (axisEvent.moveDir == MoveDirection.Up)
        {
            Selectable sel = axisEvent.sender.GetComponent<Selectable>();
            if (sel != null && sel.FindSelectableOnUp() != null)
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayMove();
            }
        }
        else if (axisEvent.moveDir == MoveDirection.Down)
        {
            Selectable sel = axisEvent.sender.GetComponent<Selectable>();
            if (sel != null && sel.FindSelectableOnDown() != null)
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayMove();
            }
        }
        else if (axisEvent.moveDir == MoveDirection.Left)
        {
            Selectable sel = axisEvent.sender.GetComponent<Selectable>();
            if (sel != null && sel.FindSelectableOnLeft() != null)
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayMove();
            }
        }
        else if (axisEvent.moveDir == MoveDirection.Right)
        {
            Selectable sel = axisEvent.sender.GetComponent<Selectable>();
            if (sel != null && sel.FindSelectableOnRight() != null)
            {
                Singleton<GUIAudioManager>.SharedInstance.PlayMove();
            }
        }
    }

    private void setupDifficultyButton(GameObject sender)
    {
        Color difficultyMessageColor = difficultyMessage.color;
        // The message is opaque and arrows are offered only while the difficulty button itself is
        // the sender; any other sender, including null, fades the message to alpha 0 and hides
        // both arrows. Only alpha changes, so the message keeps its RGB colour.
        if (sender == difficultyButton)
        {
            difficultyMessage.color = new Color(difficultyMessageColor.r, difficultyMessageColor.g, difficultyMessageColor.b, 1.0f);
            // An arrow shows only where another step exists; for example, at MinIndex the left
            // arrow is hidden and the right one shown.
            if (difficultyIndex > DefaultGameDifficulty.MinIndex)
            {
                difficultyArrowController.ShowNavigationArrow(NavigationArrowButtonController.Direction.Left);
            }
            else
            {
                difficultyArrowController.HideNavigationArrow(NavigationArrowButtonController.Direction.Left);
            }
            if (difficultyIndex < DefaultGameDifficulty.MaxIndex)
            {
                difficultyArrowController.ShowNavigationArrow(NavigationArrowButtonController.Direction.Right);
            }
            else
            {
                difficultyArrowController.HideNavigationArrow(NavigationArrowButtonController.Direction.Right);
            }
        }
        else
        {
            difficultyMessage.color = new Color(difficultyMessageColor.r, difficultyMessageColor.g, difficultyMessageColor.b, 0);
            difficultyArrowController.HideNavigationArrow(NavigationArrowButtonController.Direction.Both);
        }

        // An index that is not Normal, Hard or Easy matches no branch and leaves the previous
        // label and message in place.
        if (difficultyIndex == (int)GameDifficulty.Normal) 
        {
            difficultyButtonText.text = localize("GUI.SelectDifficulty.Normal");
            difficultyMessage.text = localize("GUI.SelectDifficulty.NormalMessage");
        }
        else if (difficultyIndex == (int)GameDifficulty.Hard)
        {
            difficultyButtonText.text = localize("GUI.SelectDifficulty.Hard");
            difficultyMessage.text = localize("GUI.SelectDifficulty.HardMessage");
        }
        else if (difficultyIndex == (int)GameDifficulty.Easy)
        {
            difficultyButtonText.text = localize("GUI.SelectDifficulty.Easy");
            difficultyMessage.text = localize("GUI.SelectDifficulty.EasyMessage");
        }
    }

    private void setupApplyButton()
    {
        if (difficultyIndex == defaultDifficultyIndex)
        {
            hasChanged = false;
            applyButton.interactable = false;
        } 
        else
        {
            hasChanged = true;
            applyButton.interactable = true; 
        }
    }

    protected override void dismissModalEventHandler(GameObject sender, DismissModalEventArgs eventArgs)
    {
        base.dismissModalEventHandler(sender, eventArgs);
        
        // Only a Confirm on the matching modal acts; clearing the field before navigating stops a
        // later dismissal from matching the same modal again.
        if (cancelModal != null && sender == cancelModal.gameObject && eventArgs.buttonCallback == ButtonCallback.Confirm)
        {
            cancelModal = null;
            navigationController.Pop();
        }
        else if (confirmModal != null && sender == confirmModal.gameObject && eventArgs.buttonCallback == ButtonCallback.Confirm)
        {
            confirmModal = null;

            // Stops the menu music and resumes the game's music and sound before the menu closes
            // and the level restarts.
            Singleton<GUIAudioManager>.SharedInstance.StopMusic();
            Singleton<AudioManager>.SharedInstance.UnpauseMusicAndSound();
            navigationController.SendCloseMenuEvent(ViewControllerAnimationState.ScaleOut);

            // World, ship and start level are copied from the current launch options; only the
            // difficulty is replaced with the chosen index.
            CampaignLaunchOptions options = new CampaignLaunchOptions(campaignLevelController.launchOptions.world, 
                                                                      campaignLevelController.launchOptions.ship, (GameDifficulty)difficultyIndex, 
                                                                      campaignLevelController.launchOptions.startLevelNumber);
            
            // Restarts at the current level number, not the start level, reusing the current load
            // properties and flagging the restart as not caused by death.
            Singleton<GameManager>.SharedInstance.RestartCurrentLevel(options, campaignLevelController.currentLevelNumber, 
                                                                    campaignLevelController.levelLoadProperties, 0f, restartingAfterDeath: false);
        }
    }
}
