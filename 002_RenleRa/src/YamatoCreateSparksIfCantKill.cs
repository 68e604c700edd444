/*
 * Spawns sparks where this trigger enters an enemy. Invincible enemies get
 * invincibleParticlesPrefab; others get hitParticlesPrefab when the bullet's damage does not
 * exceed their health or they carry a BulletDamageModifier.
 */
using UnityEngine;

public class YamatoCreateSparksIfCantKill : MonoBehaviour {
	public GameObject hitParticlesPrefab;
	public GameObject invincibleParticlesPrefab;

	void OnTriggerEnter (Collider other) {
		if (other.CompareTag("Enemy")) {
			Vector3 pos = other.GetComponent<Transform>().position;
			if (other.GetComponent<SphereCollider>() != null) {
				// Moves the point from the enemy's center toward this object by the collider
				// radius, which puts the sparks on the enemy's near surface.
				pos += (GetComponent<Transform>().position - other.GetComponent<Transform>().position).normalized * other.GetComponent<SphereCollider>().radius;
			}
			else if (other.GetComponent<CapsuleCollider>() != null) {
				pos += (GetComponent<Transform>().position - other.GetComponent<Transform>().position).normalized * other.GetComponent<CapsuleCollider>().radius;
			}
			pos = pos.XY();

			HealthAndDamageNew enemyHD = other.GetAttachedHealthAndDamage();
			if (enemyHD != null) {
				if (enemyHD.isInvincible) {
					Instantiate(invincibleParticlesPrefab, pos, Quaternion.identity);
				}
				else if (GetComponent<BulletController>().damage <= enemyHD.health || other.GetComponent<BulletDamageModifier>() != null) {
					Instantiate(hitParticlesPrefab, pos, Quaternion.identity);
				}
			}
		}
	}
}
