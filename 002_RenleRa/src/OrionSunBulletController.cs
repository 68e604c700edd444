/*
 * Explodes Orion's sun bullet on touching the ship, its shield or an extension: it spawns the
 * explosion, shakes the camera and destroys the bullet.
 */
using UnityEngine;

public class OrionSunBulletController : MonoBehaviour {

	public GameObject sunExplosionPrefab;
	public CameraShakeAnimationType cameraShakeType;

	/// <summary>
	/// Stops later triggers from repeating the explosion before the bullet is gone.
	/// </summary>
	bool willBeDestroyed = false;

	void OnTriggerEnter (Collider other) {

		if (other.CompareTags("ShipHitSphere", "Shield", "ShipExtension") && !willBeDestroyed) {
			willBeDestroyed = true;
			Instantiate(sunExplosionPrefab, transform.position, Quaternion.identity);
			GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(cameraShakeType);
			GetComponent<BulletController>().DestroyBullet();
		}

	}

}
