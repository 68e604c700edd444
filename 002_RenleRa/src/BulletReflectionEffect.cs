/*
 * When a bullet enters this trigger and this object's health is flagged as a reflector, enemy and
 * neutral bullets that are reflectable and set to be destroyed are removed. Solid bullets take
 * damage equal to their full health, credited to this object. Other bullets are destroyed after
 * destroyBulletDelay.
 */
using UnityEngine;

public class BulletReflectionEffect : MonoBehaviour
{
	public float destroyBulletDelay;
	
	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Bullet"))
		{
			HealthAndDamageNew hitHealth = GetComponent<HealthAndDamageNew>();
			BulletController bullet = other.GetComponent<BulletController>();
			
			if (hitHealth.reflectionProperties.reflector)
			{
				if (bullet.origin == BulletController.BulletOrigin.Enemy
				    || bullet.origin == BulletController.BulletOrigin.ChaoticNeutral
				    || bullet.origin == BulletController.BulletOrigin.TrueNeutral)
				{
					if (bullet.reflectionProperties.reflectable)
					{
						if (bullet.destroyOnCollision || bullet.destroyIfCantKill)
						{
							if (bullet.solid)
							{
								HealthAndDamageNew bulletHealth = other.GetComponent<HealthAndDamageNew>();
								bulletHealth.Damage(bulletHealth.health, gameObject);
							}
							else
								GameObject.Destroy(other.gameObject, destroyBulletDelay);
						}
					}
				}
			}
		}
	}
}
