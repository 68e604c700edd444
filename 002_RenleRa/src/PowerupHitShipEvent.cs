/*
 * Game event carrying the powerup object that hit the ship.
 */
using UnityEngine;
public class PowerupHitShipEvent : GameEvent
{
    public GameObject powerup;

    public PowerupHitShipEvent(GameObject powerup)
    {
        this.powerup = powerup;
    }
}
