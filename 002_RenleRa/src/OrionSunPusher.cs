/*
 * Push settings that OrionSunPusherReceiver reads from the collider it enters.
 */
using UnityEngine;

public class OrionSunPusher : MonoBehaviour {

	public float enterPushForce;
	public float stayPushForce;
	public bool zeroVelocityOnEnter;

}
