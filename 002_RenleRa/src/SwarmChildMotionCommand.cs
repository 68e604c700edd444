/*
 * Steers a swarm member toward a randomly offset point around swarmParent, but pushes it straight
 * away from the target whenever it comes closer than minimumDistanceFromTarget. redirectTimer,
 * which runs while the component is enabled, re-rolls the offset. commandEndTimer ends the command
 * when its duration is nonzero. swarmParent is read in Start, so it must be assigned before then.
 */
using System;
using UnityEngine;

public class SwarmChildMotionCommand : BehaviourCommand {

	public Rangef followRandomizationRange = new Rangef(0, 10);
	
	public CoroutineTimer redirectTimer;
	
	public CoroutineTimer commandEndTimer;

	public float accel = 10;

	public float minimumDistanceFromTarget = 13.5f;

	/// <summary>
	/// Not serialized, so code must set it at runtime.
	/// </summary>
	[NonSerialized]
	public GameObject swarmParent;

	private Vector3 followOffset;

	private Transform selfTransform;

	private Transform swarmParentTransform;
	
	private void Start() {
		selfTransform = transform;

		swarmParentTransform = swarmParent.transform;
	}

	private void OnEnable() {
		redirectTimer.Start(gameObject, redirectTimerFired);
	}

	private void OnDisable() {
		redirectTimer.Stop();
	}

	public override void Begin(GameObject targetObject, BehaviourCommandFinishedDelegate finishedDelegate) {
		base.Begin(targetObject, finishedDelegate);

		if (commandEndTimer.TimerDuration != 0) {
			commandEndTimer.Start(gameObject, commandEndTimerFired);
		}
	}

	protected override void BehaviourCommandFixedUpdate() {
		base.BehaviourCommandFixedUpdate();
		
		Vector3 vectorToParent = swarmParentTransform.position + followOffset - selfTransform.position;
		// With no target this is zero, which is under the threshold, and normalizing zero gives
		// zero, so no force is applied at all.
		Vector3 vectorToTarget = targetTransform != null ? targetTransform.position - selfTransform.position : Vector3.zero;

		// Avoidance takes priority: inside the minimum distance, the parent is ignored for that
		// step.
		if (vectorToTarget.sqrMagnitude < minimumDistanceFromTarget*minimumDistanceFromTarget) {
			GetComponent<Rigidbody>().AddForce(-vectorToTarget.normalized*accel, ForceMode.Acceleration);
		} else {
			GetComponent<Rigidbody>().AddForce(vectorToParent.normalized*accel, ForceMode.Acceleration);
		}
	}

	public override void End() {
		commandEndTimer.Stop();

		base.End();
	}

	private void redirectTimerFired() {
		// A random xy direction scaled by a random length from followRandomizationRange; the
		// offset stays zero until the first redirect.
		followOffset = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0).normalized * followRandomizationRange.RandomValue();
	}

	private void commandEndTimerFired() {
		End();
	}
}
