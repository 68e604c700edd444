/*
 * Shield override for an electro ball that gives weight only when the ball is within reach of the
 * ship and a predicted path would hit it. The weight grows with the ball's current radius,
 * measured against the distance to the ship's surface.
 */
using UnityEngine;

// AI Override
public class ElectroBallShieldAIOverride : ShieldAIOverride
{
    private Transform selfTransform;
    
    private GameObject ship;
    private Transform shipTransform;
    private ShipController shipController;
    private Rigidbody shipRigidbody;

    private ElectroBallController electroBallController;

    private static readonly float AnticipationBias = 4.0f;

    private void Start()
    {
        this.ship = GameObject.FindWithTag("Ship");

        this.selfTransform = this.transform;
        this.shipTransform = this.ship.transform;

        this.shipRigidbody = this.ship.GetComponent<Rigidbody>();
        this.shipController = this.shipTransform.GetComponent<ShipController>();

        this.electroBallController = GetComponent<ElectroBallController>();
    }

    public override float Weight()
    {
        float weight;
        // Distance from the ship's surface, not from its centre.
        float distance = (this.shipTransform.position - this.selfTransform.position).magnitude - this.shipController.radius;

        Vector3 predictedVector = (this.ship.transform.position - this.transform.position).normalized*this.electroBallController.speed;
        // Takes away the share of the ship's velocity that runs along the ball's path. If the ship
        // moves straight away (dot 1), its full velocity is removed; if it moves toward the ball,
        // Clamp01 makes the correction zero.
        Vector3 predictedDirection = predictedVector - this.shipRigidbody.velocity*Mathf.Clamp01(Vector3.Dot(predictedVector.normalized, this.shipRigidbody.velocity.normalized));
        bool predictedCollision = MathUtilities.RaySphereCollision(this.selfTransform.position, predictedDirection, this.shipTransform.position, this.shipController.radius);
        
        // The reach is the ball's maxRadius plus 4. For example, a maxRadius of 6 gives zero
        // weight beyond 10 units from the ship's surface.
        if (distance > this.electroBallController.maxRadius + AnticipationBias  ||  !predictedCollision)
        {
            weight = 0.0f;
        }
        else
        {
            // The current radius goes to RescaleToRange, with 0 and the surface distance as input
            // bounds and 0 to 1 as output.
            weight = MathUtilities.RescaleToRange(0.0f, distance, 0.0f, 1.0f, this.electroBallController.currentRadius, true);
        } 

        return weight;
    }

    public override Vector3 AIDirection()
    {
        return this.selfTransform.position - this.shipTransform.position;
    }
}
