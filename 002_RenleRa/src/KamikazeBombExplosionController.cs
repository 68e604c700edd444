/*
 * Runs the kamikaze explosion sphere. Explode starts a coroutine that grows the sphere each
 * physics step until it reaches the final scale, then shrinks it to zero and destroys it. Growth
 * speed changes depending on whether the ship is touching the sphere or far from its surface.
 * While the sphere exists, the trigger callbacks kill planet props outright, apply damage over
 * time to the ship and to enemies, and run the ship's sparks and red vignette effects. Level-wide
 * factors read in Start scale both the growth speed and the final size.
 */
using UnityEngine;
using System.Collections;

public class KamikazeBombExplosionController : MonoBehaviour
{
    [System.Serializable]
    public class ExplosionDetails
    {
        /// <summary>
        /// The three speeds are in scale units per second. They are chosen by ship contact, then by
        /// how far the ship's surface is from the sphere's surface.
        /// </summary>
        public float growthSpeed;
        public float collidingWithShipGrowthSpeed;
        public float tooFarFromShipGrowthSpeed;
        public float tooFarFromShipDistance;

        public float finalScale;

        public GameObject finalTarget;  // Can be null.
    }

    private static readonly float ShrinkSpeed = 35f;

    // DO NOT CHANGE the following values unless you ask a level designer first!
    private static readonly float ExplosionPlaneOffsetZ = 5f;

    // The kamikaze impact values are specified in the bomb prefab.
    public float impactDamageDealtToShip;
    public float impactDamageDealtToOthers;

    // VFX effect for shock damage. (this prefab must contain an audio source)
    public GameObject shipElectrocutionSparks;

    // The alarm sound loop.
    public AudioSource audioLoop;
    public float audioFadeOutDuration = 1.5f;

    // The explosion plane effect.
    public Transform explosionPlaneTransform;

    private bool exploding;
    private bool collidingWithShip;
    private GameObject currentShipElectrocutionSparks;

    private Transform selfTransform;

    /// <summary>
    /// Both factors stay at 1 unless the LevelDetails object carries a
    /// KamikazeBombExplosionLevelModifier.
    /// </summary>
    private float levelGrowthSpeedFactor = 1.0f;
    private float levelSizeFactor = 1.0f;

    public event System.Action<GameObject> KamikazeBombWillBeDestroyedEvent;

    private void Awake()
    {
        selfTransform = GetComponent<Transform>();
    }

    // Use this for initialization
    private void Start()
    {
        GameObject levelDetails = GameObject.FindWithTag("LevelDetails");
        if (levelDetails.GetComponent<KamikazeBombExplosionLevelModifier>() != null)
        {
            levelGrowthSpeedFactor = GameObject.FindWithTag("LevelDetails").GetComponent<KamikazeBombExplosionLevelModifier>().explosionGrowthSpeedFactor;
            levelSizeFactor = GameObject.FindWithTag("LevelDetails").GetComponent<KamikazeBombExplosionLevelModifier>().explosionSizeFactor;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("PlanetProp"))
        {
            HealthAndDamageNew healthAndDamage = other.GetAttachedHealthAndDamage();
            // Deals damage equal to the prop's full current health, so any prop the sphere touches
            // is destroyed.
            healthAndDamage.Damage( healthAndDamage.health , gameObject );
        }
        else if (other.CompareTag("ShipHitSphere"))
        {
            collidingWithShip = true;

            GameObject ship = GameObject.FindWithTag("Ship");
            // The sparks are parented to the ship so they follow it. OnTriggerExit removes them.
            currentShipElectrocutionSparks = Instantiate(shipElectrocutionSparks, ship.transform.position, Quaternion.identity) as GameObject;
            currentShipElectrocutionSparks.transform.parent = ship.transform;

            SceneSingleton<ScreenEffects>.SharedSceneInstance.BeginRedVignetteStayDamage();
            GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(CameraShakeAnimationType.Medium);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("ShipHitSphere") && other.gameObject.activeSelf)
        {
            HealthAndDamageNew healthAndDamage = other.GetAttachedHealthAndDamage();
            // Damage is scaled by the fixed time step, so the value works as a rate per second.
            // For example, 20 at a 0.02 step gives 0.4 per physics step.
            healthAndDamage.Damage(impactDamageDealtToShip * TimeManager.fixedDeltaTime, gameObject);
        }
        else if (other.CompareTag("Enemy") || other.CompareTag("Asteroid")
                || (other.CompareTag("Bullet") && other.GetComponent<BulletController>().origin == BulletController.BulletOrigin.Enemy))
        {
            HealthAndDamageNew healthAndDamage = other.GetAttachedHealthAndDamage();
            if (healthAndDamage != null)
            {
                healthAndDamage.Damage(impactDamageDealtToOthers * TimeManager.fixedDeltaTime, gameObject);
            }
        }

    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("ShipHitSphere"))
        {
            collidingWithShip = false;

            if (currentShipElectrocutionSparks)
            {
                Destroy(currentShipElectrocutionSparks);
            }

            SceneSingleton<ScreenEffects>.SharedSceneInstance.EndRedVignetteStayDamage();
        }
    }


    #region Attacking

    public void Explode(ExplosionDetails explosionDetails)
    {
        // Later calls are ignored, so only one growth coroutine can ever run.
        if (exploding)
        {
            return;
        }

        exploding = true;

        StartCoroutine(explodeCoroutine(explosionDetails));
    }

    private IEnumerator explodeCoroutine(ExplosionDetails explosionDetails)
    {
        // Enable camera shake.
        GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().BeginRumble();

		Vector3 initialPosition = transform.position;
		float initialScale = transform.localScale.x;
		Transform selfTransform = transform;

        GameObject ship = GameObject.FindWithTag("Ship");
        Transform shipTransform = ship.transform;
        ShipController shipController = shipTransform.GetComponent<ShipController>();
        SphereCollider sphereCollider = GetComponent<SphereCollider>();
        float currentScale = selfTransform.localScale.x;

        // The loop only starts if the current scale is below the scaled final size. That guarantee
        // also keeps the denominator in amountToMove positive.
        while (currentScale < explosionDetails.finalScale * levelSizeFactor)
		{
            yield return new WaitForFixedUpdate();

            float growthSpeed;

            if (collidingWithShip)
            {
                growthSpeed = explosionDetails.collidingWithShipGrowthSpeed * levelGrowthSpeedFactor;
            }
            else if (( shipTransform.position - selfTransform.position ).magnitude - sphereCollider.radius * currentScale - shipController.radius > explosionDetails.tooFarFromShipDistance)
            {
                growthSpeed = explosionDetails.tooFarFromShipGrowthSpeed * levelGrowthSpeedFactor;
            }
            else
            {
                growthSpeed = explosionDetails.growthSpeed * levelGrowthSpeedFactor;
            }

            // The clamp stops growth from overshooting the final size, so the loop ends exactly at
            // that value.
            currentScale = Mathf.Clamp(currentScale + TimeManager.fixedDeltaTime * growthSpeed, 0.0f, explosionDetails.finalScale * levelSizeFactor);
			// Only x and y are scaled. The original z scale is kept.
			selfTransform.localScale = new Vector3(currentScale, currentScale, selfTransform.localScale.z);
			
			// Gives growth progress as a fraction from 0 to 1. For example, with an initial scale
			// of 1, a final scale of 21 and a current scale of 11, the value is 0.5, so the body
			// moves halfway from its start toward the target.
			float amountToMove = (currentScale - initialScale) / (explosionDetails.finalScale * levelSizeFactor - initialScale);
            Vector3 explosionCenter = selfTransform.position;
		    if ( explosionDetails.finalTarget )
		    {
                explosionCenter = explosionDetails.finalTarget.transform.position;
		    }
			GetComponent<Rigidbody>().MovePosition( Vector3.Lerp(initialPosition, explosionCenter, amountToMove) );
		}

        // Audio fade.
        GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().EndRumble();
        // The audio fade runs as its own coroutine, so it continues alongside the shrink.
        StartCoroutine(fadeOutAudio());

        while (currentScale > 0.0f)
        {
            yield return new WaitForFixedUpdate();
            
            // Shrinks at 35 units per second. For example, a scale of 21 reaches 0 in about 0.6
            // seconds.
            currentScale = Mathf.Clamp(currentScale - TimeManager.fixedDeltaTime * ShrinkSpeed, 0.0f, explosionDetails.finalScale * levelSizeFactor);
            selfTransform.localScale = new Vector3(currentScale, currentScale, selfTransform.localScale.z);
        }

        if (KamikazeBombWillBeDestroyedEvent != null)
        {
            // Raised before Destroy so listeners, such as the achievement tracker, can still react
            // while the object exists.
            KamikazeBombWillBeDestroyedEvent(gameObject);
        }

        Destroy(gameObject);
    }

    private IEnumerator fadeOutAudio()
    {
        float initialVolume = audioLoop.volume;
        float time = 0.0f;
        while (audioLoop.volume > 0.0f)
        {
            yield return null;

            // time is increased after the volume is set, so the first frame keeps the initial
            // volume. The volume reaches 0 once time reaches audioFadeOutDuration, which ends the
            // loop before Stop.
            audioLoop.volume = Mathf.Clamp(Mathf.Lerp(initialVolume, 0.0f, time / audioFadeOutDuration), 0.0f, 1.0f);

            time += Time.deltaTime;
        }
        audioLoop.Stop();
    }

    #endregion

    private void LateUpdate()
    {
        // Keeps the plane fixed 5 units toward positive z from the sphere's center each frame,
        // following the sphere as it moves.
        explosionPlaneTransform.position = selfTransform.position + new Vector3(0.0f, 0.0f, ExplosionPlaneOffsetZ);
    }
    
}
