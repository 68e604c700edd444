/*
 * Starts fireTimer in Start with fire as its callback, which calls Fire(0) on every cannon in
 * cannonControllers.
 */
using UnityEngine;

public class MetalBeamBuzzsawBulletCannonController : MonoBehaviour {
	public CannonController[] cannonControllers;
	public CoroutineTimer fireTimer;

	void Start () {
		fireTimer.Start(gameObject, fire);
	}

	void fire () {
		foreach (CannonController cc in cannonControllers) {
			cc.Fire(0);
		}
	}
}
