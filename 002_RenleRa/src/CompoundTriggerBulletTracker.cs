/*
 * Cancels damage from bullets and blast radii that carry CheckForCompoundTriggerBulletTracker
 * while they are tracked against this object. A damage event whose source is tracked has its
 * damage added back to health. trackedObjects maps each such object to an overlap count. Entering
 * a trigger adds one and restarts a timeout; exiting subtracts one and drops the entry at zero.
 * The timeout also drops the entry if no new enter arrives in time.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CompoundTriggerBulletTracker : MonoBehaviour
{
	private HealthAndDamageNew healthAndDamage;
	private Dictionary<GameObject, TrackedObjectInfo> trackedObjects = new Dictionary<GameObject, TrackedObjectInfo>();

	private void OnEnable()
	{
		GetComponent<HealthAndDamageNew>().DamageEvent += damageEventHandler;
	}
	
	private void OnDisable()
	{
		GetComponent<HealthAndDamageNew>().DamageEvent -= damageEventHandler;
	}

	private void Awake()
	{
		healthAndDamage = GetComponent<HealthAndDamageNew>();
	}

	private void OnTriggerEnter(Collider other)
	{
		// Need to make sure this object is something that is custom-handling compound trigger bullets.
		if (other.CompareTags("Bullet", "BlastRadius") && other.GetComponent<CheckForCompoundTriggerBulletTracker>() != null)
		{
			TrackedObjectInfo objectInfo;
			// The first overlap creates the entry; later overlaps through other child colliders
			// reuse it.
			if (!trackedObjects.TryGetValue(other.gameObject, out objectInfo))
			{
				objectInfo = new TrackedObjectInfo(other.gameObject, gameObject, timerCallbackEvent);
				trackedObjects.Add(other.gameObject, objectInfo);
			}

			// For example, a bullet touching two child colliders reaches a count of 2 and needs
			// two exits before it is removed.
			objectInfo.currentNumberOfCollisions++;
			// Each enter restarts the timeout, so the entry is removed that long after the most
			// recent enter, even if the count is still positive.
			objectInfo.ResetTimer();
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.CompareTags("Bullet", "BlastRadius") && other.GetComponent<CheckForCompoundTriggerBulletTracker>() != null)
		{
			TrackedObjectInfo objectInfo;
			if (trackedObjects.TryGetValue(other.gameObject, out objectInfo))
			{
				objectInfo.currentNumberOfCollisions--;
				if (objectInfo.currentNumberOfCollisions <= 0)
				{
					trackedObjects.Remove(other.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// True while the object is in trackedObjects, that is, between its first enter and either its
	/// last exit or the timeout.
	/// </summary>
	public bool ShouldIgnore(GameObject ignoreGameObject)
	{
		return trackedObjects.ContainsKey(ignoreGameObject);
	}

	private void damageEventHandler(GameObject sender, DamageEventArgs eventArgs)
	{
		TrackedObjectInfo objectInfo;
		if (eventArgs.other != null && trackedObjects.TryGetValue(eventArgs.other, out objectInfo))
		{
			// Adds the reported damage back to health for sources that are still tracked.
			healthAndDamage.health += eventArgs.damage;
		}
	}

	private void timerCallbackEvent(TrackedObjectInfo info)
	{
		trackedObjects.Remove(info.trackedObject);
	}

	private class TrackedObjectInfo
	{
		/// <summary>
		/// Timeout length passed to each entry's CoroutineTimer.
		/// </summary>
		private static readonly float TrackedObjectTimeOutLength = 1f;

		public int currentNumberOfCollisions;
		public GameObject trackedObject;

		private CoroutineTimer timer;
		private GameObject timerCallbackGameObject;
		private Action<TrackedObjectInfo> timerCallback;

		public TrackedObjectInfo(GameObject trackedObject, GameObject timerCallbackGameObject, Action<TrackedObjectInfo> timerCallback)
		{
			this.trackedObject = trackedObject;
			this.timerCallbackGameObject = timerCallbackGameObject;
			this.timerCallback = timerCallback;
		}

		public void ResetTimer()
		{
			// The timer is created on the first reset and reused after that.
			if (timer == null)
			{
				timer = new CoroutineTimer(TrackedObjectTimeOutLength);
			}

			if (timer.Running)
			{
				timer.Stop();
			}
			// Runs on the tracker's GameObject and hands this entry back, so the tracker can
			// remove it by its trackedObject key.
			timer.Start(timerCallbackGameObject, () => { timerCallback(this); });
		}
	}
}
