/*
 * Shield override that weights an enemy ship by its distance to the player ship and points from
 * the player ship to it.
 */
using UnityEngine;

// AI Override
public class EnemyShipShieldAIOverride : ShieldAIOverride
{
    private Transform selfTransform;
    
    private GameObject ship;
    private Transform shipTransform;
    private ShipController shipController;

    // Use this for initialization
    private void Start()
    {
        this.ship = GameObject.FindWithTag("Ship");

        this.selfTransform = this.transform;
        this.shipTransform = this.ship.transform;
        
        this.shipController = this.shipTransform.GetComponent<ShipController>();
    }

    /// <summary>
    /// Zero for a negative priority. Otherwise the squared distance goes to RescaleToRange, with
    /// the squared OverlapSphereRadius and squared ship radius as input bounds; unlike the Cetus
    /// turret, the last flag is true.
    /// </summary>
    public override float Weight()
    {
        if (this.priority < 0)
        {
            return 0.0f;
        }

        float distanceSqrd = (this.selfTransform.position - this.ship.transform.position).sqrMagnitude;

        return MathUtilities.RescaleToRange(AIShieldProperties.OverlapSphereRadius*AIShieldProperties.OverlapSphereRadius, this.shipController.radius*this.shipController.radius,
            0.0f, 1.0f, distanceSqrd, true);
    }

    public override Vector3 AIDirection()
    {
        return this.selfTransform.position - this.shipTransform.position;
    }
}
