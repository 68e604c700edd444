using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// View controller representing a prompt for the user to interact with the game
/// </summary>
public class PressToPlayViewController : ViewController
{
    public GameObject startMenuViewController;
    public GameObject menuOverlayPrefab;
    public GameObject gamertagPrefab;
    public GameObject signinText;

    /// <summary>
    /// Total wait time (in seconds) for incoming save data event to when the save data event has been handled
    /// </summary>
    private static readonly float ForcedSaveLoadWaitTime = 1.0f;

    private GameObject menuOverlay;
    private GameObject gamertag;
    private bool starting;
    private bool exitModalOpen;
    private string visibleAnimationState;

    public override void ViewWillAppear()
    {
        base.ViewWillAppear();

        // The overlay is hidden while the title prompt shows and returns in ViewDidDisappear when
        // the next menu covers it.
        hideMenuOverlay();

        HideSigninText();

        // Reset on every appearance so the prompt can start again after returning to it.
        starting = false;
        foreach (LocalizeText localizableText in GetComponentsInChildren<LocalizeText>())
        {
            localizableText.Localize();
        }

        EventSystem.current.sendNavigationEvents = true;

        GameObject toBeSelected;
        if (previousSelected != null)
        {
            toBeSelected = previousSelected;
        }
        else
        {
            toBeSelected = UIController.FindFirstEnabledSelectable(gameObject);
        }

        ControllerInputModule inputModule = (ControllerInputModule)EventSystem.current.currentInputModule;
        // Any player's input may drive the title prompt.
        inputModule.activePlayerNumber = PlayerNumber.PlayerAll;
        setSelected(toBeSelected);
    }

    public override void ViewDidDisappear()
    {
        base.ViewDidDisappear();

        showMenuOverlay();
    }

    public void OnSubmit(BaseEventData eventData)
    {
        start();
    }

    public void OnCancel(BaseEventData eventData)
    {
        PlayerEventData playerEventData = (PlayerEventData)eventData;
        // The quit prompt only opens for input that is not tied to a single player.
        if (playerEventData.playerNumber == PlayerNumber.PlayerAll)
        {
            exitModalOpen = true;
            showModalTwoButton(eventData.selectedObject, localize("GUI.TitleScreen.ExitMessage"), localize("GUI.TitleScreen.ExitConfirm"), localize("GUI.Default.Back"));
        }
    }

    private void start()
    {
        // Guards against repeated submits while loading is in progress; it resets only in
        // ViewWillAppear.
        if (!starting)
        {
            starting = true;

            Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();

            // Debug options take priority: quick launch first, then skipping save selection with
            // fully unlocked data in slot 0.
            if (Singleton<GameManager>.SharedInstance.debugProperties.quickLaunchProperties.forceLevelDetails != null)
            {
                Singleton<GameManager>.SharedInstance.DEBUG_StartQuickLaunchCampaignLevel();
            }
            else if (Singleton<GameManager>.SharedInstance.debugProperties.skipSaveSelection)
            {
                SaveDataManager.SharedInstance.DEBUG_ForceSetUserSaveData(GameManager.DEBUG_GenerateUnlockedUserSaveData());
                SaveDataManager.SharedInstance.SetCurrentSaveSlot(0);
                Singleton<GameManager>.SharedInstance.StartCharacterSelectMenu();
            }
            else if (Singleton<GameManager>.SharedInstance.debugProperties.enableAttractMode)
            {
                Singleton<GameManager>.SharedInstance.StartAttractMode();
            }
            else
            {
                // Signal the view controller we are currently hiding itself
                visibleAnimationState = viewControllerAnimationState;
                viewControllerAnimationState = ViewControllerAnimationState.FadeOut;
                animator.Play(viewControllerAnimationState);

                // Gets the timestamp current UTC DateTime
                showModalMessage(null, Localizer.SharedInstance.GetStringValue("GUI.SaveScreen.LoadingMessage"));
                // Taken after the loading modal is shown so the minimum display time counts from
                // when the user can see it.
                DateTime startTimeStamp = DateTime.UtcNow;
                // Attempt to load save data
                loadSaveData(startTimeStamp);
            }
        }
    }

    public void ShowSigninText()
    {
        if (signinText != null)
        {
            signinText.SetActive(true);
        }
    }

    public void HideSigninText()
    {
        if (signinText != null)
        {
            signinText.SetActive(false);
        }
    }

    private void showGamertag()
    {
        if (gamertag == null)
        {
            gamertag = (GameObject)Instantiate(gamertagPrefab);
            gamertag.transform.SetParent(navigationController.transform, false);
        }
        else
        {
            gamertag.SetActive(true);
        }
    }

    private void hideGamertag()
    {
        if (gamertag != null)
        {
            gamertag.SetActive(false);
        }
    }

    private void showMenuOverlay()
    {
        if (menuOverlay == null)
        {
            menuOverlay = (GameObject)Instantiate(menuOverlayPrefab);
            menuOverlay.transform.SetParent(navigationController.transform, false);
            // Updating with zero time applies the animator's current state at once, so the overlay
            // shows its first frame immediately.
            menuOverlay.GetComponent<Animator>().Update(0);
        }
        else
        {
            menuOverlay.SetActive(true);
            menuOverlay.GetComponent<Animator>().Update(0);
        }
    }

    private void hideMenuOverlay()
    {
        if (menuOverlay != null)
        {
            menuOverlay.SetActive(false);
            menuOverlay.GetComponent<Animator>().Update(0);
        }
    }

    private void loadSaveData(DateTime startTimeStamp)
    {
        SaveDataManager.SharedInstance.LoadUserSaveData(delegate(Exception exception)
        {
            // If there is an exception, we need to show a modal to tell the user
            if (exception != null)
            {
                Singleton<ModalManager>.SharedInstance.DismissCurrentModal();
                // On a load error, the view is shown again and the prompt may be started again.
                viewControllerAnimationState = visibleAnimationState;
                animator.Play(viewControllerAnimationState);
                starting = false;
                showModalOneButton(EventSystem.current.currentSelectedGameObject, exception.Message, localize("GUI.Default.OK"));
            }
            else
            {
                // Force the minimum wait time to ensure the modal is shown long enough for the user to register the request was accepted
                TimeSpan deltaTime = (DateTime.UtcNow - startTimeStamp);
                float realTime = (float)deltaTime.TotalSeconds;
                Action forcedSaveLoadAction = delegate()
                {
                    // We have to dismiss the modal and push the next menu once we're done loading
                    Singleton<ModalManager>.SharedInstance.DismissCurrentModal();
                    navigationController.Push(startMenuViewController);
                    // Called directly because the view's own fade was started by hand in start().
                    OnTransitionAnimationFinished();
                };

                // Run a coroutine to enforce the minimum wait time if still needed...otherwise simply fire the forcedSaveLoadAction action
                if (realTime < ForcedSaveLoadWaitTime)
                {
                    CoroutineTimer.RunTimer(ForcedSaveLoadWaitTime - realTime, this.gameObject, forcedSaveLoadAction);
                }
                else
                {
                    forcedSaveLoadAction();
                }
            }
        });
    }

    /// <summary>
    /// Event handler invoked when a modal is dimissed
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="eventArgs">The event arguments</param>
    protected override void dismissModalEventHandler(GameObject sender, DismissModalEventArgs eventArgs)
    {
        base.dismissModalEventHandler(sender, eventArgs);

        // Only a confirm on the exit modal quits the application.
        if (exitModalOpen)
        {
            exitModalOpen = false;
            if (eventArgs.buttonCallback == ButtonCallback.Confirm)
            {
                Application.Quit();
            }
        }
    }
}
