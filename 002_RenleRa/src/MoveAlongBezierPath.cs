/*
 * Moves the object along a BezierPath curve by curve on each physics step. The distance per step
 * is speed times the step, using either a fixed speed or a SpeedFunction evaluated at the current
 * progress. The MoveAlongPath overloads reset the movement state, then store the path, the speed
 * source, the alignment flag and the handler. updateMovement adds to the distance covered on the
 * current curve and advances to later curves once that distance passes a curve's approximate
 * length. It then turns the per-step distance into a curve parameter to place and orient the
 * object. Passing the end of the last curve resets the state and calls the handler.
 */
using UnityEngine;

public class MoveAlongBezierPath : MonoBehaviour {
	public delegate float SpeedFunction (float progress);

	private BezierPath currentPath;
	private float speed;
	private SpeedFunction speedFunction;
	private bool alignUpToTangent;

	private float currentCurveDistanceTravelled;
	private int currentCurveIndex;
	private float currentCurveParameterValue;
	private System.Action completionHandler;
	private Transform selfTransform;

	void Awake () {
		selfTransform = transform;
	}

	void FixedUpdate () {
		updateMovement (TimeManager.fixedDeltaTime);
	}

	public void MoveAlongPath (BezierPath path, float speed, System.Action completionHandler) {
		MoveAlongPath (path, speed, true, completionHandler);
	}

	public void MoveAlongPath (BezierPath path, float speed, bool alignUpToTangent, System.Action completionHandler) {
		// resetMovement clears both speed and speedFunction, so whichever one the overload does
		// not set stays zero or null. currentSpeed prefers the function whenever it is non-null.
		resetMovement ();
		currentPath = path;
		this.completionHandler = completionHandler;
		this.speed = speed;
		this.alignUpToTangent = alignUpToTangent;
	}

	public void MoveAlongPath (BezierPath path, SpeedFunction speedFunction, System.Action completionHandler) {
		MoveAlongPath (path, speedFunction, true, completionHandler);
	}

	public void MoveAlongPath (BezierPath path, SpeedFunction speedFunction, bool alignUpToTangent, System.Action completionHandler) {
		resetMovement ();
		currentPath = path;
		this.completionHandler = completionHandler;
		this.speedFunction = speedFunction;
		this.alignUpToTangent = alignUpToTangent;
	}

	public void MoveAlongPathRepeat (BezierPath path, float speed) {
		// The handler restarts the same path with the same speed. The loop therefore continues
		// until Stop is called or another MoveAlongPath call replaces the handler.
		MoveAlongPath (path, speed, () => {
			MoveAlongPathRepeat(path, speed);
		});
	}

	public void Stop () {
		resetMovement ();
	}

	void OnDrawGizmos () {
		if (currentPath != null && currentPath.curves.Count > 0) {
			GizmoUtilities.DrawBezierPath (currentPath);
		}
	}
	
	private void updateMovement (float deltaTime) {
		if (currentPath != null && currentPath.curves.Count > 0) {
			float distanceToTravel = currentSpeed () * deltaTime;
			currentCurveDistanceTravelled += distanceToTravel;

			BezierCurve currentCurve = currentPath.curves[currentCurveIndex];

			if (currentCurveDistanceTravelled > currentCurve.approximateLength) { // Go to next curve
				// we traveled past the last curve
				if (currentCurveIndex == currentPath.curves.Count - 1) {
					// Resetting before the handler runs lets the handler start a new movement
					// without having it cleared afterward.
					resetMovement();

					if (completionHandler != null) {
						completionHandler();
					}

					return;
				} else { // else transition to next curve
					// After the switch, the step distance becomes the leftover distance into the
					// new curve, measured from parameter 0.
					distanceToTravel = stepDistanceByIncrementingPositionAlongPath ();
				}
			}
			
			currentCurve = currentPath.curves [currentCurveIndex];
			currentCurveParameterValue = currentCurve.ApproximateParameterValue(distanceToTravel, currentCurveParameterValue).Value;
			Vector3 tangent = currentCurve.Tangent (currentCurveParameterValue);

			selfTransform.position = currentCurve.Position (currentCurveParameterValue);

			if (alignUpToTangent) {
				selfTransform.AlignUpAxisToVector (tangent);
			}
		}
	}

	// This function will return an amount to use for the new position value
	private float stepDistanceByIncrementingPositionAlongPath () {
		BezierCurve currentCurve = currentPath.curves [currentCurveIndex];

		float toReturn = 0;

		// Several short curves can be crossed in one step. With lengths 2, 1 and 5 and 3.5
		// travelled on curve 0, the loop leaves 1.5 on curve 1, then 0.5 on curve 2, and returns
		// 0.5. It never moves past the last curve, so an overshoot there triggers completion on
		// the next step.
		while (currentCurve.approximateLength < currentCurveDistanceTravelled && currentCurveIndex < currentPath.curves.Count - 1) {
			currentCurveDistanceTravelled -= currentCurve.approximateLength;
			++currentCurveIndex;
			currentCurve = currentPath.curves [currentCurveIndex];
			
			toReturn = currentCurveDistanceTravelled;
			currentCurveParameterValue = 0;
		}

		return toReturn;
	}

	private void resetMovement () {
		currentCurveIndex = 0;
		speed = 0;
		speedFunction = null;
		currentCurveDistanceTravelled = 0;
		currentCurveParameterValue = 0;
		currentPath = null;
	}

	private float currentSpeed () {
		if (speedFunction != null) {
			return speedFunction (progress);
		} else {
			return speed;
		}
	}

	public float progress {
		get {
			if (currentPath == null) {
				return 0;
			}

			// Each curve counts as an equal share regardless of its length. With 4 curves, index 2
			// and parameter 0.5, progress is 2/4 + 0.5/4 = 0.625.
			return (float)currentCurveIndex / currentPath.curves.Count + currentCurveParameterValue / currentPath.curves.Count;
		}
	}

	public static SpeedFunction SpeedFunctionWithAnimationCurve (AnimationCurve animationCurve) {
		return SpeedFunctionWithAnimationCurve (animationCurve, 1);
	}

	public static SpeedFunction SpeedFunctionWithAnimationCurve (AnimationCurve animationCurve, float curveMultiplier) {
		// The closure captures the animation curve and the multiplier, and is evaluated at the
		// path progress on every step.
		SpeedFunction toReturn = new SpeedFunction((progress) => {
			return curveMultiplier * animationCurve.EvaluateNormalized (progress);
		});

		return toReturn;
	}
}
