/*
 * Shield override that gives full weight only while the chain bullet is extending and the ray
 * along its parent's up axis, pointing toward the ship, hits a slightly enlarged sphere around the
 * ship.
 */
using UnityEngine;

// AI Override
public class ChainBulletShieldAIOverride : ShieldAIOverride
{
    /// <summary>
    /// Added to the ship radius for the ray test. For example, a ship radius of 2 is tested as 5.
    /// </summary>
    private static readonly float AdditionalShipRadius = 3.0f;
    
    public Transform parentTransform;
    public ChainBulletController chainBulletController;

    GameObject ship;
    Transform shipTransform;
    ShipController shipController;

    // Use this for initialization
    void Start()
    {
        this.ship = GameObject.FindWithTag("Ship");

        if (GameObjectUtilities.NotNullAndActive(this.ship))
        {
            this.shipTransform = this.ship.GetComponent<Transform>();
            this.shipController = this.ship.GetComponent<ShipController>();
        }
    }

    public override float Weight()
    {
        if (this.chainBulletController.currentState != ChainBulletController.State.Extending)
        {
            return 0.0f;
        }

        Vector3 centerToShip = this.shipTransform.position - this.parentTransform.position;
        Vector3 centerDirection = this.parentTransform.up;

        // A negative dot product means the ship is behind the parent's up axis, which gives zero
        // weight.
        if (Vector3.Dot(centerToShip, centerDirection) >= 0.0f)
        {
            if (MathUtilities.RaySphereCollision(this.parentTransform.position, centerDirection,
                    this.shipTransform.position, this.shipController.radius + ChainBulletShieldAIOverride.AdditionalShipRadius))
            {
                return 1.0f;
            }

            return 0.0f;
        }

        return 0.0f;
    }

    public override Vector3 AIDirection()
    {
        // Direction from the ship toward the parent.
        return this.parentTransform.position - this.shipTransform.position;
    }
}
