/*
 * Sends the mover on a cubic Bezier jump from its current spot to a point on the water's rim,
 * offset around the centre from the target's side. The terrain search in Start supplies the water
 * transform and radius, and until it has, Begin ends immediately. Touching the ship, shield or
 * extension while running cancels the jump and restarts it from the new position. Cancel and End
 * both remove the path-following component.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class MarineHitShipReturnMovementCommand : BehaviourCommand {
	
	public float speed;

    public float tangentMagnitude;

	public float hitShipRotation;

	public Transform movementObjectTransform;

	public TerrainFinder terrainFinder;

	private Transform parentWaterTransform;

	private IRadiusProvider radiusProvider;

	private MoveAlongBezierPath moveAlongPath;

	public void Start() {
		terrainFinder.SearchForTerrain(delegate(GameObject foundTerrain) {
											parentWaterTransform = foundTerrain.transform;
											radiusProvider = foundTerrain.GetInterface<IRadiusProvider>();
		});
	}

	private void OnTriggerEnter(Collider other) {
		if (!running) { return; }
		
		if (other.CompareTags("ShipHitSphere", "Shield", "ShipExtension")) {
			Cancel();
			Begin(targetObject, finishedDelegate);

			return;
		}
	}

	public override void Begin(GameObject targetObject, BehaviourCommandFinishedDelegate finishedDelegate) {
		base.Begin(targetObject, finishedDelegate);

		if (parentWaterTransform == null) {
			End();
			return;
		}

		// The first control point lies tangentMagnitude beyond the mover, along the direction from
		// the target to the mover.
		Vector3 nextVector = (movementObjectTransform.position - targetTransform.position).normalized;
		Vector3 nextWayPoint = movementObjectTransform.position + nextVector*tangentMagnitude;

		// The sign of the cross product's z tells which side of the centre-to-target line the
		// mover is on, and picks the rotation direction.
		float rotationDirection = Mathf.Sign(Vector3.Cross(targetTransform.position - parentWaterTransform.position,
															movementObjectTransform.position - parentWaterTransform.position).z);

		// Projects the target onto the rim at the provider's radius, then rotates that point about
		// the centre by hitShipRotation, signed by rotationDirection.
		Vector3 hitShipPoint = MathUtilities.RotatePointAroundPivot(parentWaterTransform.position + (targetTransform.position - parentWaterTransform.position).normalized*radiusProvider.radius,
																	parentWaterTransform.position,
																	rotationDirection * Vector3.forward * hitShipRotation);

		// The second control point sits outward past the landing point along the radial direction,
		// so the curve comes in from outside the rim.
		Vector3 nextExitVector = (hitShipPoint - parentWaterTransform.position).normalized;
		Vector3 nextExitPoint = hitShipPoint + nextExitVector * tangentMagnitude;

		BezierCurve returnJump = new BezierCurve(movementObjectTransform.position,
												nextWayPoint,
												nextExitPoint,
												hitShipPoint);

		// A new component is added on every Begin, and its completion callback is End.
		moveAlongPath = movementObjectTransform.gameObject.AddComponent<MoveAlongBezierPath>();
		moveAlongPath.MoveAlongPath(new BezierPath(returnJump), speed, End);
	}

	public override void Cancel() {
		if (moveAlongPath != null) {
			Destroy(moveAlongPath);
			moveAlongPath = null;
		}
	}

	public override void End() {
		Cancel();

		base.End();
	}
}
