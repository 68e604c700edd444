using UnityEngine;

public class MoveAwayFromShipPerpendicular : MonoBehaviour {
	private static readonly float Speed = 5.5f;
	public float destroyDistance;

	private Transform selfTransform;
	private GameObject ship;
	private Transform shipTransform;
	private Vector3? moveDirection = null;

	void Awake() {
		selfTransform = GetComponent<Transform>();
	}

	void Start() {
		ship = GameObject.FindWithTag("Ship");
		if (GameObjectUtilities.NotNullAndActive(ship)) {
			shipTransform = ship.GetComponent<Transform>();
			moveDirection = (selfTransform.position - shipTransform.position).normalized;
			moveDirection = MathUtilities.PerpendicularVectorXY(moveDirection.Value);
			// The perpendicular side is random so objects split both ways.
			moveDirection = moveDirection.Value * MathUtilities.RandomPositiveNegative();
		}
	}

	void Update() {
		if (moveDirection != null) {
			selfTransform.position += moveDirection.Value * Speed * Time.deltaTime;
		}
		if (GameObjectUtilities.NotNullAndActive(ship)) {
			// If we're too far away from the ship, kill the asteroid so we don't trigger the level change if it takes too long.
			if ((shipTransform.position - selfTransform.position).sqrMagnitude > destroyDistance * destroyDistance) {
				Destroy(gameObject);
			}
		}
	}
}
