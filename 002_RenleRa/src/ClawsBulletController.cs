/*
 * While enabled, listens to this object's bullet collision event and raises a global
 * ClawsBulletDamagedShipEvent when the tag check for ShipHitSphere or Ship passes.
 */
using UnityEngine;

public class ClawsBulletController : MonoBehaviour
{
	void OnEnable()
	{
		GetComponent<BulletController>().CollisionEvent += collisionEventHandler;
	}

	void OnDisable()
	{
		GetComponent<BulletController>().CollisionEvent -= collisionEventHandler;
	}

	void collisionEventHandler(GameObject sender, BulletCollisionEventArgs eventArgs)
	{
		if (eventArgs.other.CompareTags("ShipHitSphere", "Ship"))
		{
			EventManager.SharedInstance.Raise(new ClawsBulletDamagedShipEvent());
		}
	}
}
