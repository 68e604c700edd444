/*
 * Runs a buzzsaw weapon from YamatoStateChangedEvent for its own module. Entering Firing sets the
 * animator's firing flag, plays the intro audio, and starts buzzsawSpeedUpTimer. When that timer
 * calls speedUp, the module's rotationSpeed switches to speedWhenFiring, the blade starts spinning
 * in LateUpdate, and the saw bullet is spawned under the spawn point. stopFiring undoes all of
 * this and restores the rotation speed cached in Start.
 */
using UnityEngine;

public class YamatoBuzzsawController : MonoBehaviour {
	// Scene references
	public GameObject bulletPrefab;
	public ParticleSystem suctionParticleSystem;
	public GameObject yamatoPlane;
	public GameObject bladeObject;
	public bool changeSpeedWhenFiring;
	public float speedWhenFiring;
	public float bladeRotationSpeed;

	// Timers and animation, audio, etc
	public float audioLoopDelay = 0.7f;
	public CoroutineTimer buzzsawSpeedUpTimer;
	public Animator buzzsawAnimator;
	public AudioSource audioIntro;
	public AudioSource audioLoop;
	public AudioSource audioOutro;

	// Fields related to the oscillation
	public Transform bulletSpawnPointTransform;
	public float oscillationReach;
	public float oscillationSpeed;
	public bool audioPitchBasedOnOscillation;
	public Transform tipBoneTransform;
	public float oscillationInPitch = 1f;
	public float oscillationOutPitch = 1f;

	private GameObject currentBullet;

	private float cachedSpeed;
	private bool spinning;

	private static readonly float MetalBeamBuzzsawOutDistance = - 5.5f;
	private static readonly float MetalBeamBuzzsawInDistance = -1.0f;

	private YamatoModuleController moduleController;

	void Awake () {
		// The animator parameters are set once in Awake, so later changes to these fields do not
		// reach the animation.
		buzzsawAnimator.SetFloat("OscillationSpeed", oscillationSpeed);
		buzzsawAnimator.SetFloat("OscillationReach", oscillationReach);
	}
	
	void Start () {
		moduleController = GetComponent<YamatoModuleController>();
		// The module's normal speed is read before any firing changes it, so stopFiring can
		// restore it.
		cachedSpeed = moduleController.rotationSpeed;

	}
	
	void Update () {
		if(audioPitchBasedOnOscillation) {
			// Maps the tip bone's local x from the in distance -1.0 to the out distance -5.5 onto
			// the pitch range: x = -3.25 gives t = 0.5, halfway between the two pitches, and Lerp
			// clamps values beyond either end.
			audioLoop.pitch = Mathf.Lerp(oscillationInPitch, oscillationOutPitch, ((tipBoneTransform.localPosition.x - MetalBeamBuzzsawInDistance) / (MetalBeamBuzzsawOutDistance - MetalBeamBuzzsawInDistance)));
		}

	}

	void LateUpdate () {
		if (spinning) {
			// bladeRotationSpeed is in degrees per second: 720 at a deltaTime of 0.016 turns the
			// blade 11.52 degrees.
			bladeObject.transform.Rotate(new Vector3(0.0f, 0.0f, bladeRotationSpeed * Time.deltaTime));
		}
	}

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
			fire();
		}
		else if (e.newState == YamatoState.Ready) {
			becomeReady();
		}
		else if (e.newState == YamatoState.None) {
			stopFiring();
		}
	}
	
	void becomeReady () {
		suctionParticleSystem.enableEmission = false;
	}
	
	void fire () {
		buzzsawSpeedUpTimer.Start(gameObject, speedUp);
		buzzsawAnimator.SetBool("Firing", true);
		// The blade stays still during the wind-up; only speedUp starts it spinning.
		spinning = false;
		audioIntro.Play();
		audioLoop.PlayDelayed(audioLoopDelay);
	}
	
	void stopFiring () {
		buzzsawSpeedUpTimer.Stop();
		suctionParticleSystem.enableEmission = true;
		moduleController.rotationSpeed = cachedSpeed;
		buzzsawAnimator.SetBool("Firing", false);
		spinning = false;
		if (currentBullet != null) {
			Destroy(currentBullet);
			currentBullet = null;
		}
		audioLoop.Stop();
		audioOutro.Play();
	}

	void speedUp () {
		moduleController.rotationSpeed = speedWhenFiring;
		spinning = true;

		currentBullet = Instantiate(bulletPrefab, bulletSpawnPointTransform.position, bulletSpawnPointTransform.rotation) as GameObject;
		currentBullet.GetComponent<Transform>().parent = bulletSpawnPointTransform;
	}
}
