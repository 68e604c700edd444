/*
 * While the ship's hit sphere overlaps this object's trigger and TimeManager.timeScaleActive is
 * true, the ship's rigidbody is pushed straight away from this object's center.
 */
using UnityEngine;

public class CetusWaterPlanetController : MonoBehaviour {

    //initialize
    public SphereCollider boundingSphere;
    private Transform selfTransform;
    private Transform shipTransform;
    private Rigidbody shipRigidbody;

    private static readonly float WaterPushForce = 10.0f;


	// Use this for initialization
	void Awake () {

        selfTransform = transform;

	}

    void Start () {

        //Initialize Ship transform information
        GameObject obj = GameObject.FindWithTag("Ship");
        // The ship is found by tag once here and cached for the trigger callback.
        shipTransform = obj.GetComponent<Transform>();
        shipRigidbody = obj.GetComponent<Rigidbody>();
	
	}

    void OnTriggerStay(Collider other)
    {

        if (TimeManager.timeScaleActive)
        {
            if (other.CompareTag("ShipHitSphere"))
            {
                // Acceleration mode ignores the ship's mass, so each call adds the same push along
                // the center-to-ship direction.
                shipRigidbody.AddForce((shipTransform.position - selfTransform.position).normalized * WaterPushForce, ForceMode.Acceleration);
            }
        }

    }
	
}
