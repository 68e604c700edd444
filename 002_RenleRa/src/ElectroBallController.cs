/*
 * Drives a pulsing electric sphere by moving a 0..1 size factor up and down each frame. That
 * factor sets the trigger collider radius, the lightning scale and emission, the animator Size
 * parameter, a signed growth speed and the audio pitch. Touching the ship or its shield shrinks
 * the ball, knocks the ship back and plays effects; touching the ship also damages it. Enemies,
 * asteroids and bullets take a hit on entry and steady damage while they stay inside.
 * Screen-visibility events switch the collider, bone vibration and animators off while offscreen
 * and back on when visible.
 */
using UnityEngine;

public class ElectroBallController : MonoBehaviour 
{
    public DamageAmount impactDamageDealtAmount;
    public float impactForceDealtToShip;
    public float shieldImpactForce;
    public float shieldHitShrinkFactor; //Between 0 and 1, will make the bolt grow smaller rather than bigger after
    public float impactDamageDealtToOthers;
    public GameObject shipElectrocutionSparks;
    public GameObject shieldHitParticles;
    public float minScale;
    public float maxScale;
    public float frequency;
    public Animator[] electroNetAnimators;
    public ParticleSystem lightningParticleSystem;
    public Transform lightningHolderTransform;
    public AudioSource audioLoop;
    public float audioPitchLow;
    public float audioPitchHigh;
        
    /// <summary>
    /// Direction of the pulse; Update flips it at each end of the 0..1 range, and ship or shield
    /// hits force it to false.
    /// </summary>
    public bool growing { get; private set; }

    private GameObject currentShipElectrocutionSparks;
    private SphereCollider sphereCollider;
    /// <summary>
    /// Position in the pulse, kept between 0 and 1 by the clamps in Update; it is mapped onto
    /// minScale..maxScale to get size.
    /// </summary>
    private float currentSizeFactor;
    private float size;
    private float lastSize;
    private GameObject ship;
    
    /// <summary>
    /// The scales are diameters, so the radii are half of them.
    /// </summary>
    public float maxRadius { get { return maxScale / 2; } }
    public float currentRadius { get { return size / 2; } }
    /// <summary>
    /// Signed change of size per second, written every frame; it is negative while the ball
    /// shrinks.
    /// </summary>
    public float speed { get; private set; }

    /// <summary>
    /// Parameter names sent to the electro-net animators: a float for the size and a trigger for
    /// the tremble.
    /// </summary>
    public class AnimationProperties
    {
        public static readonly string Size = "Size";
        public static readonly string Tremble = "Tremble";
    }
    
    private void OnEnable()
    {
        // Subscribed here and removed in OnDisable, so a disabled ball receives no visibility
        // callbacks.
        GetComponent<ScreenVisibility>().OnscreenEvent += onscreenEventHandler;
        GetComponent<ScreenVisibility>().OffscreenEvent += offscreenEventHandler;
    }

    private void OnDisable()
    {
        GetComponent<ScreenVisibility>().OnscreenEvent -= onscreenEventHandler;
        GetComponent<ScreenVisibility>().OffscreenEvent -= offscreenEventHandler;
    }

    // Use this for initialization
	void Start() 
	{
	    growing = true;
	    // A random starting phase keeps several balls from pulsing in step.
	    currentSizeFactor = Random.Range(0f, 1f);
        ship = GameObject.FindWithTag("Ship");
	    sphereCollider = GetComponent<SphereCollider>();
	    transform.rotation = Quaternion.identity;
	}
	
	// Update is called once per frame
	void Update () 
	{
        //update growth direction if necessary
        if (currentSizeFactor < 1.0f && growing)
        {
            // Example with frequency 0.5: a factor of 0.9 after a 0.4 s frame becomes 1.1, is
            // clamped to 1 and starts shrinking. A full grow-and-shrink cycle takes 2 / frequency
            // seconds.
            currentSizeFactor += (Time.deltaTime * frequency);
            if (currentSizeFactor > 1.0f) 
            { 
                currentSizeFactor = 1.0f;
                growing = false;
            }
        }
        else //smaller
        {
            // This branch also runs when growing is true but the factor is already at 1, so the
            // ball shrinks again right away.
            currentSizeFactor -= (Time.deltaTime * frequency);
            if (currentSizeFactor < 0.0f) 
            { 
                currentSizeFactor = 0.0f;
                growing = true;
            }   
        }

        //collider
        size = Mathf.SmoothStep(minScale, maxScale, currentSizeFactor);
        // SmoothStep eases the size near both ends, and a factor of 0.5 gives the exact midpoint.
        // The size acts as a diameter, so the collider radius is half of it.
        sphereCollider.radius = size / 2.0f; //as radius

        //lightning 
        lightningHolderTransform.localScale = new Vector3(size, size, 1);
        // Emission rises with the square of the growth above the minimum. For example, minScale 2
        // and size 6 give (4 × 4) / 2 = 8.
        lightningParticleSystem.emissionRate = (size - minScale) * (size - minScale) / 2; //make it more sparse slowly, correct for size

        //animators
        foreach (Animator animator in electroNetAnimators) 
        {
            animator.SetFloat(AnimationProperties.Size, size);
        }
        //speed
        speed = (size - lastSize) / Time.deltaTime;
        lastSize = size;

        //audio pitch
        audioLoop.pitch = Mathf.Lerp(audioPitchLow, audioPitchHigh, (sphereCollider.radius * 2.0f - minScale) / (maxScale - minScale)); //radius = size/2
    }

    /// <summary>
    /// Only the first branch whose tag matches runs. An IgnoreElectroballCollision component on the
    /// attached rigidbody skips everything before any tag is checked.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        //use also attached rigidbody, so all child colliders are ignored too
        Rigidbody attachedRigidbody = other.attachedRigidbody;
        // The component is looked up on the rigidbody, not on the collider, so every child
        // collider of that body is ignored as well.
        if (attachedRigidbody != null && attachedRigidbody.GetComponent<IgnoreElectroballCollision>() != null)
        {
            return;
        }

        //Planet Electric objects
        //new method: directly destroy planet prop
        if (other.CompareTag("PlanetProp"))
        {
            HealthAndDamageNew healthAndDamage = other.GetAttachedHealthAndDamage();
            // Damage equal to the current health destroys the planet prop in one hit.
            healthAndDamage.Damage(healthAndDamage.health, gameObject);
        }
        //SHIP HIT SPHERE - damage
        else if (other.CompareTag("ShipHitSphere"))
        {
            //get small
            currentSizeFactor = currentSizeFactor * shieldHitShrinkFactor;
            // The factor is scaled down, for example 0.8 × 0.5 = 0.4. With growing false, Update
            // keeps shrinking the ball to 0 before it grows again.
            growing = false;

            //push back as far away (towards force) from the electro-ball as we can
            ship.GetComponent<Rigidbody>().AddForce((ship.transform.position - transform.position).normalized * impactForceDealtToShip, ForceMode.VelocityChange);
            //get electrocuted - particle effect

            currentShipElectrocutionSparks = Instantiate(shipElectrocutionSparks, ship.transform.position, Quaternion.identity) as GameObject;
            // Parenting makes the sparks follow the ship. The stored reference lets OnTriggerExit
            // destroy them, and that exit also ends the vignette started on the next line.
            currentShipElectrocutionSparks.transform.parent = ship.transform;
            SceneSingleton<ScreenEffects>.SharedSceneInstance.BeginRedVignetteStayDamage();

            GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(CameraShakeAnimationType.Crash);

            // Ship damage is dealt once per entry; OnTriggerStay never damages the ship.
            ship.GetComponent<HealthAndDamageNew>().Damage(HealthAndDamageNew.DamageForDamageAmount(impactDamageDealtAmount), gameObject);

            // The ship path shakes the camera and damages the ship, while the shield path below
            // only knocks the ship back and spawns particles; both shrink the ball and tremble.
            tremble();
        }
        //SHIELD HIT
        else if (other.CompareTag("Shield"))
        {
            //get small
            currentSizeFactor = currentSizeFactor * shieldHitShrinkFactor;
            growing = false;

            //knock back the ship
            ship.GetComponent<Rigidbody>().AddForce((ship.transform.position - transform.position).normalized * shieldImpactForce, ForceMode.VelocityChange);
            
            // blue hit particle effect
            Vector3 hitPoint = (ship.transform.position - transform.position).normalized * size / 2.0f;
            // The offset is the current radius along the line toward the ship, so the particles
            // appear on the sphere surface facing it.
            Instantiate(shieldHitParticles, transform.position + hitPoint, Quaternion.identity);

            tremble();
        }
        else if (other.CompareTag("Enemy") || other.CompareTag("Asteroid") || other.CompareTag("Bullet"))
        {
            // A one-time hit on entry; OnTriggerStay then adds damage over time. Any bullet is hit
            // here, but only enemy-origin bullets are hit in OnTriggerStay.
            HealthAndDamageNew healthAndDamage = other.GetAttachedHealthAndDamage();
            if (healthAndDamage != null)
            {
                healthAndDamage.Damage(impactDamageDealtToOthers, gameObject);
            }
        }
    }

    /// <summary>
    /// Damage is scaled by the fixed time step, so impactDamageDealtToOthers acts as a rate per
    /// second while the object stays inside.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        //use also attached rigidbody, so all child colliders are ignored too
        Rigidbody attachedRigidbody = other.attachedRigidbody;
        if (attachedRigidbody != null && attachedRigidbody.GetComponent<IgnoreElectroballCollision>() != null)
        {
            return;
        }

        if (other.CompareTag("Enemy") || other.CompareTag("Asteroid") ||
            (other.CompareTag("Bullet") && other.GetComponent<BulletController>().origin == BulletController.BulletOrigin.Enemy))
        {
            HealthAndDamageNew healthAndDamage = other.GetAttachedHealthAndDamage();
            if (healthAndDamage != null)
            {
                healthAndDamage.Damage(impactDamageDealtToOthers * TimeManager.fixedDeltaTime, gameObject);
            }
        }
    }

    /// <summary>
    /// Paired with the ship branch of OnTriggerEnter: it removes the sparks if they still exist and
    /// ends the red vignette.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        //remove particle effect from screen and make it disappear
        if (other.CompareTag("ShipHitSphere"))
        {
            if (currentShipElectrocutionSparks != null)
            {
                Destroy(currentShipElectrocutionSparks);
            }

            SceneSingleton<ScreenEffects>.SharedSceneInstance.EndRedVignetteStayDamage();
        }
    }

    private void OnDrawGizmos()
    {
        // The range gizmos are drawn only while the main camera is rendering: red for the largest
        // size and blue for the smallest.
        if (Camera.current == Camera.main)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position, maxScale / 2);
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(transform.position, minScale / 2);
        }
    }

    /// <summary>
    /// Fires the tremble trigger on every net animator.
    /// </summary>
    private void tremble()
    {
        //make thew electronet also tremble up a little
        foreach (Animator animator in electroNetAnimators)
        {
            animator.SetTrigger(AnimationProperties.Tremble);
        }
    }

    /// <summary>
    /// Offscreen the collider, bone vibration and animators are turned off, and they come back on
    /// here. Update keeps running either way.
    /// </summary>
    private void onscreenEventHandler(ScreenVisibility sender)
    {
        sphereCollider.enabled = true;
        GetComponent<BoneVibrator>().enabled = true;
        foreach (Animator animator in electroNetAnimators)
        {
            animator.enabled = true;
        }
    }

    private void offscreenEventHandler(ScreenVisibility sender)
    {
        sphereCollider.enabled = false;
        GetComponent<BoneVibrator>().enabled = false;
        foreach (Animator animator in electroNetAnimators)
        {
            animator.enabled = false;
        }
    }
}
