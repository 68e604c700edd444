/*
 * Shows an indicator image that persists across scenes while user data is being written, driven by
 * began-writing and ended-writing events. Each began event increments a counter and each ended
 * event decrements it. While the counter tests true, the image is enabled and any pending hide
 * timer is stopped. When it tests false, a timer built from MinimumDismissalTime starts, and its
 * callback hides the image, so a write that begins before the callback fires keeps the indicator
 * shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiskActivityIndicator : Singleton<DiskActivityIndicator>
{
	private static readonly float MinimumDismissalTime = 1.5f;

	private CountedBoolean visibleCount;
	private Image animatedIndicator;
	private CoroutineTimer endTimer = new CoroutineTimer(MinimumDismissalTime);

	private void OnEnable()
	{
		EventManager.SharedInstance.AddListener<UserDataBeganWritingEvent>(userDataBeganWritingEventHandler);
		EventManager.SharedInstance.AddListener<UserDataEndedWritingEvent>(userDataEndedWritingEventHandler);
	}

	private void OnDisable()
	{
		EventManager.SharedInstance.RemoveListener<UserDataBeganWritingEvent>(userDataBeganWritingEventHandler);
		EventManager.SharedInstance.RemoveListener<UserDataEndedWritingEvent>(userDataEndedWritingEventHandler);
	}

	private void Awake()
	{
		DontDestroyOnLoad(gameObject); //prevent instance from being destroyed at scene changes

		// Only the first Image found on this object or its children is toggled.
		animatedIndicator = GetComponentInChildren<Image>();
	}

	private void userDataBeganWritingEventHandler(UserDataBeganWritingEvent e)
	{
		visible = true;
	}

	private void userDataEndedWritingEventHandler(UserDataEndedWritingEvent e)
	{
		visible = false;
	}

#pragma warning disable 0168
	private bool visible
	{
		get { return visibleCount; }
		set
		{
			if(value)
			{
				visibleCount++;
			}
			else
			{
				visibleCount--;
			}

			if(visibleCount)
			{
				animatedIndicator.enabled = true;

				// Stopping the timer here cancels a pending hide, so back-to-back writes do not
				// make the image flicker off.
				if(endTimer.Running)
				{
					endTimer.Stop();
				}
			}
			else if(!endTimer.Running)
			{
				// StartUnscaled is used so the delayed hide still runs when game time is scaled or
				// paused.
				endTimer.StartUnscaled(gameObject, () =>
					{
						animatedIndicator.enabled = false;
					});
			}
		}
	}
}
#pragma warning restore
