/*
 * A base screen for editing controller bindings. When it appears it refreshes the button layout
 * through the updateButtonLayout hook and sends "Hide" to the navigation menu animation. When it
 * leaves it sends "Show" and, if a key-press modal is set, cancels any cInput scan and dismisses
 * that modal. Each frame, a set key-press modal is dismissed as soon as cInput stops scanning.
 * After any modal is dismissed while the view is visible, the layout is refreshed again.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ControllerViewController : ViewController {

    public GameObject[] controllerButtonGos;

    /// <summary>
    /// When non-null, this modal is dismissed as soon as cInput reports it is no longer scanning,
    /// and also when the view disappears.
    /// </summary>
    protected ModalController keyPressModalController;

    /// <summary>
    /// An empty hook for subclasses to redraw the binding buttons. It runs on every appear and
    /// after each modal dismissal while visible.
    /// </summary>
    protected virtual void updateButtonLayout() {

    }

    protected override void ViewControllerUpdate() {
        // Both conditions are checked every frame, so the modal closes on the first frame after a
        // scan ends, whether the key was captured or cancelled.
        if (keyPressModalController != null && !cInput.scanning) {
            keyPressModalController.DismissModal(ButtonCallback.None);
        }

        base.ViewControllerUpdate();
    }

    public override void ViewWillAppear() {
        base.ViewWillAppear();

        this.updateButtonLayout();

        this.navigationController.SendAnimationMenuEvent("Hide");
    }

    public override void ViewDidDisappear() {
        base.ViewDidDisappear();

        // Scanning is cancelled before the modal is dismissed, so a scan started here does not
        // keep capturing input after the view is gone.
        if (keyPressModalController != null) {
            cInput.CancelScanning();
            keyPressModalController.DismissModal(ButtonCallback.None);
        }

        this.navigationController.SendAnimationMenuEvent("Show");
    }

    /// <summary>
    /// The base version only plays the confirm sound. Overrides are expected to do the actual
    /// reset.
    /// </summary>
    public virtual void ResetInputsButtonPressed(BaseEventData eventData) {
        GUIAudioManager.SharedInstance.PlayConfirm();
    }

    public void OnCancel(BaseEventData eventData) {
        GUIAudioManager.SharedInstance.PlayCancel();

        this.navigationController.Pop();
    }

    /// <summary>
    /// Casts directly to PlayerAxisEventData, so any other event data type throws
    /// InvalidCastException. The move sound plays only when a Selectable neighbour exists in the
    /// pressed direction, so pushing against an edge stays silent.
    /// </summary>
    public void OnMove(BaseEventData eventData) {
        var axisEventData = (PlayerAxisEventData)eventData;

        if (axisEventData.moveDir == MoveDirection.Up) {
            Selectable selectedObject = axisEventData.sender.GetComponent<Selectable>();
            if (selectedObject != null && selectedObject.FindSelectableOnUp() != null) {
                GUIAudioManager.SharedInstance.PlayMove();
            }
        }
        else if (axisEventData.moveDir == MoveDirection.Down) {
            Selectable selectedObject = axisEventData.sender.GetComponent<Selectable>();
            if (selectedObject != null && selectedObject.FindSelectableOnDown() != null) {
                GUIAudioManager.SharedInstance.PlayMove();
            }
        }
        else if (axisEventData.moveDir == MoveDirection.Left) {
            Selectable selectedObject = axisEventData.sender.GetComponent<Selectable>();
            if (selectedObject != null && selectedObject.FindSelectableOnLeft() != null) {
                GUIAudioManager.SharedInstance.PlayMove();
            }
        }
        else if (axisEventData.moveDir == MoveDirection.Right) {
            Selectable selectedObject = axisEventData.sender.GetComponent<Selectable>();
            if (selectedObject != null && selectedObject.FindSelectableOnRight() != null) {
                GUIAudioManager.SharedInstance.PlayMove();
            }
        }
    }

    protected override void dismissModalEventHandler(GameObject sender, DismissModalEventArgs eventArgs) {
        base.dismissModalEventHandler(sender, eventArgs);

        // The check skips the layout refresh for a modal that is dismissed after the view is
        // hidden.
        if (visible) {
            this.updateButtonLayout();
        }
    }
}
