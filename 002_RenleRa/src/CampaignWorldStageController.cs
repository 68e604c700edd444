/*
 * Lays out a horizontal strip of world backgrounds under the space background and slides that
 * strip to show one slot at a time. Slot 0 is the tutorial world and slot i+1 is campaign world i.
 * The list of locked overlays uses the same slot numbering. SetPosition either moves the strip at
 * once or starts the slide coroutine, which blocks UI navigation until it finishes and then raises
 * SlideTransitionEvent. PlayUnlockTransition chains three steps with timers: it creates an
 * overlay, slides to its slot, and plays the overlay's transition. The finish handler then
 * restores navigation, clears the slot and destroys the overlay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class SlideTransitionEvent : GameEvent {}

public class CampaignWorldStageController : MonoBehaviour {
	public GameObject spaceBackground;
	public GameObject lockedForeground;
	public GameObject computerScreen;

	private CoroutineWrapper slideBackgroundTransition;
	private List<LockedForegroundController> lockedForegroundControllers;
	private WorldManager worldManager;
	private Transform spaceBackgroundTransform;

	private static readonly float BackgroundOffset = 200F;
	private static readonly float TransitionTime = 0.5F;

	void Start () {
		worldManager = GameManager.SharedInstance.worldManager;

		spaceBackgroundTransform = spaceBackground.transform;

		GameObject background = Instantiate(worldManager.tutorialWorld.backgroundPrefab);
		background.transform.SetParent(spaceBackgroundTransform, false);
		background.transform.localPosition = new Vector3(-BackgroundOffset, 0, 0);

		// Capacity is one slot per world plus one for the tutorial, and the tutorial slot is
		// always null.
		lockedForegroundControllers = new List<LockedForegroundController>(worldManager.worlds.Length + 1);
		lockedForegroundControllers.Add(null);

		for (int i = 0; i < worldManager.worlds.Length; i++) {
			WorldSaveData previousWorldSave = null;

			// The first world has no previous save to check, so it never gets a locked overlay
			// here.
			if (i != 0) {
				previousWorldSave = SaveDataManager.SharedInstance.currentSaveSlot.campaignData.GetWorldData(worldManager.worlds[i-1].prefix, false);
			}

			background = Instantiate(worldManager.worlds[i].backgroundPrefab);
			background.transform.SetParent(spaceBackgroundTransform, false);
			// Backgrounds are spaced 200 apart going left: the tutorial is at -200, world 0 at
			// -(200*1+200) = -400, and world 1 at -600.
			background.transform.localPosition = new Vector3(-(BackgroundOffset * (i+1) + BackgroundOffset), 0, 0);

			// A world is shown locked only when the previous world's save exists and is not
			// completed. A null save leaves the slot unlocked.
			if (previousWorldSave != null && !previousWorldSave.IsWorldCompleted()) {
				GameObject foreground = generateLockedForeground(i);
				lockedForegroundControllers.Add(foreground.GetComponent<LockedForegroundController>());
			} else {
				lockedForegroundControllers.Add(null);
			}
		}
	}

	private GameObject generateLockedForeground(int index) {
		GameObject foreground = Instantiate(lockedForeground);
		foreground.transform.SetParent(spaceBackgroundTransform, false);
		// Uses the same x formula as the background for world index, so the overlay sits on top of
		// it.
		foreground.transform.localPosition = new Vector3(-(BackgroundOffset * (index+1) + BackgroundOffset), 0, 0);
		return foreground;
	}

	public void SetComputerScreenVisible(bool value) {
		computerScreen.GetComponent<Animator>().SetBool("Visible", value);
	}

	/// <summary>
	/// Here toValue is a world index, so +1 skips the tutorial slot. Empty slots do nothing.
	/// </summary>
	public void PlayLockedAnimation(int toValue) {
		LockedForegroundController lockedForegroundController = lockedForegroundControllers[toValue+1];
		if (lockedForegroundController != null) {
			lockedForegroundController.PlayLockedAnimation();
		}
	}

	public void PlayUnlockTransition(int toValue) {
		// Here toValue is a slot number. Values at or past the slot count are ignored.
		if (toValue < lockedForegroundControllers.Count) {
			lockedForegroundControllers[toValue] = generateLockedForeground(toValue - 1).GetComponent<LockedForegroundController>();
			// Waits one fade time, slides to the slot, then waits TransitionTime (the slide's own
			// duration) before playing the overlay's transition, so it starts after the slide
			// lands.
			CoroutineTimer.RunTimer(BlackScreenController.DefaultFadeTime, gameObject, () => {
				SetPosition(toValue, true);
				LockedForegroundController lockedForegroundController = lockedForegroundControllers[toValue];
				if (lockedForegroundController != null) {
					lockedForegroundController.TransitionHasFinishedEvent += this.UnlockTransitionHasFinishedEventHandler;
					CoroutineTimer.RunTimer(TransitionTime, gameObject, () => {
						// Navigation stays off during the unlock animation. The finish handler
						// turns it back on.
						EventSystem.current.sendNavigationEvents = false;
						lockedForegroundController.PlayTransition();
					});
				}
			});
		}
	}

	public void SetPosition(int toValue, bool animateTransition) {
		// A running slide has turned navigation off, so cancelling it must turn navigation back
		// on.
		if (slideBackgroundTransition != null) {
			slideBackgroundTransition.Cancel();
			slideBackgroundTransition = null;
			EventSystem.current.sendNavigationEvents = true;
		}
		if (animateTransition) {
			slideBackgroundTransition = this.StartCoroutineWrapper(slide(toValue));
		} else {
			// The strip's x is toValue*200+200, which cancels the target child's offset. For
			// example, slot 0 puts the strip at 200 to offset the tutorial at -200, and slot 1
			// puts it at 400 for world 0 at -400.
			spaceBackgroundTransform.position = new Vector3(toValue * BackgroundOffset + BackgroundOffset, spaceBackgroundTransform.position.y, spaceBackgroundTransform.position.z);
		}
	}

	private IEnumerator slide(int toValue) {
		float currentTime = 0;
		float fromValue = spaceBackgroundTransform.localPosition.x;
		EventSystem.current.sendNavigationEvents = false;
		while (currentTime < TransitionTime) {
			yield return 0;
			currentTime += Time.deltaTime;
			// Eases from the starting x toward the target over TransitionTime seconds, advancing
			// by frame time.
			var x = MathUtilities.EaseInOutQuadratic(currentTime, fromValue, toValue * BackgroundOffset + BackgroundOffset, TransitionTime);
			spaceBackgroundTransform.position = new Vector3(x ,spaceBackgroundTransform.position.y, spaceBackgroundTransform.position.z);
		}
		// Snaps to the exact target, because the last frame's time can pass TransitionTime.
		spaceBackgroundTransform.position = new Vector3(toValue * BackgroundOffset + BackgroundOffset, spaceBackgroundTransform.position.y, spaceBackgroundTransform.position.z);
		EventSystem.current.sendNavigationEvents = true;
		slideBackgroundTransition = null;
		EventManager.SharedInstance.Raise(new SlideTransitionEvent());
	}

	private void UnlockTransitionHasFinishedEventHandler(GameObject sender) {
		LockedForegroundController lockedForegroundController = sender.GetComponent<LockedForegroundController>();
		// The handler unsubscribes itself, so each subscription serves one transition.
		lockedForegroundController.TransitionHasFinishedEvent -= this.UnlockTransitionHasFinishedEventHandler;

		EventSystem.current.sendNavigationEvents = true;
		lockedForegroundControllers.Replace(lockedForegroundController, null);
		Destroy(sender);
	}
}
