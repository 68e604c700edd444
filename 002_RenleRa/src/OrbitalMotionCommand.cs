/*
 * Pushes the rigidbody toward an orbit of randomised radius around the target, plus a tangential
 * push whose strength and sign are re-rolled whenever redirectTimer fires. redirectTimer runs
 * while the component is enabled, independent of Begin. commandEndTimer, if its duration is
 * nonzero, ends the command. Forces use the Acceleration mode, so they ignore mass.
 */
using System;
using UnityEngine;

public class OrbitalMotionCommand : BehaviourCommand {
	public float baseOrbitRadius = 28;

	public float orbitRadiusRandomizationFactor = 0.1f;

	public float orbitDirectionFactorMin;

	public float orbitDirectionFactorMax = 1;

	public CoroutineTimer redirectTimer;

	public CoroutineTimer commandEndTimer;

	public float accel = 10;

	private Vector3 vectorToTarget;

	private Vector3 normalizedVectorToTarget;

	private float orbitRadius;

	private float orbitDirectionFactor;

	private Transform selfTransform;

	private Rigidbody selfRigidbody;

	private void Awake() {
		selfTransform = transform;
		selfRigidbody = GetComponent<Rigidbody>();
	}

	private void Start() {
		// Example: a base of 28 with factor 0.1 gives a radius between 25.2 and 30.8.
		orbitRadius = baseOrbitRadius * UnityEngine.Random.Range(1 - orbitRadiusRandomizationFactor, 
																1 + orbitRadiusRandomizationFactor);
	}

	private void OnEnable() {
		redirectTimer.Start(gameObject, redirectTimerFired);
	}

	private void OnDisable() {
		redirectTimer.Stop();
	}

	public override void Begin(GameObject targetObject, BehaviourCommandFinishedDelegate finishedDelegate) {
		base.Begin(targetObject, finishedDelegate);

		// A zero duration means the orbit continues until something else ends it.
		if (commandEndTimer.TimerDuration != 0) {
			commandEndTimer.Start(gameObject, commandEndTimerFired);
		}
	}

	protected override void BehaviourCommandFixedUpdate() {
		base.BehaviourCommandFixedUpdate();
		
		Vector3 orbitalForce = Vector3.zero;

		// When the target is inactive, the radial force stays zero and the tangential term uses
		// the last stored direction.
		if (targetObject.activeSelf) {
			vectorToTarget = targetTransform.position - selfTransform.position;
			normalizedVectorToTarget = vectorToTarget.normalized;

			//Accelerate to orbit at target orbit radius
			if (vectorToTarget.x*vectorToTarget.x + vectorToTarget.y*vectorToTarget.y > orbitRadius*orbitRadius) {
				orbitalForce = normalizedVectorToTarget*accel;
			} else {
				orbitalForce = -normalizedVectorToTarget*accel;
			}
		}

		//Accelerate tangential to the circular orbit
		orbitalForce += Vector3.Cross(normalizedVectorToTarget, selfTransform.forward) * orbitDirectionFactor * accel;

		selfRigidbody.AddForce(orbitalForce, ForceMode.Acceleration);
	}

	public override void End() {
		commandEndTimer.Stop();

		base.End();
	}

	private void redirectTimerFired() {
		// The magnitude lies between orbitDirectionFactorMin and orbitDirectionFactorMax, and
		// RandomPositiveNegative sets the sign; the orbit radius is re-rolled the same way as in
		// Start.
		orbitDirectionFactor = MathUtilities.RandomPositiveNegative() * UnityEngine.Random.Range(orbitDirectionFactorMin, 
																								orbitDirectionFactorMax);

		orbitRadius = baseOrbitRadius * UnityEngine.Random.Range(1 - orbitRadiusRandomizationFactor, 
																1 + orbitRadiusRandomizationFactor);
	}

	private void commandEndTimerFired() {
		End();
	}
}
