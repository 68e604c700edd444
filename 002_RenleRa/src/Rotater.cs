/*
 * Turns a station's rotating part toward a stick direction on each physics step, and can also tilt
 * or turn the ship. Input arrives through inputMoveDirection. FixedUpdate converts it to an angle,
 * picks a rotation direction that is biased by the module's angle limits, and rotates either the
 * module's rotationObject or this transform. When acceleration is nonzero, the step is scaled by a
 * ramping factor. FixedUpdate reads moduleController, so SetModuleController must be called before
 * the first physics step.
 */
using UnityEngine;

public class Rotater : MonoBehaviour {
	
	public enum StationType
	{
		Turret,
		Shield,
		Engine
	}
	public StationType currentStation;
	public int rotateSpeed = 50;
	public float acceleration;

	public float deviceRotationSpeedFactor = 1;
	public float deviceRotationAccelerationFactor = 1;

	public float rotateShip;

	private float rotation;
	private float shipRotation;

	public Vector3 inputMoveDirection { get; set; }

	public float currentAngle;

	private Transform shipTransform;
	private Transform rotationTransform;
	
	private float switchTime;

	private float transition;

	private float accelFactor;
	private float rotateShipFactor;

	private ShipController shipController;

	public float shipRotationStrength = .5f;

	public bool rotatorRotatesShip;

	public float deviceMinimumRotateSpeed;

	public float shipRotationThreshold;

	ModuleController moduleController;

	bool tinyTweak;

	bool dontRotate;

	void Start () {
		GameObject shipGameObject = GameObject.FindWithTag("Ship");
		shipTransform = shipGameObject.GetComponent<Transform>();
		shipController = shipGameObject.GetComponent<ShipController>();

		// Each rotater that turns the ship adds one to the ship's rotatedByOutsideSource counter.
		if (rotatorRotatesShip) {
			shipController.rotatedByOutsideSource++;
		}
	}

	void FixedUpdate () {
		// set the rotationTransform based on whether or not a rotationObject has been specified
		
		rotationTransform = moduleController.rotationProperties.rotationObject != null ?  moduleController.rotationProperties.rotationObject.transform : transform;

		currentAngle = rotationTransform.eulerAngles.z;

		rotation = 0;
		
		// The block also runs with no input while accelFactor is nonzero, so the factors can decay
		// back to zero.
		if (inputMoveDirection != Vector3.zero || accelFactor != 0) {

			dontRotate = false;

			float currentLocalAngle = rotationTransform.localRotation.eulerAngles.z;

		  	Vector3 thisVec3 = inputMoveDirection;
			Vector2 thisVector = new Vector2(0,1);
			Vector2 thatVector = new Vector2(thisVec3.x, thisVec3.y);
			// Vector2.Angle is unsigned (0 to 180). The cross product z equals -x, so a rightward
			// input (1,0) gives 90 and a leftward input (-1,0) gives 270.
			float inputAngle = Vector2.Angle(thisVector, thatVector);
			Vector3 cross = Vector3.Cross(thisVector, thatVector);
			if (cross.z > 0) {
				inputAngle = 360 - inputAngle;
			} 

			// Clockwise angle difference

			float angleDiff1 = inputAngle - currentAngle;
			// Both differences are wrapped into the range 0 to 360. For example, input 90 and
			// current angle 350 give diff1 100 and diff2 260.
			if (angleDiff1 < 0) {
				angleDiff1 += 360;
			}

			// Counter-clockwise angle difference
			
			float angleDiff2 = currentAngle - inputAngle;
			if (angleDiff2 < 0) {
				angleDiff2 += 360;
			}

			ModuleRotationProperties rotProp = moduleController.rotationProperties;
			// An angle limit set to Infinity means the module can rotate freely, with no limits.
			if (rotProp.minRotationAngle != Mathf.Infinity && rotProp.maxRotationAngle != Mathf.Infinity) {

				float add1 = 0;
				float add2 = 0;

				// Within extraAngle of the max limit, diff2 is inflated by twice extraAngle, which
				// favours positive rotation. Within extraAngle of the min limit, diff1 is inflated
				// instead.
				if (currentLocalAngle > rotProp.maxRotationAngle - rotProp.extraAngle && currentLocalAngle < rotProp.maxRotationAngle) {
					add2 = rotProp.extraAngle*2;
				} else if (currentLocalAngle > rotProp.minRotationAngle && currentLocalAngle < rotProp.minRotationAngle + rotProp.extraAngle) {
					add1 = rotProp.extraAngle*2;
				}

				angleDiff1 += add1;
				angleDiff2 += add2;

			}

			// Ties rotate positively. The speed is at least deviceMinimumRotateSpeed, so a speed
			// of 50 at a deltaTime of 0.02 turns 1 degree per step.
			if (angleDiff1 <= angleDiff2) {
				rotation = Mathf.Max(rotateSpeed, deviceMinimumRotateSpeed) * Time.deltaTime;
			} else {
				rotation = -Mathf.Max(rotateSpeed, deviceMinimumRotateSpeed) * Time.deltaTime;
			}

			float angleDiffUncorrected = inputAngle - currentAngle;
			
			// The uncorrected difference does not wrap, so a current angle of 359 and an input of
			// 1 do not count as close.
			if (Mathf.Abs(angleDiffUncorrected) < 3) {
				tinyTweak = true;
			} else {
				tinyTweak = false;
			}

			if (acceleration != 0) {
			float shipTiltFactor = 0.5f;
			
			// With no input, rotation is forced to 0 so that the decay branch below runs.
			if (inputMoveDirection == Vector3.zero) {
				rotation = 0;
			} 

			// accelFactor ramps by acceleration × deltaTime and rotateShipFactor at half that
			// rate. With acceleration 2 and deltaTime 0.02, accelFactor reaches 1 after 25 steps.
			// When rotation is 0, both factors decay toward zero without crossing it.
			if (rotation > 0) {
					accelFactor += acceleration * Time.deltaTime;
					rotateShipFactor += acceleration * shipTiltFactor * Time.deltaTime;
				} else if (rotation < 0) {
					accelFactor -= acceleration * Time.deltaTime;
					rotateShipFactor -= acceleration * shipTiltFactor * Time.deltaTime;
				} else if (rotation == 0) {

					if (accelFactor > 0) {
						accelFactor -= acceleration * Time.deltaTime;
						if (accelFactor < 0) {
							accelFactor = 0;
						}
					} else if (accelFactor < 0) {
						accelFactor += acceleration * Time.deltaTime;
						if (accelFactor > 0) {
							accelFactor = 0;
						}
					}

					if (rotateShipFactor > 0) {
						rotateShipFactor -= acceleration * shipTiltFactor * Time.deltaTime;
						if (rotateShipFactor < 0) {
							rotateShipFactor = 0;
						}
					} else if (rotateShipFactor < 0) {
						rotateShipFactor += acceleration * shipTiltFactor * Time.deltaTime;
						if (rotateShipFactor > 0) {
							rotateShipFactor = 0;
						}
					}
				}

				accelFactor = Mathf.Clamp(accelFactor, -1, 1);
				rotateShipFactor = Mathf.Clamp(rotateShipFactor, -1, 1);

				// Accel
				rotation = Mathf.Max(rotateSpeed, deviceMinimumRotateSpeed) * Time.deltaTime;
				

				rotation *= accelFactor;

			} else {
				// Without acceleration, any leftover factor is cleared so that it cannot affect
				// later steps.
				if (!Mathf.Approximately(accelFactor, 0)) {
					accelFactor = 0;
				}
				
			}
			
			if (tinyTweak == true) {
				rotation *= 0.01f;
			}
			if (rotProp.minRotationAngle != Mathf.Infinity && rotProp.maxRotationAngle != Mathf.Infinity) {	
				// The step is skipped when the resulting local angle would land strictly between
				// min + extraAngle and max − extraAngle.
				if (currentLocalAngle + rotation > rotProp.minRotationAngle + rotProp.extraAngle && currentLocalAngle + rotation < rotProp.maxRotationAngle - rotProp.extraAngle) {
					dontRotate = true;
				}
			}
			if (!dontRotate) {
				
				rotationTransform.Rotate(new Vector3(0,0,rotation));	
			}	

			if (currentStation == StationType.Engine) {
				if (shipController.allowEngineToRotateShip) {
					// The ship's Euler angles are set outright to z = -rotateShip ×
					// rotateShipFactor, which also sets x and y to 0.
					shipTransform.eulerAngles = Vector3.forward*rotateShipFactor*-rotateShip;	
				}

			} 
		} 

		if (rotatorRotatesShip && TimeManager.timeScaleActive) {

			rotationTransform = moduleController.rotationProperties.rotationObject != null ?  moduleController.rotationProperties.rotationObject.transform : transform;
			// The sum rotZ + 180 − shipZ lies between -180 and 540. Values at or below 0 get 360
			// added, then the next lines shift and wrap the result into the range -180 to 180. For
			// example, a module at 90 and a ship at 0 give -90.
			float desiredShipAngle = rotationTransform.rotation.eulerAngles.z + 180 - shipTransform.rotation.eulerAngles.z > 0 ? rotationTransform.rotation.eulerAngles.z + 180 - shipTransform.rotation.eulerAngles.z: rotationTransform.rotation.eulerAngles.z + 180 - shipTransform.rotation.eulerAngles.z + 360;
			
			desiredShipAngle -= 360;
			
			if (desiredShipAngle > 180) {
				desiredShipAngle -= 360;
			}
			else if (desiredShipAngle < -180) {
				desiredShipAngle += 360;
			}
			
			// The ship turns by the desired angle × shipRotationStrength, and the module turns
			// back by the same amount, so the module keeps its world heading. Differences at or
			// below shipRotationThreshold are ignored.
			if (Mathf.Abs(desiredShipAngle) > shipRotationThreshold) {
				shipTransform.Rotate(new Vector3(0,0,desiredShipAngle * shipRotationStrength));
				rotationTransform.Rotate(new Vector3(0,0,-desiredShipAngle * shipRotationStrength));	
			}
		}

	}

	public void SetModuleController(ModuleController newModuleController) {
		// When both the old and new modules have a rotationObject, the old world rotation is
		// copied to the new one. On the first call only the reference is stored.
		if (moduleController != null 
		    && moduleController.rotationProperties.rotationObject != null 
		    && newModuleController.rotationProperties.rotationObject != null) {
			newModuleController.rotationProperties.rotationObject.transform.rotation 
				= moduleController.rotationProperties.rotationObject.transform.rotation; // transfer the current rotation status to the next module
		}
		moduleController = newModuleController;
	}
}
