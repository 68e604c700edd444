using UnityEngine;

/// <summary>
/// AI override for a shield that steers relative to the player's ship.
/// </summary>
public class OrionClubAIOverride : ShieldAIOverride
{
	//to save performance, cache the transform component (as transform shortcut is slow)
	Transform selfTransform = null;
	
    //... and the ship's transform and controller.
	Transform shipTransform = null;
    ShipController shipController = null;

    // The player's ship.
    GameObject ship = null;

    void Awake()
    {
        //cache the transform component
        selfTransform = transform;
    }

    // Use this for initialization
    void Start()
    {
        // Try to find the player reference.
        ship = GameObject.FindWithTag("Ship");

        if (GameObjectUtilities.NotNullAndActive(ship))
        {
            shipTransform = ship.transform;
            shipController = shipTransform.GetComponent<ShipController>();
        }
    }

    /// <summary>
    /// Returns the weight for the AI controller to choose the best controller from all that an agent has, rescaled from the distance to the ship.
    /// </summary>
    /// <returns>The weight for this override.</returns>
    public override float Weight()
    {
        // A negative priority removes this override from selection entirely.
        if (priority < 0)
            return 0;

        float distanceToShip = (selfTransform.position - ship.transform.position).sqrMagnitude;

        // Both bounds are squared to match the squared distance, so no square root is taken; a
        // sphere radius of 10 and ship radius of 2 give weight 0 at 100 and 1 at 4.
        return MathUtilities.RescaleToRange(AIShieldProperties.OverlapSphereRadius * AIShieldProperties.OverlapSphereRadius, shipController.radius * shipController.radius, 0.0f, 1.0f, distanceToShip, true);
    }

    public override Vector3 AIDirection()
    {
        // Points from the ship toward this shield, not toward the ship.
        return (selfTransform.position - shipTransform.position);

    }
}
