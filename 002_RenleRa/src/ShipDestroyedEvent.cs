/*
 * Game event whose only payload is a ship GameObject passed to its constructor.
 */
using UnityEngine;

public class ShipDestroyedEvent : GameEvent {
	public GameObject ship;
	
	// Constructor
	public ShipDestroyedEvent (GameObject ship) {
		this.ship = ship;
	}
}
