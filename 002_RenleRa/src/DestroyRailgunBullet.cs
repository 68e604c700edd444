/*
 * Destroys railgun bullets that touch this object, either when they enter its trigger or when they
 * damage it, as destroyType selects. A bullet counts when it is tagged Bullet and has a
 * RailgunBulletIdentifier, and destruction goes through its BulletController.
 */
using UnityEngine;

public class DestroyRailgunBullet: MonoBehaviour {
	public enum Type {
		DestroyOnDamage,
		DestroyOnCollision,
	}

	public Type destroyType;

	/// <summary>
	/// Subscription follows enable state, so a disabled object ignores damage.
	/// </summary>
	void OnEnable() {
		GetComponent<HealthAndDamageNew>().DamageEvent += damageEventHandler;
	}

	void OnDisable() {
		GetComponent<HealthAndDamageNew>().DamageEvent -= damageEventHandler;
	}

	void OnTriggerEnter (Collider other) {
		if(destroyType == Type.DestroyOnCollision && isRailgunBullet(other.gameObject)) {
			other.GetComponent<BulletController>().DestroyBullet();
		}
	}

	bool isRailgunBullet(GameObject other) {
		return other != null && other.CompareTag("Bullet") && other.GetComponent<RailgunBulletIdentifier>() != null;
	}

	void damageEventHandler(GameObject sender, DamageEventArgs eventArgs) {
		if(destroyType == Type.DestroyOnDamage && isRailgunBullet(eventArgs.other)) {
			eventArgs.other.GetComponent<BulletController>().DestroyBullet();
		}
	}
}
