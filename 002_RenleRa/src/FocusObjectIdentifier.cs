/*
 * Holds a reference to a GameObject meant as a camera focus.
 */
using UnityEngine;

public class FocusObjectIdentifier : MonoBehaviour {
	public GameObject cameraFocusObject;
}
