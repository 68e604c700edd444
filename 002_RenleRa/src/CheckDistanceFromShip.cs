/*
 * Keeps sqrDistance as the squared distance to the object tagged Ship, recomputed each time
 * checkDistanceTimer fires. If no active ship exists at Start, the timer never starts and
 * sqrDistance stays 0.
 */
using UnityEngine;

public class CheckDistanceFromShip : MonoBehaviour
{
	public CoroutineTimer checkDistanceTimer;
	
	public float sqrDistance { get; set; }

	private Transform selfTransform;
	private GameObject ship;
	private Transform shipTransform;

	private void Awake()
	{
		selfTransform = GetComponent<Transform>();
	}

	private void Start()
	{
		ship = GameObject.FindWithTag("Ship");
		if (GameObjectUtilities.NotNullAndActive(ship))
		{
			shipTransform = ship.transform;
			checkDistanceTimer.Start(gameObject, checkDistanceTimerFired);
		}
	}

	private void checkDistanceTimerFired()
	{
		// Squared distance avoids a square root.
		sqrDistance = Vector3.SqrMagnitude(shipTransform.position - selfTransform.position);
	}
}
