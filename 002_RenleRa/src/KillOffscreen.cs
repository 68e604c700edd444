/*
 * Kills the object once it has stayed offscreen for offscreenTimerLength seconds. Going offscreen
 * stops any running timer and starts a fresh CoroutineTimer, coming back onscreen stops it, and
 * when it fires the object takes damage equal to its health.
 */
using UnityEngine;

public class KillOffscreen : MonoBehaviour
{
	CoroutineTimer offscreenTimer;
	public float offscreenTimerLength = 8;

	void OnEnable()
	{
		GetComponent<ScreenVisibility>().OnscreenEvent += onscreenEventHandler;
		GetComponent<ScreenVisibility>().OffscreenEvent += offscreenEventHandler;
	}

	void OnDisable()
	{
		GetComponent<ScreenVisibility>().OnscreenEvent -= onscreenEventHandler;
		GetComponent<ScreenVisibility>().OffscreenEvent -= offscreenEventHandler;
	}

	private void onscreenEventHandler(ScreenVisibility sender)
	{
		if (offscreenTimer != null)
			offscreenTimer.Stop();
	}
	private void offscreenEventHandler(ScreenVisibility sender)
	{
		if (offscreenTimer != null)
			offscreenTimer.Stop();

		//Start the timer
		offscreenTimer = new CoroutineTimer(offscreenTimerLength);
		offscreenTimer.Start(gameObject, offscreenTimerFired);
	}

	private void offscreenTimerFired()
	{
		HealthAndDamageNew healthAndDamage = GetComponent<HealthAndDamageNew>();
		// Cleared first because the object is offscreen, where invincibleWhenOffscreen would make
		// Damage return without effect.
		healthAndDamage.invincibleWhenOffscreen = false;
		healthAndDamage.Damage(healthAndDamage.health, null);
	}
}
