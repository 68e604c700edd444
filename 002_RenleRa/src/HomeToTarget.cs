/*
 * Each physics step, this steers the object toward a target point. It turns its up axis toward the
 * target at a limited angular rate and moves it along that axis at a constant speed. BeginHoming
 * stores the parameters and sets running. FixedUpdate then steps the motion until the object is
 * within positionTolerance of the target or timeoutDuration has elapsed. At that point it stops
 * and invokes the completion handler once. The finish check comes before the move, so the handler
 * fires on the step after the tolerance is reached.
 */
using UnityEngine;

public class HomeToTarget : MonoBehaviour {
	private bool running;
	private float elapsedTime;

	private float positionTolerance;
	private float rotationRate;
	private float speed;
	private Vector3 targetPosition;
	private float timeoutDuration;
	private System.Action completionHandler;

	private Transform selfTransform;

	private static readonly float OppositeVectorSimilarityThreshold = 0.03f;

	void OnDrawGizmos () {
		if (running) {
			Gizmos.DrawWireSphere (targetPosition, positionTolerance);
		}
	}

	void Awake () {
		selfTransform = transform;
	}

	void FixedUpdate () {
		if (!running) {
			return;
		}

		// Squared distances avoid a square root; a tolerance of 0.5 compares against 0.25.
		if ((selfTransform.position - targetPosition).sqrMagnitude > (positionTolerance * positionTolerance) && elapsedTime < timeoutDuration) {
			elapsedTime += TimeManager.fixedDeltaTime;

			Vector3 currentOrientation = selfTransform.up;
			Vector3 towardsTargetDirection = targetPosition - selfTransform.position;

			// avoid the Slerp singularty by moving away from a jump if it's going in almost exactly the opposite direction
			float vectorSimilarity = 1 - MathUtilities.VectorSimilarity (currentOrientation, selfTransform.position - targetPosition);
			if (vectorSimilarity <= OppositeVectorSimilarityThreshold) {
				// The substitute direction is a quarter turn of the goal direction in the XY
				// plane, which gives RotateTowards a definite side to turn toward.
				towardsTargetDirection = Vector3.Cross (towardsTargetDirection, Vector3.forward);
				towardsTargetDirection.z = 0;
			}

			// An infinite rate becomes a full 2π turn, so the orientation snaps to the goal
			// direction in one step. Otherwise the rate is radians per second times the step. The
			// unlimited magnitude delta is undone by the normalization below.
			Vector3 newOrientation = Vector3.RotateTowards(
				currentOrientation,
				towardsTargetDirection,
				rotationRate == float.PositiveInfinity ? Mathf.PI * 2f : rotationRate * TimeManager.fixedDeltaTime,
				float.PositiveInfinity
			);
			newOrientation = newOrientation.normalized;
			selfTransform.position += newOrientation * speed * TimeManager.fixedDeltaTime;
			selfTransform.AlignUpAxisToVector (newOrientation);
		} else {
			// Clearing running before the callback lets the handler call BeginHoming again and
			// restart homing.
			running = false;

			if (completionHandler != null) {
				completionHandler();
			}
		}
	}

	public void BeginHoming (Vector3 targetPosition, float speed, float rotationRate, float timeoutDuration, float positionTolerance, System.Action completionHandler) {
		this.targetPosition = targetPosition;
		this.speed = speed;
		this.rotationRate = rotationRate;
		this.timeoutDuration = timeoutDuration;
		this.positionTolerance = positionTolerance;
		this.completionHandler = completionHandler;
		this.elapsedTime = 0;
		running = true;
	}
}
