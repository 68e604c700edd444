/*
 * Handles spikeball bounces. A trigger with terrain, a sealed warp exit or a SpikeballBounceAway
 * marker uses the default bounce. A CustomSpikeballBounceAway component handles the bounce itself,
 * and water cuts the speed. When canCollideWithShip is set, the ship's hit sphere or shield also
 * bounces it away from the ship. A shield hit spawns particles as well. Reflected collision events
 * from the BulletController make it bounce off the other object. The ship is found by tag in
 * Start.
 */
using UnityEngine;

public class SpikeballController : MonoBehaviour
{
    public GameObject shieldHitParticles;
    
    public bool canCollideWithShip { get; set; }
    
    private static readonly float BouncePower = 15f;
    private static readonly float WaterVelocityReduction = 0.15f;
    
    private Rigidbody selfRigidbody;
    private GameObject ship;
    private Rigidbody shipRigidbody;
    
    private void OnEnable()
    {
        GetComponent<BulletController>().CollisionEvent += collisionEventHandler;
    }

    private void OnDisable()
    {
        GetComponent<BulletController>().CollisionEvent -= collisionEventHandler;
    }

    private void Awake()
    {
        selfRigidbody = GetComponent<Rigidbody>();
    }

    private void Start()
    {
        ship = GameObject.FindWithTag("Ship");
        // The ship's rigidbody is cached only when the ship exists and is active at Start.
        if (GameObjectUtilities.NotNullAndActive(ship))
        {
            shipRigidbody = ship.GetComponent<Rigidbody>();
        }
    }

    private void bounceAwayFromObject(GameObject other)
    {
        Vector3 bounceDirection = (transform.position - other.transform.position).normalized;
        Vector3 force = bounceDirection * BouncePower;
        if (other == ship)
        {
            Vector3 shipVelocity = shipRigidbody.velocity;
            float dotProduct = Vector3.Dot(bounceDirection, shipVelocity);

            // Only the part of the ship's velocity along the bounce direction counts, and never
            // less than 0. For example, with a direction of (1,0,0) and a ship velocity of
            // (3,4,0), the projection is (3,0,0), giving a velocity of (36,0,0).
            Vector3 projectedShipVelocity = bounceDirection * Mathf.Max(dotProduct, 0);
            selfRigidbody.velocity = Vector3.zero;
            selfRigidbody.AddForce(force * 2 + projectedShipVelocity * 2, ForceMode.VelocityChange);
        }
        else
        {
            // For other objects, the new velocity is half of the reflected incoming velocity plus
            // a push of 15 away from the object's center.
            Vector3 reflectedForce =
                Vector3.Reflect(GetComponent<Rigidbody>().velocity, -bounceDirection) * 0.5f;
            selfRigidbody.velocity = Vector3.zero;
            selfRigidbody.AddForce(reflectedForce + force, ForceMode.VelocityChange);
        }
    }
    
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Terrain") || other.CompareTag("SealedWarpExit") || other.GetComponent<SpikeballBounceAway>() != null)
        {
            bounceAwayFromObject(other.gameObject);
        }
        else if (other.GetComponent<CustomSpikeballBounceAway>() != null)
        {
            other.GetComponent<CustomSpikeballBounceAway>().BounceAway(gameObject);
        }
        else if (other.CompareTag("WaterTerrain"))
        {
            // Each entry into water multiplies the current velocity by 0.15.
            selfRigidbody.velocity = selfRigidbody.velocity * WaterVelocityReduction;
        }

        // This is checked separately from the branches above, so a single trigger entry can cause
        // both a bounce and a ship bounce.
        if (canCollideWithShip)
        {
            if (other.CompareTag("ShipHitSphere"))
            {
                bounceAwayFromObject(ship);
            }
            else if (other.gameObject.CompareTag("Shield"))
            {
                bounceAwayFromObject(ship);
                Instantiate(shieldHitParticles, transform.position, Quaternion.identity);
            }
        }
    }

    private void collisionEventHandler(GameObject sender, BulletCollisionEventArgs eventArgs)
    {
        // Only Reflected impacts bounce the spikeball. Other impact types are left to the
        // BulletController.
        if (eventArgs.impactType == BulletCollisionEventArgs.CollisionType.Reflected)
        {
            bounceAwayFromObject(eventArgs.other);
        }
    }
}
