/*
 * Title menu screen whose public handlers take BaseEventData from UI events and play feedback
 * sounds. Play and Options push further screens from prefabs onto the navigation controller.
 * Achievements opens the Steam overlay, and Exit asks for confirmation in a two-button modal and
 * quits the application when that modal is dismissed with Confirm. Cancel slides the menu out and
 * pops it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Steamworks;

public class StartMenuViewController : ViewController {

[SerializeField] public GameObject selectSaveSlotViewControllerPrefab;
[SerializeField] public GameObject optionsMenuViewControllerPrefab;

protected override void Start()
{
    base.Start();
    // Pairs with the "SlideDown" event that OnCancel sends before popping.
    navigationController.SendAnimationMenuEvent("SlideUp");
}

public override void ViewWillAppear() {
    base.ViewWillAppear();

    // Re-localizes every LocalizeText under this object each time the view is about to appear.
    foreach(LocalizeText text in GetComponentsInChildren<LocalizeText>()) {
        text.Localize();
    }
}

public void PlayGameButtonPressed(BaseEventData eventData) {
    // play confirmation sound
    Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();
    navigationController.Push(selectSaveSlotViewControllerPrefab);
}

public void SwitchProfileButtonPressed(BaseEventData eventData) {
}

public void OptionButtonPressed(BaseEventData eventData) {
    // play confirmation sound
    Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();
    navigationController.Push(optionsMenuViewControllerPrefab);
}

public void AchievementsButtonPressed(BaseEventData eventData) {
    // play confirmation sound
    Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();
    // Without an initialized Steam client nothing opens, though the confirm sound has already
    // played.
    if(SteamManager.Initialized) {
        SteamFriends.ActivateGameOverlay("Achievements");
    }
}

public void ExitButtonPressed(BaseEventData eventData) {
    // play confirmation sound
    Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();
    // The selected object goes to the modal together with the message and two button labels, all
    // looked up by localization key.
    showModalTwoButton(eventData.selectedObject, localize("GUI.TitleScreen.ExitMessage"), localize("GUI.TitleScreen.ExitConfirm"), localize("GUI.Default.Back"));
}

public void OnCancel(BaseEventData eventData)
{
    Singleton<GUIAudioManager>.SharedInstance.PlayCancel();
    navigationController.SendAnimationMenuEvent("SlideDown");
    navigationController.Pop();
}

public void OnMove(BaseEventData eventData) {
    // The event is cast to PlayerAxisEventData. The move sound plays only when a selectable
    // neighbour exists in that direction, so pushing against an edge is silent.
    var axisEventData = (PlayerAxisEventData)eventData;

    if (axisEventData.moveDir ==  MoveDirection.Up)
    {
        var selectedTransform = axisEventData.sender.GetComponent<Selectable>();
        if (selectedTransform != null && selectedTransform.FindSelectableOnUp () != null) {
            Singleton<GUIAudioManager>.SharedInstance.PlayMove();
        }
    }
    else if (axisEventData.moveDir == MoveDirection.Down)
    {
        var selectedTransform = axisEventData.sender.GetComponent<Selectable>();
        if (selectedTransform != null && selectedTransform.FindSelectableOnDown () != null) {
            Singleton<GUIAudioManager>.SharedInstance.PlayMove();
        }
    }
    else if (axisEventData.moveDir == MoveDirection.Left)
    {
        var selectedTransform = axisEventData.sender.GetComponent<Selectable>();
        if (selectedTransform != null && selectedTransform.FindSelectableOnLeft () != null) {
            Singleton<GUIAudioManager>.SharedInstance.PlayMove();
        }
    }
    else if (axisEventData.moveDir == MoveDirection.Right)
    {
        var selectedTransform = axisEventData.sender.GetComponent<Selectable>();
        if (selectedTransform != null && selectedTransform.FindSelectableOnRight () != null) {
            Singleton<GUIAudioManager>.SharedInstance.PlayMove();
        }
    }
}

protected override void dismissModalEventHandler(GameObject sender, DismissModalEventArgs eventArgs) {
    base.dismissModalEventHandler(sender, eventArgs);

    // Any other dismissal leaves the game running.
    if(eventArgs.buttonCallback == ButtonCallback.Confirm) {
        // then we're exiting
        Application.Quit();
    }
}
}
