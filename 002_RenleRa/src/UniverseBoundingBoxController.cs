/*
 * Turns a trigger box into a one-way wind that pushes the ship along pushDirection. Entering and
 * leaving the trigger with the ship's hit sphere switch the pushing and the wind particles on and
 * off. While pushing, FixedUpdate adds an acceleration that grows with time spent inside and with
 * depth into the box, and it drives the particle ramp from that depth. Update keeps the wind and
 * background objects level with the ship on the axis across the push.
 */
using UnityEngine;

public class UniverseBoundingBoxController : MonoBehaviour {
    
    /// <summary>
    /// This should be an axis-aligned unit vector: the code compares its components with exactly 0
    /// and 1, and handles any other x as the negative-x case.
    /// </summary>
    public Vector3 pushDirection;
    public GameObject wind;
    public GameObject background;

    public float forceOverTime = 0.5f;
    public float forceOverDistance = 0.1f;
    public float distanceToMaximumParticles = 50.0f;

    private float windTimer = 0;
    private bool isPushing = false;
    private float distanceInWindZone = 0;

    private Rigidbody shipRigidbody;
    private Transform shipTransform;
    private Transform selfTransform;
    private ParticleTrails particleTrails;

	// Use this for initialization
	void Start () {
        GameObject ship = GameObject.FindWithTag("Ship");
        shipRigidbody = ship.GetComponent<Rigidbody>();
        shipTransform = ship.transform;
        selfTransform = gameObject.transform;
        particleTrails = wind.GetComponent<ParticleTrails>();
	}
	
	// Update is called once per frame
	void Update () {
        // Only the axes where pushDirection is zero follow the ship, so the wind slides along the
        // border while staying fixed along the push axis.
        wind.transform.position = new Vector3(
            pushDirection.x == 0.0f ? shipTransform.position.x : wind.transform.position.x,
            pushDirection.y == 0.0f ? shipTransform.position.y : wind.transform.position.y,
            wind.transform.position.z);

        background.transform.position = new Vector3(
            pushDirection.x == 0.0f ? shipTransform.position.x : background.transform.position.x,
            pushDirection.y == 0.0f ? shipTransform.position.y : background.transform.position.y,
            background.transform.position.z);
	}

    void FixedUpdate()
    {
        if (isPushing)
        {
            // Depth is measured from the box face the push points toward and is clamped at zero;
            // for an upward push, it is the top face's y minus the ship's y.
            if (pushDirection.x == 0.0f)
            {
                if (pushDirection.y == 1.0f)
                {
                    distanceInWindZone = Mathf.Max(0.0f, selfTransform.position.y - (shipTransform.position.y - (GetComponent<Collider>().bounds.size.y * 0.5f)));
                }
                else
                {
                    distanceInWindZone = Mathf.Max(0.0f, shipTransform.position.y + (GetComponent<Collider>().bounds.size.y * 0.5f) - selfTransform.position.y);
                }
            }
            else if (pushDirection.x == 1.0f)
            {
                distanceInWindZone = Mathf.Max(0.0f, selfTransform.position.x - (shipTransform.position.x - (GetComponent<Collider>().bounds.size.x * 0.5f)));
            }
            else
            {
                distanceInWindZone = Mathf.Max(0.0f, shipTransform.position.x + (GetComponent<Collider>().bounds.size.x * 0.5f) - selfTransform.position.x);
            }

            // For example, after 2 seconds inside at depth 10 with the default values, the
            // magnitude is 0.5*2 + 0.1*10 = 2. Acceleration mode ignores the ship's mass.
            Vector3 force = pushDirection.normalized * ((forceOverTime * windTimer) + (forceOverDistance * distanceInWindZone));
            shipRigidbody.AddForce(force, ForceMode.Acceleration);
            particleTrails.particleRamp = MathUtilities.RescaleToRange(0.0f, distanceToMaximumParticles, 0.0f, 1.0f, distanceInWindZone);

            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so this counts the
            // physics time spent pushing.
            windTimer += Time.deltaTime;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("ShipHitSphere"))
        {
            isPushing = true;
            wind.GetComponent<ParticleSystem>().Play();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("ShipHitSphere"))
        {
            // Leaving resets the timer and the ramp, so the next entry starts with no time-based
            // force and no particles.
            isPushing = false;
            wind.GetComponent<ParticleSystem>().Stop();
            particleTrails.particleRamp = 0;
            windTimer = 0f;
        }
    }
}
