/*
 * Swims the mover back to the water's centre, then jumps along a circular Bezier path built from
 * the point halfway between the centre and the target, and ends when the jump finishes. Touching
 * the ship, shield or extension hands control to shipImpactTriggerBehaviour, whose completion ends
 * this command. Contacts are ignored while that behaviour runs. Begin ends at once until the
 * terrain search has supplied the water.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class MarineSideJumpMovementCommand : BehaviourCommand {
	
	public float idleSpeed;

	public float jumpSpeed;

	public Transform movementObjectTransform;

	public TerrainFinder terrainFinder;

	public BehaviourCommand shipImpactTriggerBehaviour;

	private Transform parentWaterTransform;

	private HomeToTarget homeToTarget;

	private MoveAlongBezierPath moveAlongPath;

	private static readonly float HomingPositionTolerance = 6f;

	public void Start() {
		terrainFinder.SearchForTerrain(delegate(GameObject foundTerrain) {
											parentWaterTransform = foundTerrain.transform;
										});
	}

	private void OnTriggerEnter(Collider other) {
		if (!running || (shipImpactTriggerBehaviour != null && shipImpactTriggerBehaviour.running)) { return; }
		
		if (other.CompareTags("ShipHitSphere", "Shield", "ShipExtension") && shipImpactTriggerBehaviour != null) {
			// Cancel only removes movement components here, so End runs when the impact behaviour
			// completes.
			Cancel();
			shipImpactTriggerBehaviour.Begin(targetObject, End);
		}
	}

	public override void Begin(GameObject targetObject, BehaviourCommandFinishedDelegate finishedDelegate) {
		base.Begin(targetObject, finishedDelegate);

		if (parentWaterTransform == null) {
			End();
			return;
		}

		// Removes components from an earlier run before adding new ones, so a restart never stacks
		// movers.
		Cancel();
		homeToTarget = movementObjectTransform.gameObject.AddComponent<HomeToTarget>();

		homeToTarget.BeginHoming(parentWaterTransform.position, idleSpeed, float.PositiveInfinity, float.PositiveInfinity, HomingPositionTolerance, () => {
																													// Example: with the target 20 units from the centre,
																													// the point passed is 10 units out along that line;
																													// the last argument is a random bool.
																													BezierPath path = BezierPath.CircularBezierPath(parentWaterTransform.position + (targetTransform.position - parentWaterTransform.position)/2f,
																																									parentWaterTransform.position,
																																									Vector3.forward,
																																									MathUtilities.RandomBool());

																													// Created inside the homing callback, so the jump
																													// starts only after the mover reaches the centre;
																													// End runs when the path completes.
																													moveAlongPath = movementObjectTransform.gameObject.AddComponent<MoveAlongBezierPath>();
																													moveAlongPath.MoveAlongPath(path, jumpSpeed, End);
																												});
	}

	public override void Cancel() {
		if (homeToTarget != null) {
			Destroy(homeToTarget);
			homeToTarget = null;
		}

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
