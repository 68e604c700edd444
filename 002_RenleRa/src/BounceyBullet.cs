/*
 * Turns a bullet so it heads away from what it touches. Invincible enemies, terrain, the ship's
 * hit sphere and shields all go through bounceAway. A ship hit also pushes the ship with an
 * impulse and can shake the camera. Start caches the transform and HealthAndDamageNew of the
 * object tagged "Ship", so one must exist when the bullet starts.
 */
using UnityEngine;

public class BounceyBullet : MonoBehaviour {
	public float shipImpactForce;
	public bool shakeCamOnShipImpact;
	public bool destroyIfCantKillEnemy;

	private Transform selfTransform;
	private Transform shipTransform;
	private HealthAndDamageNew shipHD;

	void Awake () {
		selfTransform = GetComponent<Transform>();
	}

	void Start () {
		shipTransform = GameObject.FindWithTag("Ship").GetComponent<Transform>();
		shipHD = shipTransform.GetComponent<HealthAndDamageNew>();
	}

	void OnTriggerEnter (Collider other) {
		if (other.CompareTag("Enemy")) {
			HealthAndDamageNew enemyHD = other.GetAttachedHealthAndDamage();
			if (enemyHD != null && enemyHD.isInvincible) {
				bounceAway(enemyHD.GetComponent<Transform>());
			}
			else if (enemyHD != null && enemyHD.health > GetComponent<BulletController>().damage && destroyIfCantKillEnemy) {
				GetComponent<BulletController>().DestroyBullet();
			}
		} else if (other.CompareTag("Terrain")) {
			bounceAway(other.GetComponent<Transform>());
		} else if (other.CompareTag("ShipHitSphere")) {
			bounceAway(shipTransform);
			shipHD.Impact(shipImpactForce, (shipTransform.position - selfTransform.position).normalized.XY(), false, ForceMode.Impulse, null, null);
			if (shakeCamOnShipImpact) {
				GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(CameraShakeAnimationType.Minor);
			}
		} else if (other.CompareTag("Shield")) {
			bounceAway(shipTransform);
		}
	}

	void bounceAway (Transform otherTransform) {
		Vector3 otherToSelf = selfTransform.position - otherTransform.position;
		// Turning by at most 2π radians lines up fully with otherToSelf, and only the z angle of
		// the turn is applied, so the bullet's up axis points away from the other object's center
		// within the XY plane.
		Vector3 newUp = Vector3.RotateTowards(selfTransform.up, otherToSelf, 2 * Mathf.PI, Mathf.Infinity);

		Quaternion rotationBetween = Quaternion.FromToRotation(selfTransform.up, newUp);
		
		selfTransform.Rotate(0.0f, 0.0f, rotationBetween.eulerAngles.z);
	}
}
