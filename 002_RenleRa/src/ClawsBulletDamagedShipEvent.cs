/*
 * Data-less event that ClawsBulletController raises through EventManager when a claws bullet hits
 * the ship.
 */
using UnityEngine;

public class ClawsBulletDamagedShipEvent : GameEvent
{ }
