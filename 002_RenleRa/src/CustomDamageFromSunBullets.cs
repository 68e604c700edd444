/*
 * Replaces the damage that a bullet named SunBullet deals to this object with a configured amount,
 * by handling the health component's damage event while enabled.
 */
using UnityEngine;

public class CustomDamageFromSunBullets : MonoBehaviour {
	
	public float sunBulletDamageOverride;
	private HealthAndDamageNew healthAndDamage;
	
	void OnEnable() {
		HealthAndDamageNew healthAndDamage = GetComponent<HealthAndDamageNew>();
		healthAndDamage.DamageEvent += damageEventHandler;
	}
	
	void OnDisable() {
		HealthAndDamageNew healthAndDamage = GetComponent<HealthAndDamageNew>();
		healthAndDamage.DamageEvent -= damageEventHandler;
	}
	
	void Awake() {
		healthAndDamage = GetComponent<HealthAndDamageNew>();
	}
	
	void damageEventHandler(GameObject sender, DamageEventArgs eventArgs) {
		// Only Bullet-tagged colliders whose clean name is SunBullet qualify. Example: with damage
		// 10 and override 3, health rises 10 and then drops 3, so if the default 10 was already
		// taken the net loss is 3.
		if(eventArgs.other != null && eventArgs.other.CompareTag("Bullet") && eventArgs.other.GetCleanName() == "SunBullet") {
			healthAndDamage.health += eventArgs.damage; // Add the default damage
			healthAndDamage.health -= sunBulletDamageOverride; // Take away the custom damage
		}
	}
	
}
