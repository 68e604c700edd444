/*
 * Shield override with full weight while the trigger overlaps a collider tagged ShipHitSphere. Its
 * direction comes from a raycast along the security gun's up axis. The gun transform is assigned
 * only when PlaceholderReplaced reports the replacement object, so AIDirection depends on that
 * call having happened.
 */
using UnityEngine;

// AI Override
public class SecurityGunShieldAIOverride : ShieldAIOverride, IPlaceholderReplacementNotificationHandler
{
    private bool collidingWithShip;
    private Transform securityGunTransform;
    private SecurityGunController securityGunController;
    private GameObject ship;
    private Transform shipTransform;

    // Use this for initialization
    private void Start()
    {
        this.ship = GameObject.FindWithTag("Ship");
        this.shipTransform = this.ship.GetComponent<Transform>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("ShipHitSphere"))
        {
            this.collidingWithShip = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("ShipHitSphere"))
        {
            this.collidingWithShip = false;
        }
    }

    public override float Weight()
    {
        return this.collidingWithShip ? 1 : 0;
    }

    public override Vector3 AIDirection()
    {
        if (GameObjectUtilities.NotNullAndActive(this.ship))
        {
            RaycastHit hit;
            // The layer mask limits the ray to the ShipHitSphere layer. On a hit, the result is
            // the unit vector from the ship to the hit point.
            if (Physics.Raycast(this.securityGunTransform.position, this.securityGunTransform.up, 
                out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("ShipHitSphere")))
            {
                return (hit.point - this.shipTransform.position).normalized;
            }
            // Fallback when the ray hits nothing: the unit vector from the ship to the gun.
            return (this.securityGunTransform.position - this.shipTransform.position).normalized;
        }

        return Vector3.zero;
    }

    /// <summary>
    /// The replacement object's transform becomes the origin and axis for the raycast.
    /// </summary>
    public void PlaceholderReplaced(GameObject placeholder, GameObject replacement)
    {
        this.securityGunTransform = replacement.GetComponent<Transform>();
    }
}
