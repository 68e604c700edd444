/*
 * Teleports this object to a random point inside the include spheres and outside the exclude
 * spheres, subject to distance limits from the ship and clearance from terrain and the target.
 * Begin makes the object invincible, then either ends at once if blinking is not allowed or starts
 * a coroutine. The coroutine plays the teleport animation, audio and particles, waits, moves the
 * object, spawns residue, waits again and ends. End clears invincibility before handing control
 * back to the base command. SetupBlinkArea must be called before Begin, because the conditions
 * check and the position search both iterate over the sphere lists it stores.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArenaBlinkCommand: BehaviourCommand
{
	static readonly string TeleportingAnimationName = "Teleporting";

	public event System.Action BlinkWillOccurEvent;
	public event System.Action BlinkDidOccurEvent;

	public float preBlinkAnimationLength;
	public float postBlinkAnimationLength;

	public GameObject teleportResiduePrefab;
	public float teleportResidueOffsetTowardsTarget = 5.0f;

	public GameObject[] particleSystems;

	public float terrainClearanceRadius;
	public float targetClearanceRadius = 15.0f;
	public float minimumBlinkDistance;
	public Rangef destinationDistanceFromShipRange;

	public CoroutineTimer initialDontBlinkTimer;

	public AudioSource audioTeleport;
	public float audioTeleportDelay;

	protected Transform selfTransform;

	IList<SphereDefiner> includeSpheres;
	IList<SphereDefiner> excludeSpheres;

	bool canBlink;

	Animator selfAnimator;
	Transform shipTransform;

	void Awake()
	{
		selfTransform = GetComponent<Transform>();
		selfAnimator = GetComponent<Animator>();

		// A zero duration allows blinking straight away; otherwise blinking stays off until the
		// timer calls enableBlinking.
		if (initialDontBlinkTimer.TimerDuration == 0)
			canBlink = true;
		else
		{
			canBlink = false;
			initialDontBlinkTimer.Start(gameObject, enableBlinking);
		}
	}

	void Start()
	{
		// Needs an object tagged as the ship to exist at Start; shipTransform is read by the
		// gizmos and by every position search.
		GameObject ship = GameObject.FindWithTag(Tags.Ship);
		shipTransform = ship.GetComponent<Transform>();
	}

	void enableBlinking()
	{
		canBlink = true;
	}

	void OnDrawGizmos()
	{
		if (selfTransform != null && shipTransform != null)
		{
			Gizmos.DrawWireSphere(selfTransform.position, terrainClearanceRadius);
			Gizmos.DrawWireSphere(shipTransform.position, destinationDistanceFromShipRange.Minimum);
			Gizmos.DrawWireSphere(shipTransform.position, destinationDistanceFromShipRange.Maximum);
		}
	}

	public override void Begin(GameObject targetObject, BehaviourCommandFinishedDelegate finishedDelegate)
	{
		base.Begin(targetObject, finishedDelegate);

		// Invincibility is set before the conditions check, so the End call on the early-exit path
		// clears it just as the coroutine's End does.
		GetComponent<HealthAndDamageNew>().isInvincible = true;

		if (!checkBlinkConditions())
		{
			End();
			return;
		}

		StartCoroutine(blinkCoroutine());
	}
	
	protected virtual bool checkBlinkConditions()
	{
		// Returns true only when blinking has been enabled and at least one include sphere has a
		// positive radius; an empty list returns false.
		foreach (SphereDefiner sphereDefiner in includeSpheres)
		{
			if (sphereDefiner.radius > 0 && canBlink)
				return true;
		}

		return false;
	}

	IEnumerator blinkCoroutine()
	{
		selfAnimator.SetBool(TeleportingAnimationName, true);

		if (audioTeleport != null)
			audioTeleport.PlayDelayed(audioTeleportDelay);

		foreach (GameObject particleSystem in particleSystems)
			particleSystem.GetComponent<ParticleSystem>().Play();

		yield return new WaitForSeconds(preBlinkAnimationLength);

		if (BlinkWillOccurEvent != null)
			BlinkWillOccurEvent();

		// The old position is kept so the residue can be placed between it and the target: with an
		// offset of 5, the residue appears 5 units from the old spot toward the target.
		Vector3 priorPosition = selfTransform.position;
		Vector3 newPosition = safeBlinkPosition(selfTransform.position);

		selfTransform.position = newPosition;
		// Zeroing velocity stops the body carrying its pre-teleport momentum to the new spot.
		GetComponent<Rigidbody>().velocity = Vector3.zero;

		if (teleportResiduePrefab != null)
			Instantiate(teleportResiduePrefab, priorPosition + (targetTransform.position - priorPosition).normalized * teleportResidueOffsetTowardsTarget, Quaternion.identity);

		selfAnimator.SetBool(TeleportingAnimationName, false);

		if (BlinkDidOccurEvent != null)
			BlinkDidOccurEvent();

		yield return new WaitForSeconds(postBlinkAnimationLength);

		foreach (GameObject particleSystem in particleSystems)
			particleSystem.GetComponent<ParticleSystem>().Stop();

		End();
	}

	public override void End()
	{
		GetComponent<HealthAndDamageNew>().isInvincible = false;
		
		base.End();
	}

	public void SetupBlinkArea(IList<SphereDefiner> includeSpheres, IList<SphereDefiner> excludeSpheres)
	{
		this.includeSpheres = includeSpheres;
		this.excludeSpheres = excludeSpheres;
	}

	/// <summary>
	/// Picks a point by rejection sampling with nested loops. Each outer test that fails restarts
	/// from a fresh random point, so the returned point passes every test. There is no attempt
	/// limit. Distances are compared squared: with a minimum of 20, a point 15 from the ship gives
	/// 225 &lt; 400 and is redrawn.
	/// </summary>
	Vector3 safeBlinkPosition(Vector3 currentPosition)
	{
		Vector3 newPosition;
		Vector3 distanceFromShipVector;
		Vector3 maximumLineVector;
		Vector3 distanceFromCurrentPositionVector;

		do
		{
			do
			{
				do
				{
					do
					{
						newPosition = SphereDefiner.RandomPositionInSpheres2D(includeSpheres, excludeSpheres);
					}
					while (LoversUtilities.PointCollidesWithShip(newPosition, targetClearanceRadius));

					distanceFromShipVector = newPosition - shipTransform.position;
				} while (distanceFromShipVector.sqrMagnitude < destinationDistanceFromShipRange.Minimum * destinationDistanceFromShipRange.Minimum);

				maximumLineVector = newPosition - shipTransform.position;
			} while (maximumLineVector.sqrMagnitude > destinationDistanceFromShipRange.Maximum * destinationDistanceFromShipRange.Maximum);

			distanceFromCurrentPositionVector = currentPosition - newPosition;
		}
		// The last tests reject points closer than minimumBlinkDistance to the current position,
		// and points whose clearance sphere overlaps the terrain layer.
		while (distanceFromCurrentPositionVector.sqrMagnitude < minimumBlinkDistance * minimumBlinkDistance
			|| Physics.CheckSphere(newPosition, terrainClearanceRadius, TerrainFinder.LayerUtility.DefaultTerrainLayerMask));

		return newPosition;
	}
}
