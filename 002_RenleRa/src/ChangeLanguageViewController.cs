/*
 * Lets the player choose an interface language from the localizer's supported list and saves the
 * choice. Start uses the current language's position in that list as both the baseline and the
 * working index. Left and right moves on the language button step the index within the list, and
 * setupApplyButton enables Apply only while the index differs from the baseline. Setup must supply
 * the settings object before Apply is pressed, because ApplyButtonPressed writes the language code
 * into it and switches the localizer at once. save then shows a saving modal, writes the settings
 * and pops the view when the write completes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class ChangeLanguageViewController : ViewController
{
    public GameObject languageButton;
    public Button applyButton;
    public NavigationArrowButtonController languageArrowController;
    public Text languageButtonText;

    private SettingsSaveData settings;
    private Language[] supportedLanguages;
    /// <summary>
    /// Index of the language active when the view opened; Apply stays disabled while the working
    /// index equals it.
    /// </summary>
    private int cachedLanguageIndex;
    private int languageIndex;

    /// <summary>
    /// Minimum time in seconds the saving modal stays on screen, even when the write finishes
    /// sooner.
    /// </summary>
    private static readonly float ForcedSaveWaitTime = 0.7f;

    protected override void Start()
    {
        base.Start();

        supportedLanguages = Localizer.SharedInstance.supportedLanguages;
        cachedLanguageIndex = Array.IndexOf(supportedLanguages, Localizer.SharedInstance.currentLanguage);
        languageIndex = cachedLanguageIndex;

        setupApplyButton();
        setupLanguageButton(null);
    }

    public void Setup(SettingsSaveData settings)
    {
        this.settings = settings;
    }

    public void ApplyButtonPressed(BaseEventData eventData)
    {
        Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();

        // The settings and the live localizer are both updated before saving, so the saving
        // message is already looked up in the new language; the view is popped only from the save
        // completion handler.
        settings.language = supportedLanguages[languageIndex].code;
        Localizer.SharedInstance.SetCurrentLanguage(supportedLanguages[languageIndex].code);
        save(() => navigationController.Pop()); 
    }

    public void OnCancel(BaseEventData eventData)
    {
        Singleton<GUIAudioManager>.SharedInstance.PlayCancel();

        // Cancel needs no prompt here, because nothing is written until Apply.
        navigationController.Pop();
    }

    public void OnSelect(BaseEventData eventData)
    {
        setupLanguageButton(eventData.selectedObject);
        setupApplyButton();
    }

    public void OnDifficultyMove(BaseEventData eventData)
    {
        PlayerAxisEventData axisEvent = (PlayerAxisEventData)eventData;
        if (axisEvent.moveDir == MoveDirection.Left)
        {
            // Clamps to the list: the index steps and the swipe sound plays only when a neighbour
            // exists; otherwise the index is pinned at 0 or Length - 1 with no sound.
            if (languageIndex > 0)
            {
                Singleton<GUIAudioManager>.SharedInstance.PlaySwipe();

                languageIndex--;
            }
            else
            {
                languageIndex = 0;
            }
        }
        else if (axisEvent.moveDir == MoveDirection.Right)
        {
            if (languageIndex < supportedLanguages.Length - 1)
            {
                Singleton<GUIAudioManager>.SharedInstance.PlaySwipe();
                
                languageIndex++;
            }
            else
            {
                languageIndex = supportedLanguages.Length - 1;
            }
        }

        setupApplyButton();
        setupLanguageButton(eventData.selectedObject);
    }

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

    private void setupLanguageButton(GameObject sender)
    {
        // Arrows appear only while the language button is the sender, and only towards ends that
        // still have a neighbour; with three languages at index 2, only the left arrow shows.
        if (sender == languageButton)
        {
            if (languageIndex > 0)
            {
                languageArrowController.ShowNavigationArrow(NavigationArrowButtonController.Direction.Left);
            }
            else
            {
                languageArrowController.HideNavigationArrow(NavigationArrowButtonController.Direction.Left);
            }

            if (languageIndex < supportedLanguages.Length - 1)
            {
                languageArrowController.ShowNavigationArrow(NavigationArrowButtonController.Direction.Right);
            }
            else
            {
                languageArrowController.HideNavigationArrow(NavigationArrowButtonController.Direction.Right);
            }
        }
        else
        {
            languageArrowController.HideNavigationArrow(NavigationArrowButtonController.Direction.Both);
        }

        // The label always shows the working language's name, whether or not the button is
        // selected.
        languageButtonText.text = supportedLanguages[languageIndex].name;
    }

    private void setupApplyButton()
    {
        if (languageIndex == cachedLanguageIndex)
        {
            applyButton.interactable = false;
        } 
        else
        {
            applyButton.interactable = true; 
        }
    }

    private void save(Action completionHandler)
    {
        showModalMessage(null, Localizer.SharedInstance.GetStringValue("GUI.Settings.Saving"));
        // The start time lets the write callback measure how long the write took.
        DateTime startTimeStamp = DateTime.UtcNow;
        SaveDataManager.SharedInstance.WriteSettingsSaveData(settings, (exception) =>
        {
            TimeSpan timeElapsed = (DateTime.UtcNow - startTimeStamp);
            float timeElapsedInSeconds = (float)timeElapsed.TotalSeconds;
            // Runs once the minimum wait is over: dismisses the saving modal, shows the exception
            // message in a one-button modal if the write failed, then calls the completion handler
            // even on failure, so Apply still pops the view.
            Action successHandler = () => 
            {
                Singleton<ModalManager>.SharedInstance.DismissCurrentModal(ButtonCallback.None);
                if (exception != null)
                {
                    showModalOneButton(null, exception.Message, Localizer.SharedInstance.GetStringValue("GUI.Default.OK"));
                }
                if (completionHandler != null)
                {
                    completionHandler();
                }
            };

            // Example: a 0.2 s write schedules the handler 0.5 s later, so the saving modal stays
            // up for 0.7 s in total; a 1 s write runs the handler at once.
            if (timeElapsedInSeconds < ForcedSaveWaitTime)
            {
                //If the write finished faster than ForcedSaveWaitTime, we delay the modal dismissal until that time has passed
                CoroutineTimer.RunUnscaledTimer(ForcedSaveWaitTime - timeElapsedInSeconds, gameObject, successHandler);
            }
            else
            {
                successHandler();
            }
        });
    }
}
