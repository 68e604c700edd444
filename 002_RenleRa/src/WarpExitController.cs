/*
 * Runs a warp exit: when the ship's hit sphere enters its trigger, it raises
 * ShipEnteredWarpExitEvent and pulls the ship toward its centre. It also calls the optional end
 * delegate and, after a delay, stops the particles and fades out the sound. Asteroids that touch
 * the trigger get a WarpExitAsteroidGravity component, which shrinks them away. The ship is looked
 * up once at Start by its tag, so a Ship-tagged object with a Rigidbody must exist.
 */
using UnityEngine;
using System.Collections;

public class ShipEnteredWarpExitEvent : GameEvent {
    public GameObject warpExit;

    public ShipEnteredWarpExitEvent( GameObject warpExit ) {
        this.warpExit = warpExit;
    }
}

public class WarpExitController : MonoBehaviour {
    public float shipDecelerationFactor;
    public float shipSpeed = 15;
    public float disappearDelay;
    
    public ParticleSystem darkHearts;
    public ParticleSystem shineParticles;
    public ParticleSystem starParticles;
    public ParticleSystem suctionParticles;

    private static readonly float VolumeFadeDuration = 2.5f;	//in seconds

    [System.NonSerialized]
    public System.Action warpExitEndedDelegate;

    private bool shipExiting = false;

    private Vector3 shipVelocity;

    private Transform selfTransform;
    private Transform shipTransform;
    private Rigidbody shipRigidbody;

    void Start () {
        selfTransform = transform;

        GameObject ship = GameObject.FindGameObjectWithTag( "Ship" );
        shipTransform = ship.transform;
        shipRigidbody = ship.GetComponent<Rigidbody>();
    }

    void FixedUpdate() {
        if( shipExiting ) {
            // Each physics step keeps (1 - factor) of the velocity. With a factor of 0.1, a speed
            // of 15 drops to 13.5, then 12.15, and so on, so the ship glides to a stop.
            shipVelocity = Vector3.Lerp( shipVelocity, Vector3.zero, shipDecelerationFactor );
            shipRigidbody.velocity = shipVelocity;
            float distance = Vector3.Distance( shipTransform.position, transform.position ); 
            // Within 0.2 units the ship is snapped onto the exit's centre and its stored velocity
            // is zeroed. This avoids the slow tail of the lerp.
            if( distance < 0.2f ) {
                shipTransform.position = selfTransform.position; 
                shipVelocity = Vector3.zero;
            }
        }
    }

    void OnTriggerEnter( Collider other ) {
        if( other.CompareTag( "ShipHitSphere" ) ) {
            EventManager.SharedInstance.Raise( new ShipEnteredWarpExitEvent( this.gameObject ) );

            shipExiting = true;
            // The pull points from the ship to the exit at shipSpeed, using positions taken at the
            // moment of contact. The shipExiting flag is never cleared here.
            shipVelocity = ( selfTransform.position - shipTransform.position ).normalized * shipSpeed;

            if( warpExitEndedDelegate != null ) {
                warpExitEndedDelegate();
            }

            StartCoroutine( stopWarpExit() );
        } else if( other.CompareTag( "Asteroid" ) ) {
	        // Asteroid colliders must belong to a Rigidbody. The check means repeated or
	        // multi-collider contacts add the shrink component only once.
	        if( other.attachedRigidbody.GetComponent<WarpExitAsteroidGravity>() == null ) {
	            other.attachedRigidbody.gameObject.AddComponent<WarpExitAsteroidGravity>();
	        }
		}
    }

    private IEnumerator stopWarpExit() {
		yield return new WaitForSeconds( disappearDelay );

		//stop all the particles
		gameObject.GetComponent<ParticleSystem>().Stop();
		darkHearts.Stop();
		starParticles.Stop();
		suctionParticles.Stop();
		shineParticles.Stop();
		
		//fade out the sound
		AudioSource audioSource = GetComponent<AudioSource>();
		float initialVolume = audioSource.volume;

        StartCoroutine( CoroutineUtilities.UpdateBasedCoroutine( VolumeFadeDuration, delegate ( float elapsedTime, float deltaTime ) {
            // The volume falls linearly to zero over 2.5 seconds. At 1.25 seconds it is half of
            // its starting value.
            audioSource.volume = Mathf.Lerp( initialVolume, 0, elapsedTime / VolumeFadeDuration );
        } ) );
    }
}
