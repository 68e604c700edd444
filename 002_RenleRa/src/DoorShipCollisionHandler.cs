/*
 * Pushes the ship or its shield out of a door's trigger along the door's right axis, flipped to
 * the side the ship is on. Entering gives a single impulse of 17. Staying applies a 0.5 impulse on
 * each trigger-stay callback, but only while TimeManager.timeScaleActive is true.
 */
using UnityEngine;

public class DoorShipCollisionHandler : MonoBehaviour 
{
	private static readonly float ShipEnterImpactForce = 17f;
	private static readonly float ShipStayImpactForce = 0.5f;
	
	private GameObject ship;
	private HealthAndDamageNew shipHD;
	private Transform shipTransform;
	private Transform selfTransform;
	
	private void Start()
	{
		selfTransform = transform;

		// A Ship-tagged object must exist when Start runs, because its transform is read at once.
		ship = GameObject.FindWithTag ("Ship");
		shipTransform = ship.transform;
		shipHD = ship.GetComponent<HealthAndDamageNew> ();
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if ((other.CompareTags("ShipHitSphere", "Shield")) && ship != null && ship.activeSelf)
		{
			Vector3 impactForceDirection = selfTransform.right;
			
			Vector3 shipVector = shipTransform.position - selfTransform.position;
			// A negative similarity between the right axis and the door-to-ship vector flips the
			// push toward the ship's side.
			if (MathUtilities.VectorSimilarity(impactForceDirection, shipVector) < 0) {
				impactForceDirection = -impactForceDirection;
			}
			
			shipHD.Impact(ShipEnterImpactForce, impactForceDirection, true, ForceMode.Impulse, null, null);
		}	
	}
	
	private void OnTriggerStay(Collider other)
	{
		if ((other.CompareTags("ShipHitSphere", "Shield")) && ship != null && ship.activeSelf && TimeManager.timeScaleActive) 
		{
			Vector3 impactForceDirection = selfTransform.right;
			
			Vector3 shipVector = shipTransform.position - selfTransform.position;
			if (MathUtilities.VectorSimilarity(impactForceDirection, shipVector) < 0) {
				impactForceDirection = -impactForceDirection;
			}
			
			shipHD.Impact(ShipStayImpactForce, impactForceDirection, false, ForceMode.Impulse, null, null);
		}	
	}
}
