/*
 * Keeps a stack of view controller objects, instantiated under a container, and animates moving
 * between them. Each transition step subscribes a handler to a view's
 * TransitionAnimationFinishedEvent, and the handler unsubscribes itself when the animation ends.
 * Push starts the old top's disappear animation and pushes the new view hidden; the new view only
 * appears once that animation finishes. Pop removes the top at once, destroys it after its
 * disappear animation, and then shows the new top. Popping the last view instead sends a close
 * request, which tears down the whole stack and notifies MenuEvent listeners. Interactability is a
 * counter applied to a CanvasGroup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public static class ViewControllerAnimationState {
	public static readonly string ScaleIn = "ViewControllerScaleIn";
	public static readonly string ScaleOut = "ViewControllerScaleOut";
	public static readonly string FadeIn = "ViewControllerFadeIn";
	public static readonly string FadeOut = "ViewControllerFadeOut";
}

public class NavigationController : MonoBehaviour {
	public delegate void MenuEventHandler(GameObject sender, MenuEventArgs eventArgs);
	public event MenuEventHandler MenuEvent;

	public GameObject viewControllerContainer;
	private Transform viewControllerContainerTransform;
	private Stack<GameObject> viewControllerGoStack = new Stack<GameObject>();

	/// <summary>
	/// Starts true. Awake resets it when an existing CanvasGroup is interactable.
	/// </summary>
	private CountedBoolean interactable = new CountedBoolean(true);

	void Awake() {
		setupInteractability();
		viewControllerContainerTransform = viewControllerContainer.transform;
	}

	void Start () {}

	void OnDestroy() {
		// Destroys views still on the stack when the navigation controller goes away.
		foreach (GameObject viewControllerGo in viewControllerGoStack) {
			Destroy(viewControllerGo);
		}
	}

	// MARK: - View controller stack management.
	public int stackCount {
		get {
			return viewControllerGoStack.Count;
		}
	}

	public GameObject Peek() {
		return viewControllerGoStack.Peek();
	}

	public GameObject Push(GameObject viewControllerPrefab) {
		return Push(viewControllerPrefab, null);
	}

	public GameObject Push(GameObject viewControllerPrefab, Action<GameObject> instantiatedViewControllerAction) {
		return Push(viewControllerPrefab, instantiatedViewControllerAction, ViewControllerAnimationState.FadeOut, ViewControllerAnimationState.ScaleIn);
	}

	public GameObject Push(GameObject viewControllerPrefab, Action<GameObject> instantiatedViewControllerAction, string willDisappearTransition, string willAppearTransition) {
		GameObject viewControllerGo;

		if (viewControllerGoStack.Count > 0) {
			ViewController topViewController = viewControllerGoStack.Peek().GetComponent<ViewController>();
			// The new view is shown from PushViewWillDisappearEventHandler once this animation
			// ends.
			topViewController.TransitionAnimationFinishedEvent += this.PushViewWillDisappearEventHandler;
			topViewController.viewControllerAnimationState = willDisappearTransition;
			topViewController.ViewWillDisappear();

			viewControllerGo = Instantiate(viewControllerPrefab);
			viewControllerGo.transform.SetParent(viewControllerContainerTransform, false);

			if (instantiatedViewControllerAction != null) {
				instantiatedViewControllerAction(viewControllerGo);
			}

			ViewController viewController = viewControllerGo.GetComponent<ViewController>();
			viewController.navigationController = this;
			viewController.viewControllerAnimationState = willAppearTransition;

			viewControllerGoStack.Push(viewControllerGo);
			// The new view is pushed before the old top finishes, so the handler's Peek finds it.
			// It stays hidden until then.
			viewController.visible = false;
		} else {
			viewControllerGo = Instantiate(viewControllerPrefab);
			viewControllerGo.transform.SetParent(viewControllerContainerTransform, false);

			if (instantiatedViewControllerAction != null) {
				instantiatedViewControllerAction(viewControllerGo);
			}

			ViewController viewController = viewControllerGo.GetComponent<ViewController>();
			viewController.navigationController = this;
			viewController.viewControllerAnimationState = willAppearTransition;

			viewControllerGoStack.Push(viewControllerGo);
			// With an empty stack there is nothing to animate out, so the view appears at once.
			viewController.TransitionAnimationFinishedEvent += this.ViewWillAppearEventHandler;
			viewController.visible = true;
			viewController.ViewWillAppear();
		}
		return viewControllerGo;

	}

	public void Pop() {
		Pop(ViewControllerAnimationState.ScaleOut, ViewControllerAnimationState.FadeIn);
	}

	public void Pop(string willDisappearTransition, string willAppearTransition) {
		if (viewControllerGoStack.Count > 1) {
			ViewController topViewController = viewControllerGoStack.Peek().GetComponent<ViewController>();
			topViewController.TransitionAnimationFinishedEvent += this.PopViewWillDisappearEventHandler;
			topViewController.viewControllerAnimationState = willDisappearTransition;
			topViewController.ViewWillDisappear();

			// The popped view is destroyed later by its handler, once its disappear animation
			// ends. It is removed now so that Peek returns the view to return to.
			viewControllerGoStack.Pop();

			ViewController previousViewController = viewControllerGoStack.Peek().GetComponent<ViewController>();
			previousViewController.viewControllerAnimationState = willAppearTransition;
		} else {
			// With one view or fewer, popping closes the whole menu instead.
			SendCloseMenuEvent(willDisappearTransition);
		}
	}

	void PushViewWillDisappearEventHandler(GameObject sender) {
		ViewController senderViewController = sender.GetComponent<ViewController>();
		senderViewController.TransitionAnimationFinishedEvent -= this.PushViewWillDisappearEventHandler;
		senderViewController.visible = false;
		senderViewController.ViewDidDisappear();

		ViewController nextViewController = viewControllerGoStack.Peek().GetComponent<ViewController>();
		nextViewController.TransitionAnimationFinishedEvent += this.ViewWillAppearEventHandler;
		nextViewController.visible = true;
		nextViewController.ViewWillAppear();
	}

	void PopViewWillDisappearEventHandler(GameObject sender) {
		ViewController senderViewController = sender.GetComponent<ViewController>();
		senderViewController.TransitionAnimationFinishedEvent -= this.PopViewWillDisappearEventHandler;
		senderViewController.visible = false;
		senderViewController.ViewDidDisappear();
		Destroy(senderViewController.gameObject);

		ViewController nextViewController = viewControllerGoStack.Peek().GetComponent<ViewController>();
		nextViewController.TransitionAnimationFinishedEvent += this.ViewWillAppearEventHandler;
		nextViewController.visible = true;
		nextViewController.ViewWillAppear();
	}

	void CloseMenuViewWillDisappearEventHandler(GameObject sender) {
		ViewController senderViewController = sender.GetComponent<ViewController>();
		senderViewController.TransitionAnimationFinishedEvent -= this.CloseMenuViewWillDisappearEventHandler;

		// The count is copied first because popping changes it during the loop.
		int stackCount = viewControllerGoStack.Count;
		for (int i = 0; i < stackCount; i++) {
			senderViewController = viewControllerGoStack.Peek().GetComponent<ViewController>();
			senderViewController.visible = false;
			viewControllerGoStack.Pop();
			Destroy(senderViewController.gameObject);
		}
		if (MenuEvent != null) {
			MenuEvent(sender, new MenuEventArgs(MenuEventArgs.EventType.CloseMenuEvent));
		}
	}

	void ViewWillAppearEventHandler(GameObject sender) {
		ViewController senderViewController = sender.GetComponent<ViewController>();
		senderViewController.TransitionAnimationFinishedEvent -= this.ViewWillAppearEventHandler;
		senderViewController.ViewDidAppear();
	}

	// MARK: - Control interactability
	public bool isInteractable {
		get {
			return interactable;
		}
	}

	/// <summary>
	/// Each call moves the counter one step instead of setting it. A CanvasGroup is added if
	/// missing, and its interactable state then re-seeds the counter.
	/// </summary>
	public void SetInteractable(bool value) {
		CanvasGroup canvasGroup = this.GetComponent<CanvasGroup>();
		if (canvasGroup == null) {
			canvasGroup = gameObject.AddComponent<CanvasGroup>();
			setupInteractability();
		}
		if (value) {
			interactable++;
		} else {
			interactable--;
		}
		// The counter's bool conversion decides the canvas group's interactable flag.
		canvasGroup.interactable = interactable;
	}

	public void SendCloseMenuEvent(string viewControllerAnimationState) {
		// Without listeners nothing happens, and the top view is neither animated nor removed.
		if (MenuEvent != null) {
			ViewController topViewController = viewControllerGoStack.Peek().GetComponent<ViewController>();
			topViewController.TransitionAnimationFinishedEvent += this.CloseMenuViewWillDisappearEventHandler;
			topViewController.viewControllerAnimationState = viewControllerAnimationState;
			topViewController.ViewWillDisappear();
			// Listeners get a FadeOut trigger while the top view starts disappearing. The close
			// event follows from CloseMenuViewWillDisappearEventHandler after the animation.
			MenuEvent(topViewController.gameObject, new MenuEventArgs(MenuEventArgs.EventType.AnimationMenuEvent, "FadeOut"));
		}
	}

	public void SendAnimationMenuEvent(string animationTrigger) {
		if (MenuEvent != null) {
			MenuEvent(gameObject, new MenuEventArgs(MenuEventArgs.EventType.AnimationMenuEvent, animationTrigger));
		}
	}

	void setupInteractability() {
		CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
		if (canvasGroup != null && canvasGroup.interactable) {
			interactable.ResetToSingleTrue();
		}
	}
}
