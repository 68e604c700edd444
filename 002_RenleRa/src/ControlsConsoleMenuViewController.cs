/*
 * A read-only controls screen. It hides the navigation menu animation while shown and restores it
 * on disappear. Each frame it reapplies its own container layout after the base update. Cancel
 * pops it with fade transitions.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ControlsConsoleMenuViewController : ViewController {

    public override void ViewWillAppear() {
        base.ViewWillAppear();

        this.navigationController.SendAnimationMenuEvent("Hide");
    }

    protected override void ViewControllerUpdate() {
        base.ViewControllerUpdate();

        // This runs after the base update on every frame, so the override is applied last and wins
        // over whatever layout the base set.
        this.overrideViewControllerContainerLayout();
    }

    public override void ViewDidDisappear() {
        base.ViewDidDisappear();

        this.navigationController.SendAnimationMenuEvent("Show");
    }

    public void OnCancel(BaseEventData eventData) {
        GUIAudioManager.SharedInstance.PlayCancel();

        this.navigationController.Pop(ViewControllerAnimationState.FadeOut, ViewControllerAnimationState.FadeIn);
    }
}
