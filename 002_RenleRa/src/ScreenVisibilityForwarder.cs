/*
 * Relays this object's renderer visibility callbacks to a ScreenVisibility that can sit on another
 * object.
 */
using UnityEngine;

public class ScreenVisibilityForwarder : MonoBehaviour {
	public ScreenVisibility screenVisibility;

	void OnBecameVisible() {
		screenVisibility.OnBecameVisible();
	}

	void OnBecameInvisible() {
		screenVisibility.OnBecameInvisible();
	}
}
