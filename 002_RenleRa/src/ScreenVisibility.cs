/*
 * Tracks whether this object is on screen and raises onscreen and offscreen events. It can also
 * destroy the object after it has spent a set time off screen. The visibility callbacks only set
 * flags, and the events fire from the next Update.
 */
using UnityEngine;

public class ScreenVisibility : MonoBehaviour {
	public static readonly float OffscreenLifetimeInfinite = float.PositiveInfinity;

	public float offscreenLifetime = float.PositiveInfinity;

	public bool visible { get; private set; }


	private float offscreenTimer = 0.0f;
	
	/// <summary>
	/// These flags defer event delivery to Update, so handlers run in the normal frame loop rather
	/// than inside the visibility callback.
	/// </summary>
	private bool triggerOnscreenEvent = false;
	private bool triggerOffscreenEvent = false;
	
	public delegate void OnscreenEventHandler(ScreenVisibility sender);
	public event OnscreenEventHandler OnscreenEvent;
	
	public delegate void OffscreenEventHandler(ScreenVisibility sender);
	public event OffscreenEventHandler OffscreenEvent;
	
	void Update() {
		if (triggerOnscreenEvent) {
			triggerOnscreenEvent = false;
			
			if (OnscreenEvent != null) {
				OnscreenEvent(this);
			}
		}
		
		if (triggerOffscreenEvent) {
			triggerOffscreenEvent = false;
			
			if (OffscreenEvent != null) {
				OffscreenEvent(this);
			}
		}
		
		// Visible starts false, so an object that never becomes visible is timed from its first
		// Update. The timer resets only in OnBecameVisible.
		if (!visible) {
			offscreenTimer += Time.deltaTime;

			// With infinity the object is never destroyed. With 3, it is destroyed on the first
			// Update where the accumulated offscreen time passes 3 seconds.
			if (offscreenLifetime != OffscreenLifetimeInfinite && offscreenTimer > offscreenLifetime) {
				Destroy(gameObject);
			}
		}
	}

	public void OnBecameVisible() {
		visible = true;

		offscreenTimer = 0.0f;

		triggerOnscreenEvent = true;
	}

	public void OnBecameInvisible() {
		visible = false;

		triggerOffscreenEvent = true;
	}
}
