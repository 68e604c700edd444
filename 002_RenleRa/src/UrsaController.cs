/*
 * Keeps the Ursa boss upright and filters its damage and impact events. Handlers are attached to
 * its HealthAndDamageNew in Start and detached in OnDestroy.
 */
using UnityEngine;

public class UrsaController : MonoBehaviour {

	private HealthAndDamageNew healthAndDamage;

	void Start () 
	{
		healthAndDamage = GetComponent<HealthAndDamageNew>();
		healthAndDamage.DamageEvent += damageEventHandler;
		healthAndDamage.ImpactEvent += impactEventHandler;
	}

	void OnDestroy()
	{
		healthAndDamage.DamageEvent -= damageEventHandler;
		healthAndDamage.ImpactEvent -= impactEventHandler;
	}
	//for preventing from flipping
	void FixedUpdate(){
		Vector3 rotation = transform.rotation.eulerAngles;
		transform.rotation = Quaternion.Euler (0, 0, rotation.z);
	}
	void damageEventHandler(GameObject sender, DamageEventArgs eventArgs)
	{
		if (eventArgs.other != null)
		{
			if (eventArgs.other.CompareTag("ShipHitSphere") || eventArgs.other.CompareTag("Shield"))
			{
				// For hits from objects tagged ShipHitSphere or Shield, the reported damage amount
				// is added back to health. Hits from other sources are left alone.
				healthAndDamage.health += eventArgs.damage;
			}
		}
	}
	void impactEventHandler(GameObject sender, ImpactEventArgs eventArgs)
	{
		if (eventArgs.other != null)
		{
			if (eventArgs.other.CompareTag("Asteroid") || eventArgs.other.CompareTag("EnemyPusher"))
			{
				// For asteroid or EnemyPusher impacts, this calls Impact again with the direction
				// reversed and this object as the other. All other impact arguments are passed
				// through.
				healthAndDamage.Impact(eventArgs.impactForce, -eventArgs.direction, eventArgs.zeroVelocityBeforeApplyingForce, eventArgs.forceMode, gameObject, eventArgs.forwardingOther);
			}
		}
	}
}
