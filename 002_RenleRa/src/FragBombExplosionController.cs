/*
 * Runs a frag-bomb blast as a coroutine that grows the object to finalScale, holds it, shrinks it
 * to zero and destroys it. A camera shake starts the blast, and its rumble ends when the shrink
 * begins, alongside an audio fade. While the blast overlaps the ship's hit sphere, the ship gets
 * sparks, a red vignette and damage over time. Enemies, asteroids and enemy bullets take damage
 * reduced by any ResistantToFragBomb factor, and planet props are destroyed on contact. A separate
 * plane is repositioned every LateUpdate to stay a fixed Z offset from the blast.
 */
using UnityEngine;
using System.Collections;

public class FragBombExplosionController : MonoBehaviour 
{
    public float impactDamageDealtToShip;
    public float impactDamageDealtToOthers;
    public GameObject shipElectrocutionSparks;
    public Transform explosionPlaneTransform;
    /// <summary>
    /// Growth and shrink speeds are scale units per second, applied once per fixed step.
    /// </summary>
    public float growthSpeed;
    public float shrinkSpeed;
    public float finalScale;
    public float holdDuration;
    public AudioSource audioLoop;
    public float audioFadeOutDuration;

    private GameObject currentShipElectrocutionSparks;
    /// <summary>
    /// The plane sits this far along +Z from the blast centre.
    /// </summary>
    private static readonly float ExplosionPlaneOffsetZ = 5f;
    private Transform selfTransform;

    private void Awake()
    {
        selfTransform = GetComponent<Transform>();
    }

    // Use this for initialization
    void Start() 
	{
        // The whole lifetime of the blast is driven by this one coroutine.
        StartCoroutine(explodeCoroutine());
	}

    private void LateUpdate()
    {
        // Done in LateUpdate so the plane follows the blast after its movement for the frame.
        explosionPlaneTransform.position = selfTransform.position + new Vector3(0f, 0f, ExplosionPlaneOffsetZ);
    }

    private void OnTriggerEnter(Collider other)
    {
        //Planet Electric objects
        //new method: directly destroy planet prop
        if (other.CompareTag("PlanetProp"))
        {
            HealthAndDamageNew healthAndDamage = other.GetAttachedHealthAndDamage();
            // Damage equal to the current health destroys the prop outright.
            healthAndDamage.Damage(healthAndDamage.health, gameObject);
        }
        //SHIP HIT SPHERE - damage
        else if (other.CompareTag("ShipHitSphere"))
        {
            GameObject ship = GameObject.FindWithTag("Ship");

            //get electrocuted - particle effect
            currentShipElectrocutionSparks = Instantiate(shipElectrocutionSparks, ship.transform.position, Quaternion.identity) as GameObject;
            currentShipElectrocutionSparks.transform.parent = ship.transform;
            // Paired with EndRedVignetteStayDamage in OnTriggerExit, or at the end of the
            // coroutine if the sparks still exist.
            SceneSingleton<ScreenEffects>.SharedSceneInstance.BeginRedVignetteStayDamage();

            GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(CameraShakeAnimationType.Medium);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // The ship takes damage only while its hit-sphere object is active, at
        // impactDamageDealtToShip per second.
        if (other.CompareTag("ShipHitSphere") && other.gameObject.activeSelf)
        {
            HealthAndDamageNew healthAndDamage = other.GetAttachedHealthAndDamage();
            healthAndDamage.Damage(impactDamageDealtToShip * TimeManager.fixedDeltaTime, gameObject);
        }
        else if (other.CompareTag("Enemy") || other.CompareTag("Asteroid") ||
            other.CompareTag("Bullet") && other.GetComponent<BulletController>().origin == BulletController.BulletOrigin.Enemy)
        {
            HealthAndDamageNew healthAndDamage = other.GetAttachedHealthAndDamage();
            if (healthAndDamage != null)
            {
                // A resistance factor scales the damage, and a factor of 0 or less deals none.
                // Example: factor 0.5, damage 20 and a 0.02 s step give 0.2 per step.
                ResistantToFragBomb resistance = healthAndDamage.GetComponent<ResistantToFragBomb>();
                if (resistance != null)
                {
                    if (resistance.fragBombDamageFactor > 0f)
                    {
                        healthAndDamage.Damage(impactDamageDealtToOthers * resistance.fragBombDamageFactor * TimeManager.fixedDeltaTime, gameObject);
                    }
                }
                else
                {
                    healthAndDamage.Damage(impactDamageDealtToOthers * TimeManager.fixedDeltaTime, gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Removes the sparks and ends the vignette when the ship's hit sphere leaves.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        //remove particle effect from screen and make it disappear
        if (other.CompareTag("ShipHitSphere"))
        {
            if (currentShipElectrocutionSparks) { Destroy(currentShipElectrocutionSparks); }
            SceneSingleton<ScreenEffects>.SharedSceneInstance.EndRedVignetteStayDamage();
        }
    }

    private IEnumerator explodeCoroutine()
    {
        GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(CameraShakeAnimationType.Minor); 

        Transform selfTransform = transform;

        //grow big
        float currentScale = selfTransform.localScale.x;
        // The scale is read from X and grows in X and Y while Z is kept. Example: scale 1,
        // growthSpeed 10, finalScale 4 and a 0.02 s step reach 4 after 15 steps.
        while (currentScale < finalScale)
        {
            yield return new WaitForFixedUpdate();
            currentScale = Mathf.Clamp(currentScale + (TimeManager.fixedDeltaTime * growthSpeed), 0f, finalScale);
            selfTransform.localScale = new Vector3(currentScale, currentScale, selfTransform.localScale.z);
        }
        // The blast stays at full size for holdDuration seconds.
        yield return new WaitForSeconds(holdDuration);

        GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().EndRumble();
        // The audio fade runs as its own coroutine, in parallel with the shrink below.
        StartCoroutine(fadeOutAudio());

        //grow small
        while (currentScale > 0f)
        {
            yield return new WaitForFixedUpdate();
            currentScale = Mathf.Clamp(currentScale - (TimeManager.fixedDeltaTime * shrinkSpeed), 0f, finalScale);
            selfTransform.localScale = new Vector3(currentScale, currentScale, selfTransform.localScale.z);
        }

        // Cleans up the sparks and vignette if they still exist, because the object is destroyed
        // next.
        if (currentShipElectrocutionSparks != null) 
        { 
            Destroy(currentShipElectrocutionSparks);
            SceneSingleton<ScreenEffects>.SharedSceneInstance.EndRedVignetteStayDamage();
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Fades the volume linearly to zero over audioFadeOutDuration, then stops the source. Example:
    /// starting at 0.8 with a 2 s duration, the volume is 0.4 after one second. The first pass uses
    /// time 0, so the starting volume holds for one frame.
    /// </summary>
    private IEnumerator fadeOutAudio()
    {
        float initialVolume = audioLoop.volume;
        float time = 0f;
        while (audioLoop.volume > 0f)
        {
            yield return null;
            audioLoop.volume = Mathf.Clamp(Mathf.Lerp(initialVolume, 0f, time/audioFadeOutDuration), 0f, 1f);
            time += Time.deltaTime;
        }
        audioLoop.Stop();
    }
}
