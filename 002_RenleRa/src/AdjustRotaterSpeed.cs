/*
 * Sets the speed and acceleration of the Rotater on the parent object, scaling each configured
 * value by that rotater's device factors and rounding to an int. Start applies the idle pair once.
 * After that, Update picks a pair every frame, but only when an EngineModuleController sits on
 * this object: charged first, then firing, then idle.
 */
using UnityEngine;

// Attach it to the deviceTransform object
// object variables are the outer rotater's.

public class AdjustRotaterSpeed : MonoBehaviour {
	public int rotateSpeed;
	public int acceleration;
	public int firingRotateSpeed;
	public int firingAcceleration;
	public int chargedRotateSpeed;
	public int chargedAcceleration;
	
	private Rotater rotater; // set automatically
	private EngineModuleController engineModuleController;
	private EngineChargeBulletLauncher engineChargeBulletLauncher;
	
	///////////////////
	/// Lifecycle
	///////////////////
	
	void Start () {
		// Expects a Rotater on the parent. Example: rotateSpeed 100 with deviceRotationSpeedFactor
		// 1.5 gives the rotater a speed of 150.
		rotater = transform.parent.gameObject.GetComponent<Rotater>();
		rotater.rotateSpeed = Mathf.RoundToInt(rotater.deviceRotationSpeedFactor * rotateSpeed);
		rotater.acceleration = Mathf.RoundToInt(rotater.deviceRotationAccelerationFactor * acceleration);
			
		if(GetComponent<EngineModuleController>() != null) {
			engineModuleController = GetComponent<EngineModuleController>();
		}
		
		if(GetComponent<EngineChargeBulletLauncher>() != null) {
			engineChargeBulletLauncher = GetComponent<EngineChargeBulletLauncher>();
		}
	}
	
	void Update () {
		// Adjusting the rotater for the engine only
		if(engineModuleController != null) {
			// The charged state outranks firing, so holding fire while charged keeps the charged
			// pair.
			if (engineChargeBulletLauncher != null && engineChargeBulletLauncher.charged) {
				rotater.rotateSpeed = Mathf.RoundToInt(chargedRotateSpeed * rotater.deviceRotationSpeedFactor);
				rotater.acceleration = Mathf.RoundToInt(chargedAcceleration * rotater.deviceRotationAccelerationFactor);
			}
			else {
				if (engineModuleController.inputFire) {
					rotater.rotateSpeed = Mathf.RoundToInt(firingRotateSpeed * rotater.deviceRotationSpeedFactor);
					rotater.acceleration = Mathf.RoundToInt(firingAcceleration * rotater.deviceRotationAccelerationFactor);
				}
				else {
					rotater.rotateSpeed = Mathf.RoundToInt(rotateSpeed * rotater.deviceRotationSpeedFactor);
					rotater.acceleration = Mathf.RoundToInt(acceleration * rotater.deviceRotationAccelerationFactor);
				}
			}
		}
	}
}
