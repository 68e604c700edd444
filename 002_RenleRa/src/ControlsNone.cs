/*
 * Component with no fields whose Start, Update and setCrewman do nothing.
 */
using UnityEngine;

public class ControlsNone : MonoBehaviour {

	void Start () {
	}

	void Update () {
	}

	void setCrewman () {
	}
}
