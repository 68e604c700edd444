/*
 * Plays the effects, audio and damage bullet of a beam weapon, driven by YamatoStateChangedEvent
 * for its own module. Entering Firing calls fire, after preFireDelay when its duration is
 * positive, which starts particles, bloom, audio and camera shake and spawns the beam bullet under
 * yamatoPlane. While firing, Update jitters the bloom and casts a ray along the beam, so that a
 * YamatoAbsorber cuts the beam particles and the bullet's BoxCollider short. Leaving Firing or
 * entering None calls stopFiring, which ends the effects and destroys the bullet.
 */
using UnityEngine;

public class YamatoBeamController : MonoBehaviour {
	public GameObject bulletPrefab;
	public ParticleSystem muzzleParticleSystem;
	public ParticleSystem beamParticleSystem;
	public ParticleSystem suctionParticleSystem;
	public ParticleSystem sparksParticleSystem;
	public ParticleSystem planetSparksParticleSystem;
	public GameObject bloom;
	public GameObject yamatoPlane;
	public float camShakeAmount;

	public CoroutineTimer preFireDelay;
	public GameObject preFireParticles;

	public AudioSource audioIntro;
	public AudioSource audioLoop;
	public AudioSource audioOutro;

	private GameObject currentBullet;

	private YamatoModuleController moduleController;
	
	void Start () {
		bloom.SetActive(false);
		muzzleParticleSystem.Stop(false);
		beamParticleSystem.Stop(false);
		beamParticleSystem.Clear(false);
		planetSparksParticleSystem.Stop(false);
		planetSparksParticleSystem.Clear(false);
		moduleController = GetComponent<YamatoModuleController>();
	}

	void OnEnable () {
		// The handler is registered only while enabled, so a disabled beam gets no state changes;
		// OnDisable removes the same handler.
		EventManager.SharedInstance.AddListener<YamatoStateChangedEvent>(yamatoStateChangedEventHandler);
	}
	
	void OnDisable () {
		EventManager.SharedInstance.RemoveListener<YamatoStateChangedEvent>(yamatoStateChangedEventHandler);
	}
	
	void Update () {
		if (moduleController.currentState == YamatoState.Firing && TimeManager.timeScaleActive) {
			// The bloom jitters by up to 10% each frame: a factor of 0.9 to 1.1 gives x from 13.5
			// to 16.5 and y from 11.25 to 13.75, with z fixed at 8.
			float randFactor = Random.Range(0.9f, 1.1f);
			bloom.transform.localScale = new Vector3(15.0f * randFactor, 12.5f * randFactor, 8.0f);
		}

		// The beam length is adjusted only once the bullet exists, so nothing happens here during
		// a pre-fire delay.
		if (moduleController.currentState == YamatoState.Firing && currentBullet != null) {
			RaycastHit hitInfo;
			float newBeamLifetime = 0.0f;
			float maxBeamLength = 70.0f;
			float particleStartLifetime = 0.35f;
			float distanceFromColliderStart = 5.0f;
			// Default end point, maxBeamLength along the beam's up axis, where the sparks go when
			// nothing is hit.
			Vector3 particleSystemToUse = beamParticleSystem.transform.position + transform.up * maxBeamLength;
			int type = TerrainFinder.LayerUtility.DefaultTerrainLayerMask | TerrainFinder.LayerUtility.WaterTerrainLayerMask | (1 << LayerMask.NameToLayer("EnemyShip"));
			// The as cast yields null when the bullet's collider is not a BoxCollider.
			BoxCollider bollider = currentBullet.GetComponent<Collider>() as BoxCollider;
			// The ray starts distanceFromColliderStart units behind the emitter and checks the
			// terrain, water and EnemyShip layers; a hit on a collider without a YamatoAbsorber
			// changes nothing this frame.
			if (Physics.Raycast(beamParticleSystem.transform.position - transform.up * distanceFromColliderStart, transform.up, out hitInfo, maxBeamLength, type)) {
				if (hitInfo.collider.GetComponent<YamatoAbsorber>()) {
					newBeamLifetime = hitInfo.distance;
					particleSystemToUse = hitInfo.point;
					// A hit at distance 40 gives newT = (40 - 5) / 70 = 0.5 and a lifetime of 0.35
					// × 0.5 = 0.175 seconds; the collider becomes 40 long and is centered at 20,
					// so it spans 0 to 40 along local y.
					float newT = (newBeamLifetime - distanceFromColliderStart) / maxBeamLength;
					float newLifetime = particleStartLifetime * newT;
					beamParticleSystem.GetComponent<ParticleSystem>().startLifetime = newLifetime;
					adjustBeamLength(beamParticleSystem, newLifetime);
					// The sparks move to the hit point in x and y and keep their own z.
					planetSparksParticleSystem.transform.position = new Vector3(particleSystemToUse.x, particleSystemToUse.y, planetSparksParticleSystem.transform.position.z);
					planetSparksParticleSystem.Play(false);
					bollider.size = new Vector3(1.0f, hitInfo.distance, 4.0f);
					bollider.center = new Vector3(0,hitInfo.distance * 0.5f, 1);
				}
			}
			else {
				planetSparksParticleSystem.transform.position = new Vector3(particleSystemToUse.x, particleSystemToUse.y, planetSparksParticleSystem.transform.position.z);
				beamParticleSystem.GetComponent<ParticleSystem>().startLifetime = particleStartLifetime;
				planetSparksParticleSystem.Stop(false);
				bollider.size = new Vector3(1.0f, maxBeamLength, 4.0f);
				bollider.center = new Vector3 (0, maxBeamLength * 0.5f, 1);
			}
		}
	}

	/// <summary>
	/// Cuts particles already in flight: a particle's age is its startLifetime minus its remaining
	/// lifetime, and any particle older than newBeamLifetime gets a remaining lifetime of 0 when
	/// written back. With start 0.35 and remaining 0.1, the age is 0.25, which is above 0.175, so
	/// the particle is cut.
	/// </summary>
	void adjustBeamLength(ParticleSystem ps, float newBeamLifetime) {
		ParticleSystem.Particle[] particles = new ParticleSystem.Particle[ps.GetComponent<ParticleSystem>().particleCount];
		int particlesCount = ps.GetComponent<ParticleSystem>().GetParticles(particles);
		for (int i = 0; i < particlesCount; i++) {
			if (particles[i].startLifetime - newBeamLifetime > particles[i].lifetime) {
				particles [i].lifetime = 0;
			}
		}
		ps.GetComponent<ParticleSystem>().SetParticles(particles, particlesCount);
	}

	void yamatoStateChangedEventHandler (YamatoStateChangedEvent e) {
		if (e.yamatoModule != gameObject) {
			return;
		}

		// Leaving Firing always runs stopFiring first; going from Firing to None runs it twice,
		// and the second call finds currentBullet null and skips the destroy.
		if (e.previousState == YamatoState.Firing) {
			stopFiring();
		}

		if (e.newState == YamatoState.Firing) {
			if (preFireDelay.TimerDuration > 0) {
				preFire();
			}
			else {
				fire();
			}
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
		preFireDelay.Start(gameObject, fire);

		if (preFireParticles != null) {
			// The pre-fire effect is parented to yamatoPlane so it moves with it.
			GameObject vfxToInstantiate = Instantiate(preFireParticles, yamatoPlane.transform.position, Quaternion.identity) as GameObject;
			vfxToInstantiate.transform.parent = yamatoPlane.transform;
		}
	}

	void fire () {
		muzzleParticleSystem.Play(false);
		beamParticleSystem.Play(false);
		sparksParticleSystem.enableEmission = false;
		bloom.SetActive(true);
		audioIntro.Play();
		audioLoop.Play();
		GameObject.FindGameObjectWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraDirectional(yamatoPlane.transform.up * camShakeAmount);

		// The bullet is kept in currentBullet so Update can resize its collider and stopFiring can
		// destroy it.
		currentBullet = Instantiate(bulletPrefab, yamatoPlane.transform.position, yamatoPlane.transform.rotation) as GameObject;
		currentBullet.transform.parent = yamatoPlane.transform;
	}

	void stopFiring () {
		// Stops a pending delayed fire when firing ends during the pre-fire delay.
		preFireDelay.Stop();
		muzzleParticleSystem.Stop(false);
		beamParticleSystem.Stop(false);
		beamParticleSystem.Clear(false);
		planetSparksParticleSystem.Stop(false);
		planetSparksParticleSystem.Clear(false);
		suctionParticleSystem.enableEmission = true;
		bloom.SetActive(false);
		audioLoop.Stop();
		audioOutro.Play();

		if (currentBullet != null) {
			Destroy(currentBullet);
			currentBullet = null;
		}
	}
}
