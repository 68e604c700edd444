/*
 * Game event that carries a single ship GameObject, supplied through its constructor.
 */
using UnityEngine;

public class ShipWillDestroyEvent : GameEvent {
	public GameObject ship;
	
	// Constructor
	public ShipWillDestroyEvent (GameObject ship) {
		this.ship = ship;
	}
}
