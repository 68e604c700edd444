/*
 * Plays the victory sequence for the gear pod. StartSequence parents the pod to the ship above it,
 * makes its renderers transparent and starts the coroutine. If no active ship is found, nothing
 * runs and the completion handler is never called. The coroutine fades the pod in and charges it
 * with rumble and particles. It then swaps in the repaired materials with an explosion and camera
 * shake, shatters the ship's crystals and shows the heart. Finally it eases the pod down onto the
 * ship, calls the handler and destroys itself.
 */
using System;
using System.Collections;
using UnityEngine;

public class VictoryGearPodController : MonoBehaviour
{

    private static readonly float GearRadius = 4.2f; //this allow us to place in at the center of the ship, at the same level as the gear
    /// <summary>
    /// The repaired gear keeps turning at its rotation speed.
    /// </summary>
    private static readonly float GoodGearRotationFactor = 1f;

    public float fadeInDuration;
    public float chargeDuration;
    public Renderer[] gearPodRenderers;
    public Renderer gearRenderer;
    public Renderer podRenderer;
    public Renderer heartRenderer;
    public ParticleSystem[] chargeParticles;
    public ParticleSystem[] evilParticles;
    public ParticleSystem[] pulseParticles;
    public ParticleSystem[] happyParticles;
    public ParticleSystem[] sustainedSparkleParticles;
    public Material fixedGearMaterial;
    public Material fixedPodMaterial;
    public Material fixedHeartMaterial;
    public Animator podAnimator;
    public RotateZ gearRotateZ;
    public GameObject sunPlane;
    public float heightAboveShip;
    public float moveToShipDuration;
    public GameObject poofParticlesPrefab;
    public AudioSource audioFlame;
    public AudioSource audioCharge;
	public AudioSource audioExplode;
	public AudioSource audioHappyParticles;
    public AudioSource audioHeartAppear;
    public AudioSource audioReactor;

    public float crystalTrembleDuration; //Increasing this should likely change the durations of the shakes when the crystals shatter
    public float delayBetweenCrystalShatters;
    public GameObject crystalShatterFXPrefab;

    public void StartSequence(Action completionHandler)
    {
        GameObject ship = GameObject.FindWithTag("Ship");

        if (GameObjectUtilities.NotNullAndActive(ship))
        {
            // The height above the ship's centre is its radius plus heightAboveShip; for example,
            // radius 10 and heightAboveShip 6 put the pod 16 units straight up.
            this.transform.position = ship.transform.position + Vector3.up*(ship.GetComponent<ShipController>().radius + heightAboveShip);
            this.transform.parent = ship.transform;

            foreach(Renderer renderer in gearPodRenderers)
            {
                // This matches the fade-in's starting color, so the pod stays hidden until the
                // first fade frame.
                renderer.material.color = new Color(0f, 0f, 0f, 0f);
            }

            StartCoroutine(victoryGearPodSequence(completionHandler));
        }
    }

    private IEnumerator victoryGearPodSequence(Action completionHandler)
    {
        // The fade runs alongside this coroutine and is not awaited, so later steps are timed by
        // their own waits rather than by fadeInDuration.
        StartCoroutine(fadeInCoroutine());

        audioFlame.PlayDelayed(0.1f);

        yield return new WaitForSeconds(1.3f);

        // The rumble lasts for the whole charge and is ended at the explosion below.
        GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().BeginRumble();
        foreach (ParticleSystem particle in chargeParticles)
        {
            particle.Play();
        }
        audioCharge.Play();

        yield return new WaitForSeconds(chargeDuration);

        // Calling Clear after Stop removes particles that are already alive, so the evil effect
        // vanishes at once instead of dying out.
        foreach(ParticleSystem particle in evilParticles)
        {
            particle.Stop();
            particle.Clear();
        }

        foreach(ParticleSystem particle in pulseParticles)
        {
            particle.Play();
        }

        audioCharge.Stop();
        audioExplode.Play();
        GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().EndRumble();
        GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(CameraShakeAnimationType.Crash);

        podAnimator.SetTrigger("StopMoving");
        // With a factor of 1 the gear keeps its current speed.
        gearRotateZ.rotationSpeed = gearRotateZ.rotationSpeed * GoodGearRotationFactor;
        sunPlane.SetActive(false);
        gearRenderer.material = fixedGearMaterial;
        heartRenderer.material = fixedHeartMaterial;
        podRenderer.material = fixedPodMaterial;

        yield return new WaitForSeconds(0.6f);

        GameObject.FindWithTag("Ship").GetComponent<ShipController>().VisuallyShatterAllCrystals(crystalTrembleDuration, delayBetweenCrystalShatters, crystalShatterFXPrefab);

        // This wait grows with crystalTrembleDuration but not with delayBetweenCrystalShatters;
        // for example, a tremble of 1 second gives 3.3 seconds before the happy particles.
        yield return new WaitForSeconds(2.3f + crystalTrembleDuration);

        foreach(ParticleSystem particle in happyParticles)
        {
            particle.Play();
        }

        audioHappyParticles.PlayDelayed (0.1f);

        yield return new WaitForSeconds(0.2f);

        podAnimator.SetTrigger("PopupHeart");
        audioHeartAppear.PlayDelayed(0.5f);
        audioReactor.PlayDelayed(0.5f);

        foreach(ParticleSystem particle in sustainedSparkleParticles)
        {
            particle.Play();
        }

        yield return new WaitForSeconds(1f);

        //Move the constellation to the ship
        GameObject ship = GameObject.FindWithTag("Ship");

        // The ship is looked up again here. If it is missing, the pod skips the move, but the
        // poof, the handler and Destroy still run.
        if (GameObjectUtilities.NotNullAndActive(ship))
        {
            Vector3 initialPosition = this.transform.position;
            // The end height is the ship radius plus GearRadius; for example, radius 10 gives 14.2
            // units above the ship's centre.
            Vector3 finalPosition = ship.transform.position + Vector3.up * (ship.GetComponent<ShipController>().radius + GearRadius);

            // Waits for the whole move, easing from the start point with a cubic ease-in over
            // moveToShipDuration.
            yield return StartCoroutine(CoroutineUtilities.UpdateBasedCoroutine(moveToShipDuration, (float elapsedTime, float deltaTime) =>
            {
                this.transform.position = MathUtilities.Ease(initialPosition, finalPosition, elapsedTime, moveToShipDuration, true, MathUtilities.EaseInCubic);
            }));
        }

        Instantiate(poofParticlesPrefab, this.transform.position, Quaternion.identity);

        // The handler runs before Destroy, while the pod object still exists.
        if (completionHandler != null)
        {
            completionHandler();
        }

        Destroy(gameObject);
    }

    private IEnumerator fadeInCoroutine()
    {
        float elapsedTime = 0f;
        // The loop yields before advancing time, and Mathf.Lerp clamps an overshooting ratio so
        // colors end at opaque white. A fadeInDuration of zero skips the loop and leaves the pod
        // transparent.
        while (elapsedTime < fadeInDuration)
        {
            yield return null;
            elapsedTime += Time.deltaTime;

            foreach(Renderer renderer in gearPodRenderers)
            {
                renderer.material.color = Color.Lerp(new Color(0f, 0f, 0f, 0f), Color.white, Mathf.Lerp(0f, 1f, elapsedTime / fadeInDuration));
            }
        }
    }
}
