/*
 * Drives a bullet whose sphere trigger starts tiny and grows linearly to its authored radius, and
 * spawns impact effects when it touches the ship's hit sphere or shield. Awake records the
 * authored radius before shrinking it, so FixedUpdate can interpolate back up to it.
 */
using UnityEngine;

public class HelicopterClubBulletController : MonoBehaviour {
	
	public float colliderGrowthDuration;
	public GameObject hitShipPrefab;
	public GameObject hitShieldPrefab;
	
	private float colliderGrowthTimer;
	private SphereCollider sphereCollider;
	private float initialRadius;
	private GameObject ship;
	
	// Very small starting size for the collider, to prevent it from detonating the ship's core, if it appears
	//    near it.
	private static readonly float StartRadius = 0.01f;
	private static readonly float shieldOffset = 3f;
	
	void Awake() {
		sphereCollider = GetComponent<SphereCollider>();
		initialRadius = sphereCollider.radius;
		sphereCollider.radius = StartRadius;
	}
	
	void Start() {
		ship = GameObject.FindWithTag("Ship");
	}
	
	void FixedUpdate() {
		if(colliderGrowthTimer < colliderGrowthDuration) {
			colliderGrowthTimer += TimeManager.fixedDeltaTime;
		}
		
		// Clamp the timer between 0 and the threshold
		if(colliderGrowthTimer > colliderGrowthDuration) {
			colliderGrowthTimer = colliderGrowthDuration;
		}
		
		// Example: with an authored radius of 2 and a duration of 0.5, after 0.25 s of fixed steps
		// the radius is Lerp(0.01, 2, 0.5), about 1.0.
		sphereCollider.radius = Mathf.Lerp(StartRadius, initialRadius, colliderGrowthTimer / colliderGrowthDuration);
	}
	
	void OnTriggerEnter(Collider other) {
		if(other.CompareTag("ShipHitSphere") && ship.NotNullAndActive()) {
			// The effect is placed on the ship's surface, on the line from the ship centre toward
			// this bullet, at ShipController.radius from the centre.
			Instantiate(hitShipPrefab, 
			            ship.transform.position + (transform.position - ship.transform.position).normalized * ship.GetComponent<ShipController>().radius, 
			            Quaternion.identity);
		}
		else if(other.CompareTag("Shield") && ship.NotNullAndActive()) {
			// Shield hits sit shieldOffset further out, so with a ship radius of 2 the effect
			// appears 5 units from the centre.
			Instantiate(hitShieldPrefab, 
			            ship.transform.position + (transform.position - ship.transform.position).normalized * (ship.GetComponent<ShipController>().radius + shieldOffset), 
			            Quaternion.identity);
		}
	}
	
}
