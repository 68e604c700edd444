/*
 * Temporarily overrides a bullet's friendly pass-through flags for ship, shields and ship
 * extensions. Awake saves the three current values, writes the configured ones and starts a timer
 * of passThroughTimerDuration. When the timer fires, the saved values are written back. For
 * example, with passThroughShip true and a prefab value of false, the ship flag reads true until
 * the timer fires and false afterwards.
 */
using UnityEngine;

public class ShipPassThroughTimer : MonoBehaviour
{
	public bool passThroughShip;
	public bool passThroughShields;
	public bool passThroughShipExtensions;
	public float passThroughTimerDuration;

	private bool cachedShipPassThrough;
	private bool cachedShieldsPassThrough;
	private bool cachedShipExtensionsPassthrough;

	private void Awake()
	{
		var bulletController = GetComponent<BulletController>();
		cachedShipPassThrough = bulletController.friendlyPassThroughProperties.ship;
		cachedShieldsPassThrough = bulletController.friendlyPassThroughProperties.shields;
		cachedShipExtensionsPassthrough = bulletController.friendlyPassThroughProperties.shipExtensions;

		bulletController.friendlyPassThroughProperties.ship = passThroughShip;
		bulletController.friendlyPassThroughProperties.shields = passThroughShields;
		bulletController.friendlyPassThroughProperties.shipExtensions = passThroughShipExtensions;

		var timer = new CoroutineTimer(passThroughTimerDuration);
		timer.Start(gameObject, passThroughTimerFired);
	}

	private void passThroughTimerFired()
	{
		var bulletController = GetComponent<BulletController>();
		bulletController.friendlyPassThroughProperties.ship = cachedShipPassThrough;
		bulletController.friendlyPassThroughProperties.shields = cachedShieldsPassThrough;
		bulletController.friendlyPassThroughProperties.shipExtensions = cachedShipExtensionsPassthrough;
	}
}
