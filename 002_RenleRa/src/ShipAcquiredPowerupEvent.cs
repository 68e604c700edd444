/*
 * Event data naming the powerup type the ship acquired and that powerup's game object.
 */
using UnityEngine;

public class ShipAcquiredPowerupEvent : GameEvent {
    public PowerupController.PowerupType powerupType;
    public GameObject powerup;

    public ShipAcquiredPowerupEvent(PowerupController.PowerupType powerupType, GameObject powerup) {
        this.powerupType = powerupType;
        this.powerup = powerup;
    }
}
