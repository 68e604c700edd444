/*
 * Keeps the mover homing to random points inside the water's radius until commandEndTimer calls
 * End. Each homing run calls idleMovement again when it completes, which picks a new point and
 * reuses the same HomeToTarget component. Begin ends at once if the terrain search hasn't yet
 * supplied the water. Cancel stops the timer and destroys the homing component.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class MarineIdleMovementCommand : BehaviourCommand {
	
	public float speed;

	public float rotationRate;

	public CoroutineTimer commandEndTimer;

	public Transform movementObjectTransform;

	public TerrainFinder terrainFinder;

	private Transform parentWaterTransform;

	private IRadiusProvider radiusProvider;

	private HomeToTarget homeToTarget;

	private MoveAlongBezierPath moveAlongPath;

	private static readonly float IdleHomingTimeout = 2.5f;

	private static readonly float HomingPositionTolerance = 6f;

	public void Start() {
		terrainFinder.SearchForTerrain(delegate(GameObject foundTerrain) {
											parentWaterTransform = foundTerrain.transform;
											radiusProvider = parentWaterTransform.GetInterface<IRadiusProvider>();
										});
	}

	public override void Begin(GameObject targetObject, BehaviourCommandFinishedDelegate finishedDelegate) {
		base.Begin(targetObject, finishedDelegate);

		if (parentWaterTransform == null) {
			End();
			return;
		}

		commandEndTimer.Start(gameObject, End);

		idleMovement();
	}

	private void idleMovement() {
		if (homeToTarget == null) {
			homeToTarget = movementObjectTransform.gameObject.AddComponent<HomeToTarget>();
		}

		// insideUnitCircle gives x and y within radius 1, so the point lies in the xy plane within
		// radius of the water's centre.
		Vector3 nextPosition = (Vector3)Random.insideUnitCircle * radiusProvider.radius + parentWaterTransform.position;

		// Passing idleMovement as the completion callback chains one homing run after another.
		homeToTarget.BeginHoming(nextPosition, speed, rotationRate, IdleHomingTimeout, HomingPositionTolerance, idleMovement);
	}

	public override void Cancel() {
		if (commandEndTimer.Running) {
			commandEndTimer.Stop();
		}

		if (homeToTarget != null) {
			Destroy(homeToTarget);
			homeToTarget = null;
		}
	}

	public override void End() {
		Cancel();

		base.End();
	}
}
