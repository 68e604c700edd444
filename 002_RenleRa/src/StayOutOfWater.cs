/*
 * Pushes this collider's rigidbody out of WaterTerrain triggers. Awake caches the attached
 * rigidbody and its transform, which may sit on a parent object. While the object is inside water
 * with time scaling active, each physics step adds an outward acceleration in the XY plane.
 */
using UnityEngine;


public class StayOutOfWater : MonoBehaviour {
#region Private Static Constants
	private static float WaterSphereBouyancyForce = 22.0f;
	/// <summary>
	/// At 1.0, the multiplication on entry leaves velocity unchanged.
	/// </summary>
	private static float WaterSphereHitVeloctyReduction = 1.0f;
#endregion

#region Private Instance Attributes
	// NOTE: These are to help speed up performance in the event that collider.transform is called frequently or other fun things
	private Transform cachedRigidbodyTransform;
	private Rigidbody cachedAttachedRigidbody;
#endregion
	
#region Unity Methods
	void Awake() {
		cachedAttachedRigidbody = GetComponent<Collider>().attachedRigidbody;
		cachedRigidbodyTransform = cachedAttachedRigidbody.GetComponent<Transform>();
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.CompareTag("WaterTerrain")) {
			cachedAttachedRigidbody.velocity *= WaterSphereHitVeloctyReduction;
		}
	}
	
	void OnTriggerStay(Collider other) {
		if (other.CompareTag("WaterTerrain") && TimeManager.timeScaleActive) {
			
			Transform otherTransform = other.GetComponent<Transform>();
			
			// The push points from the water's position to this body, and Z is dropped before
			// normalizing. An offset of (3, 4, 2) becomes (0.6, 0.8, 0), giving an acceleration of
			// (13.2, 17.6, 0).
			Vector3 buyancyVec = cachedRigidbodyTransform.position - otherTransform.position;
			buyancyVec = new Vector3(buyancyVec.x, buyancyVec.y, 0.0f);
			buyancyVec = buyancyVec.normalized;
			
			cachedAttachedRigidbody.AddForce(buyancyVec * WaterSphereBouyancyForce, ForceMode.Acceleration);
		}
	}
#endregion
}
