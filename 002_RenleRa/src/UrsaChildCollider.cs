/*
 * Deals contact damage and knockback to an active ship hit sphere, shield, or asteroid. The damage
 * is either a preset amount or customDamageAmount. For non-enemy bullets that are reflectable and
 * would be destroyed on collision, this part handles them with its own HealthAndDamageNew. As a
 * reflector, it kills solid bullets and removes other bullets after 0.3 seconds. Otherwise it
 * destroys only bullets that carry DestroyBulletOnTerrainCollision.
 */
using UnityEngine;

[RequireComponent(typeof(YamatoAbsorber))]
public class UrsaChildCollider : MonoBehaviour
{
	public DamageAmount impactDamageDealtAmount;
	public float customDamageAmount;
	public float impactForceDealt;
	public bool zeroShipsVelocityWhenColliding;
	
	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("ShipHitSphere") || other.CompareTag("Shield") || other.CompareTag("Asteroid"))
		{
			if (other.gameObject.activeSelf)
			{
				HealthAndDamageNew healthAndDamage = other.GetAttachedHealthAndDamage();
				
				float damageAmount = customDamageAmount;
				
				// Custom amount is used only when Custom is selected.
				if (impactDamageDealtAmount != DamageAmount.Custom)
				{
					damageAmount = HealthAndDamageNew.DamageForDamageAmount(impactDamageDealtAmount);
				}
				
				healthAndDamage.Damage(damageAmount, gameObject);
				
				// Pushes the other object away from this collider.
				Vector3 forceDirection = (other.transform.position - transform.position).normalized;
				healthAndDamage.Impact(impactForceDealt, forceDirection, zeroShipsVelocityWhenColliding, ForceMode.Impulse);
			}
		}
		else if (other.CompareTag("Bullet"))
		{
			// The reflector setting read below comes from this object's own HealthAndDamageNew, so
			// that component must be present here.
			HealthAndDamageNew healthAndDamage = GetComponent<HealthAndDamageNew>();
			BulletController bulletController = other.GetComponent<BulletController>();
			
			if (bulletController.origin == BulletController.BulletOrigin.Friendly || bulletController.origin == BulletController.BulletOrigin.TrueNeutral || bulletController.origin == BulletController.BulletOrigin.ChaoticNeutral)
			{
				if (bulletController.reflectionProperties.reflectable)
				{
					if (bulletController.destroyOnCollision || bulletController.destroyIfCantKill || other.GetComponent<DestroyBulletOnTerrainCollision>() != null)
					{
						if (healthAndDamage.reflectionProperties.reflector)
						{
							if (bulletController.solid)
							{
								HealthAndDamageNew otherHealthAndDamage = other.GetComponent<HealthAndDamageNew>();
								
								// Dealing damage equal to the bullet's current health kills it
								// through its normal death path.
								otherHealthAndDamage.Damage(otherHealthAndDamage.health, gameObject);
							}
							else
							{
								Destroy (other.gameObject, 0.3f);
							}
						}
						else if (other.GetComponent<DestroyBulletOnTerrainCollision>() != null)
						{
							bulletController.DestroyBullet();
						}
					}
				}
			}
		}
	}
}
