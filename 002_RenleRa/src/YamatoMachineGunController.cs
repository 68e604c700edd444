/*
 * Runs a machine gun from YamatoStateChangedEvent for its own module. Entering Firing always
 * starts preFireDelay, whose callback fire shoots once and starts machineGunTimer with fireBullet
 * as its callback. Ready turns on the ready sparks and their sound. Leaving Firing or entering
 * None turns suction back on and stops both timers.
 */
using UnityEngine;

public class YamatoMachineGunController : MonoBehaviour {
	// Scene references
	public GameObject bulletPrefab;
	public GameObject yamatoPlane;
	public GameObject bulletSpawnPoint;
	public ParticleSystem suctionParticleSystem;
	public ParticleSystem sparksParticleSystem;

	// Timers
	public CoroutineTimer machineGunTimer;
	public float camShakeAmount;
	public CoroutineTimer preFireDelay;

	public GameObject preFireParticles;

	void OnEnable () {
		EventManager.SharedInstance.AddListener<YamatoStateChangedEvent>(yamatoStateChangedEventHandler);
	}
	
	void OnDisable () {
		EventManager.SharedInstance.RemoveListener<YamatoStateChangedEvent>(yamatoStateChangedEventHandler);
	}
	
	void yamatoStateChangedEventHandler (YamatoStateChangedEvent e) {
		if (e.yamatoModule != gameObject) {
			return;
		}	
		
		if (e.previousState == YamatoState.Firing) {
			stopFiring();
		}
		
		if (e.newState == YamatoState.Firing) {
			preFire();
		}
		else if (e.newState == YamatoState.Ready) {
			becomeReady();
		}
		else if (e.newState == YamatoState.None) {
			stopFiring();
		}
	}
	
	void becomeReady () {
		sparksParticleSystem.enableEmission = true;
		suctionParticleSystem.enableEmission = false;
		sparksParticleSystem.GetComponent<AudioSource>().Play();
	}
	
	void preFire () {
		// fire runs only from this timer's callback, never directly from the state handler.
		preFireDelay.Start(gameObject, fire);

		if (preFireParticles != null) {
			GameObject vfxToInstantiate = Instantiate(preFireParticles, bulletSpawnPoint.transform.position, Quaternion.identity) as GameObject;
			vfxToInstantiate.transform.parent = bulletSpawnPoint.transform;
		}
	}

	void fire () {
		sparksParticleSystem.enableEmission = false;
		// The first shot is fired here directly; later shots come from machineGunTimer's callback.
		fireBullet();

		machineGunTimer.Start(gameObject, fireBullet);
	}

	void fireBullet () {
		// Bullets spawn at the spawn point's x, y and rotation with z forced to 0, and each shot
		// shakes the camera along yamatoPlane's up axis.
		Instantiate(bulletPrefab, new Vector3(bulletSpawnPoint.transform.position.x, bulletSpawnPoint.transform.position.y, 0.0f), bulletSpawnPoint.transform.rotation);
		GameObject.FindGameObjectWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraDirectional(yamatoPlane.transform.up * camShakeAmount);
	}
	
	void stopFiring () {
		suctionParticleSystem.enableEmission = true;
		// Both the pre-fire delay and the repeating timer are stopped here, so no shot follows.
		preFireDelay.Stop();
		machineGunTimer.Stop();
	}
}
