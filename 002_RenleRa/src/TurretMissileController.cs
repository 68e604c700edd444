/*
 * Flies a fired missile: it accelerates along its up axis every physics step, turns through Rotate
 * within maxRotation, and on Commit has its speed replaced by a fixed boost. Timers started in
 * Start end its friendly shield pass-through and, after 0.6 seconds, switch it to its ready look.
 * Screen visibility events destroy it once it stays offscreen long enough, and two such missiles
 * that touch destroy each other once.
 */
using UnityEngine;

public class TurretMissileController : MonoBehaviour {

    public float movingForce;
    public float commitForce;
    public float maxRotation;
    public float allowedTimeOffscreen;
    public CoroutineTimer passThroughShieldTimer;
    public ParticleSystem commitParticles;
    public AudioSource audioCommit;
    public AudioSource audioReady;
    public float cameraShakeAmount;
    public Material finsChargedMat;
    public Material missileChargedMat;
    public Renderer finsRenderer;
    public Renderer missileRenderer;
    public ParticleSystem readyParticles;

    /// <summary>
    /// Set only by Commit and never cleared here, so later Commit calls return early.
    /// </summary>
    public bool committed { get; private set; }
    public bool collidedWithTurretMissile { get; set; }


    private static readonly float DelayBeforeReadyVisuals = 0.6f;

    private CoroutineTimer offscreenTimer;
    private Transform selfTransform;
    private Rigidbody selfRigidbody;

    private void OnEnable() {
        GetComponent<ScreenVisibility>().OnscreenEvent += onscreenEventHandler;
        GetComponent<ScreenVisibility>().OffscreenEvent += offscreenEventHandler;
    }


    private void OnDisable() {
        GetComponent<ScreenVisibility>().OnscreenEvent -= onscreenEventHandler;
        GetComponent<ScreenVisibility>().OffscreenEvent -= offscreenEventHandler;
    }


	private void Awake() {
        selfTransform = GetComponent<Transform>();
        selfRigidbody = GetComponent<Rigidbody>();
        // Built in Awake, which runs before OnEnable's handlers can start it; its duration is read
        // from allowedTimeOffscreen once here.
        offscreenTimer = new CoroutineTimer(allowedTimeOffscreen);
    }
	
	
	private void Start () {
        // passThroughShieldTimer is a serialized field, so its duration comes from the inspector.
        passThroughShieldTimer.Start(gameObject, stopPassingThroughShield);

        CoroutineTimer loadedTimer = new CoroutineTimer(DelayBeforeReadyVisuals);
        loadedTimer.Start(gameObject, setReadyVisuals);
	}
    
    // set visuals after loading
    private void setReadyVisuals () {
        finsRenderer.material = finsChargedMat;
        missileRenderer.material = missileChargedMat;
        readyParticles.Play();
        audioReady.Play();
    }
	
	
	private void FixedUpdate () {
		Vector3 direction = selfTransform.up;
		selfRigidbody.AddForce(direction * movingForce, ForceMode.Acceleration);
	}
	
	
	// NOTE: Using a Rigidbody and a Bullet Prefab does not register this OnTriggerEnter event.
	// To fix, force a rigidbody onto the prefab.
	// http://docs.unity3d.com/ScriptReference/Collider.OnTriggerEnter.html
	private void OnTriggerEnter (Collider other) {
		// if you've collided with a turret missile already, you can't collide with anything else
		// missiles will post self collision announcements themselves
		if(collidedWithTurretMissile) {
			return;
		}
		
		if(!other.CompareTag("Bullet")) {
	        return;
		}

        TurretMissileController otherScript;
	    if(!other.GetComponent<TurretMissileController>(out otherScript)) {
	    	return;
		}
		
		if(otherScript.collidedWithTurretMissile) { // omitting this check has 'self' destruct towards other
			return;
		}
		
		// otherwise destroy both turret missiles and decollide particles
		HealthAndDamageNew healthAndDamage = GetComponent<HealthAndDamageNew>();
		// Each missile takes damage equal to its own current health, credited to the other
		// missile.
		healthAndDamage.Damage(healthAndDamage.health, other.gameObject);
        HealthAndDamageNew otherHealthAndDamage = other.GetComponent<HealthAndDamageNew>();
		otherHealthAndDamage.Damage(otherHealthAndDamage.health, gameObject);
		
		// Setting both flags makes the other missile's own OnTriggerEnter return at its first
		// check, so damage and the achievement happen once per pair.
		collidedWithTurretMissile = true;
		otherScript.collidedWithTurretMissile = true;
		AchievementManager.UnlockAchievement(AchievementID.TwoPowerMetalMissilesCollide, PlayerNumber.PlayerAll);
	}
	
	
	// a clamped slerp
	public void Rotate (Vector3 targetVector) {
        selfTransform.AlignUpAxisToVector(
            MathUtilities.RotateTowards(selfTransform.up, targetVector, maxRotation));
	}
    

	public void Commit () {
		if(committed) {
			return;
		}
		
		committed = true;
      
        // Zeroing velocity first makes the boost replace the speed rather than add to it: with
        // commitForce 30 the missile moves at 30 along up, drag 0 keeps it from slowing, and
        // FixedUpdate keeps accelerating it.
        selfRigidbody.velocity = Vector3.zero;
		selfRigidbody.AddForce(commitForce * selfTransform.up, ForceMode.VelocityChange);
		selfRigidbody.drag = 0;
		
		commitParticles.Play();
		audioCommit.Play();
		
		// The shake points along the missile's heading, scaled by cameraShakeAmount.
		GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraDirectional(selfTransform.up * cameraShakeAmount);
	}



    private void offscreenTimerFired() {
        GetComponent<BulletController>().DestroyBullet();
    }
	
	
	private void stopPassingThroughShield () {
        GetComponent<BulletController>().friendlyPassThroughProperties.shields = false;
	}


    private void onscreenEventHandler(ScreenVisibility visibility) {
        offscreenTimer.Stop();
    }

    private void offscreenEventHandler(ScreenVisibility visibility) {
        // Checked so repeated offscreen events do not restart a running countdown; onscreen events
        // stop it.
        if (!offscreenTimer.Running) {
            offscreenTimer.Start(gameObject, offscreenTimerFired);
        }
    }
}
