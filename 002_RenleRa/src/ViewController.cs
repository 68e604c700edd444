/*
 * Base for navigable views: it tracks which control had focus and runs subclass per-frame logic
 * only while visible. It plays the view animation when appearing or disappearing and signals when
 * that transition finishes. ViewWillDisappear saves the focused object, and ViewDidAppear restores
 * it or falls back to the first enabled Selectable. The modal helpers block the navigation
 * controller, remember the sender for refocusing and hook dismissModalEventHandler, which undoes
 * both on dismissal.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class ViewController : UIController {

    public delegate void TransitionAnimationFinished(GameObject sender);
    /// <summary>
    /// Raised with this view's GameObject when the transition animation ends.
    /// </summary>
    public event TransitionAnimationFinished TransitionAnimationFinishedEvent;

    public NavigationController navigationController {
        get;
        set;
    }
    /// <summary>
    /// Object to focus again on ViewDidAppear or after a modal closes; when null, the first enabled
    /// Selectable is used.
    /// </summary>
    protected GameObject previousSelected;
    protected RectTransform selfRectTransform;
    protected ViewControllerContainer viewControllerContainer;

    protected override void Awake() {
        base.Awake();
        this.selfRectTransform = this.GetComponent<RectTransform>();
    }

    protected virtual void Start() {
        // navigationController must be assigned before Start runs, since its container is read
        // here.
        this.viewControllerContainer = this.navigationController.viewControllerContainer.GetComponent<ViewControllerContainer>();
    }

    protected virtual void Update() {
        // Subclasses override ViewControllerUpdate rather than Update, so their logic skips frames
        // while the view is hidden.
        if (this.visible) {
            this.ViewControllerUpdate();
        }
    }

    protected virtual void ViewControllerUpdate() {
    }

    /// <summary>
    /// Animation-event entry point that forwards to OnTransitionAnimationFinished.
    /// </summary>
    public void MecanimEvent_OnTransitionAnimationFinished() {
        this.OnTransitionAnimationFinished();
    }

    public void OnTransitionAnimationFinished() {
        if (this.TransitionAnimationFinishedEvent != null) {
            this.TransitionAnimationFinishedEvent(this.gameObject);
        }
    }

    // #### VISIBILITY METHODS ####

    public override void ViewWillAppear() {
        if (this.animator != null) {
            this.animator.Play(this.viewControllerAnimationState);
        }
    }

    public override void ViewDidAppear() {
        // Re-enables the navigation events that ViewWillDisappear switched off.
        EventSystem.current.sendNavigationEvents = true;

        GameObject selectedObject;
        if (this.previousSelected != null) {
            selectedObject = this.previousSelected;
        }
        else {
            selectedObject = UIController.FindFirstEnabledSelectable(this.gameObject);
        }

        this.setSelected(selectedObject);
    }

    public override void ViewWillDisappear() {
        // Focus is captured before navigation events go off, so returning to this view restores
        // the control that was left.
        this.previousSelected = EventSystem.current.currentSelectedGameObject;
        EventSystem.current.sendNavigationEvents = false;

        if (this.animator != null) {
            this.animator.Play(this.viewControllerAnimationState);
        }
    }

    // #### HELPER METHODS ####

    protected EventTrigger.Entry createEventTriggerEntry(UnityAction<BaseEventData> action, EventTriggerType triggerType) {
        EventTrigger.TriggerEvent triggerEvent = new EventTrigger.TriggerEvent();
        // Wraps the action in a new TriggerEvent so it can be added to an EventTrigger for the
        // given trigger type.
        triggerEvent.AddListener((eventData) => { action(eventData); } );

        return new EventTrigger.Entry{
            callback = triggerEvent,
            eventID = triggerType
        };
    }

    // #### LOCALIZATION METHODS ####

    protected string localize(string key) {
        return Localizer.SharedInstance.GetStringValue(key);
    }

    protected string localize(string key, string arg0) {
        // arg0 is itself a key: both are localized, and arg0's text fills {0} in the key's text.
        return String.Format(this.localize(key), this.localize(arg0));
    }

    protected string localize(string key, string[] args) {
        // Unlike the single-argument version, the args are inserted as given, without localizing
        // them.
        return String.Format(this.localize(key), args);
    }

    // #### LAYOUT METHODS ####

    protected void overrideViewControllerContainerLayout() {
        // Cancels the container's vertical shift: a container moved to y 320 puts this view at
        // -320.
        this.selfRectTransform.anchoredPosition = new Vector2(0f, -this.viewControllerContainer.calculatedAnchoredPosition.y);
    }

    // #### MODAL METHODS ####

    protected ModalController showModalMessage(GameObject buttonSender, string messageText) {

        // Input stays blocked until dismissModalEventHandler re-enables it.
        navigationController.SetInteractable(false);

        this.previousSelected = buttonSender;

        ModalController result = Singleton<ModalManager>.SharedInstance.ShowModalMessage(buttonSender, messageText);
        // The handler is attached per modal and removes itself on dismissal.
        result.DismissModalEvent += dismissModalEventHandler;

        return result;
    }

    protected ModalController showModalOneButton(GameObject buttonSender, string messageText, string confirmText) {

        navigationController.SetInteractable(false);

        this.previousSelected = buttonSender;

        ModalController result = Singleton<ModalManager>.SharedInstance.ShowModalOneButton(buttonSender, messageText, confirmText);
        result.DismissModalEvent += dismissModalEventHandler;

        return result;
    }

    protected ModalController showModalTwoButton(GameObject buttonSender, string messageText, string confirmText, string cancelText) {

        navigationController.SetInteractable(false);

        this.previousSelected = buttonSender;

        ModalController result = Singleton<ModalManager>.SharedInstance.ShowModalTwoButton(buttonSender, messageText, confirmText, cancelText);
        result.DismissModalEvent += dismissModalEventHandler;

        return result;
    }

    protected virtual void dismissModalEventHandler(GameObject sender, DismissModalEventArgs eventArgs) {
        // Detaching first means each show call's subscription lasts for exactly one dismissal.
        sender.GetComponent<ModalController>().DismissModalEvent -= dismissModalEventHandler;

        navigationController.SetInteractable(true);

        if (this.previousSelected != null) {
            this.setSelected(this.previousSelected);
        }
        else {
            this.setSelected(UIController.FindFirstEnabledSelectable(this.gameObject));
        }
    }
}
