/*
 * Turret override that weights this object by how close it is to the ship and aims ahead of it
 * using its measured velocity. FixedUpdate measures that velocity from the position change per
 * fixed step, only while TimeManager.timeScaleActive is true. A death event sets killed, which
 * forces the weight to zero.
 */
using UnityEngine;

// AI Override
public class CetusTurretAIOverride : TurretAIOverride
{
    private Vector3 lastPosition;
    private Vector3 currentPosition;
    private Vector3 velocity;
    
    private bool killed;

    Transform selfTransform;
    Transform shipTransform;
    ShipController shipController;
    GameObject ship;

    private void OnEnable()
    {
        HealthAndDamageNew healthAndDamageNew = GetComponent<HealthAndDamageNew>();
        healthAndDamageNew.DeathEvent += this.deathEventHandler;
    }

    private void OnDisable()
    {
        HealthAndDamageNew healthAndDamageNew = GetComponent<HealthAndDamageNew>();
        healthAndDamageNew.DeathEvent -= this.deathEventHandler;
    }

    private void Start()
    {
        this.ship = GameObject.FindWithTag("Ship");
        this.selfTransform = this.transform;
        this.shipTransform = ship.transform;
        this.shipController = this.shipTransform.GetComponent<ShipController>();
    }

    private void FixedUpdate()
    {
        if (TimeManager.timeScaleActive)
        {
            this.currentPosition = this.selfTransform.position;
            // Finite difference: moving 0.2 units in a 0.02 s step gives a speed of 10 units/s.
            this.velocity = (this.currentPosition - this.lastPosition)/TimeManager.fixedDeltaTime;
            this.lastPosition = this.currentPosition;
        }
    }

    /// <summary>
    /// Zero for a negative priority or after death. Otherwise the squared distance to the ship goes
    /// to RescaleToRange, with the squared OverlapSphereRadius and squared ship radius as input
    /// bounds and 0 to 1 as output.
    /// </summary>
    public override float Weight()
    {
        if (this.priority < 0)
        {
            return 0.0f;
        }
        if (killed)
        {
            return 0.0f;
        }

        float distanceSqrd = (this.selfTransform.position - this.ship.transform.position).sqrMagnitude;

        return MathUtilities.RescaleToRange(AITurretProperties.OverlapSphereRadius*AITurretProperties.OverlapSphereRadius, this.shipController.radius*this.shipController.radius,
            0.0f, 1.0f, distanceSqrd, false);
    }

    public override Vector3 AIDirection()
    {
        // Aims at the collider's bounds centre plus one second of the measured velocity.
        return this.GetComponent<Collider>().bounds.center + this.velocity;
    }

    private void deathEventHandler(GameObject sender, DeathEventArgs eventArgs)
    {
        this.killed = true;
    }
}
