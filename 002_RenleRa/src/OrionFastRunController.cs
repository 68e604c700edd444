/*
 * Switches Orion's walker movement between its authored settings and a faster set of values,
 * depending on whether the ship is farther away than fastTriggerRange. Start hands checkRange to
 * checkRangeTimer, and each call overwrites the same five fields on walkerMovementCommand.
 */
using UnityEngine;

public class OrionFastRunController : MonoBehaviour {

	public WalkerMovementCommand walkerMovementCommand;
	public float fastTriggerRange;
	public float baseWalkForce;
	public float walkForceRandomization;
	public float percentStationary;
	public float percentAttractedToShip;
	public float maxAttachedRotationDegrees;

	public CoroutineTimer checkRangeTimer;

	/// <summary>
	/// Snapshot of walkerMovementCommand's values taken in Awake, used to restore normal movement
	/// when the ship is near.
	/// </summary>
	float initialBaseWalkForce, initialWalkForceRandomization, initialPercentStationary, initialPercentAttractedToShip,
		  initialMaxAttachedRotationDegrees;

	Transform selfTransform;
	GameObject ship;
	Transform shipTransform;

	void Awake() {

		selfTransform = GetComponent<Transform>();

		// Must run before any checkRange call overwrites these fields; otherwise the fast values
		// would be captured as the originals.
		initialBaseWalkForce = walkerMovementCommand.baseWalkForce;
		initialWalkForceRandomization = walkerMovementCommand.walkForceRandomizationFactor;
		initialPercentStationary = walkerMovementCommand.percentStationary;
		initialPercentAttractedToShip = walkerMovementCommand.percentAttractedToShip;
		initialMaxAttachedRotationDegrees = walkerMovementCommand.maxAttachedRotationDegrees;

	}

	void Start() {

		// The ship is looked up only here, and checkRange returns early whenever this reference is
		// missing or inactive.
		ship = GameObject.FindWithTag("Ship");
		if (ship.NotNullAndActive()) {
			shipTransform = ship.GetComponent<Transform>();
		}

		checkRangeTimer.Start(gameObject, checkRange);

	}

	void checkRange() {
		if (!ship.NotNullAndActive()) {
			return;
		}
		// Squared distances avoid a square root. With fastTriggerRange 20, a ship 25 units away
		// gives 625 > 400 and selects the fast values.
		if (Vector3.SqrMagnitude(shipTransform.position - selfTransform.position) > fastTriggerRange * fastTriggerRange) {
			walkerMovementCommand.baseWalkForce = baseWalkForce;
			walkerMovementCommand.walkForceRandomizationFactor = walkForceRandomization;
			walkerMovementCommand.percentStationary = percentStationary;
			walkerMovementCommand.percentAttractedToShip = percentAttractedToShip;
			walkerMovementCommand.maxAttachedRotationDegrees = maxAttachedRotationDegrees;
		} else {
			walkerMovementCommand.baseWalkForce = initialBaseWalkForce;
			walkerMovementCommand.walkForceRandomizationFactor = initialWalkForceRandomization;
			walkerMovementCommand.percentStationary = initialPercentStationary;
			walkerMovementCommand.percentAttractedToShip = initialPercentAttractedToShip;
			walkerMovementCommand.maxAttachedRotationDegrees = initialMaxAttachedRotationDegrees;
		}
	}

	void OnDrawGizmosSelected() {
		Gizmos.color = Color.black;
		Gizmos.DrawWireSphere(GetComponent<Transform>().position, fastTriggerRange);
	}

}
