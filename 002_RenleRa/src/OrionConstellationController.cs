/*
 * Plays the one-off cutscene in which a star constellation wakes and turns into the live Orion
 * enemy, then removes itself. The coroutine hides the HUD camera while the world map is visible,
 * takes player input and camera following away, pans the camera to the constellation and fades in
 * its outline. It then wakes the constellation and spawns Orion, holding Orion still while it
 * hides itself. Finally it pans back, turns on Orion's attacks and running, gives player input and
 * camera control back and reports Orion through the completion callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class OrionConstellationController : MonoBehaviour 
{
    public Transform cameraFocusObjectTransform;
    public GameObject particlesParent;
    public GameObject starsParent;
    public AudioSource audioEyesOpen;
    public AudioSource audioGatheringEnergy;
    public float delayBeforeAudioGatheringEnergy;
    public Transform gearPodPositionTransform;
    public GameObject gearPodPrefab;
    public GameObject orionPrefab;

    
    /// <summary>
    /// Speed multiplier range for each star's twinkle animation.
    /// </summary>
    private static readonly Rangef StarTwinkleSpeedRange				= new Rangef(2f, 4f);
    
    /// <summary>
    /// Alpha that the outline tint reaches at the end of the fade.
    /// </summary>
    private static readonly float FullOpaqueAlpha						= 0.35f;
    
    private static readonly float WaitTimeBeforePanningToConstellation	= 0.1f;
    private static readonly float CameraMovementDuration				= 1f;
    
    private static readonly float WaitTimeBeforeFadingUpConstellationOutline
																		= 0.1f;
    private static readonly float FadeUpConstellationOutlineDuration	= 2f;
    
    private static readonly float WaitTimeBeforeShowingParticles		= 0.1f;
    
    private static readonly float WaitTimeBeforeSwappingInOrion			= 3f;
    
    private static readonly float WaitTimeBeforePanningBackToShip		= 5.6f;

    
    /// <summary>
    /// Treats the outline renderer and the stars as a single shown or hidden flag.
    /// </summary>
    private bool visible
    {
        get
        {
            return (GetComponent<Renderer>().enabled && starsParent.activeSelf);
        }
        set
        {
            GetComponent<Renderer>().enabled	= value;
            starsParent.SetActive(value);
        }
    }

    void Awake()
    {
        foreach (Transform t in starsParent.transform)
        {
            // Each direct child of starsParent gets its own random speed, so the stars twinkle out
            // of step.
            t.gameObject.GetComponent<Animation>()["ConstellationStarTwinkle"].speed=StarTwinkleSpeedRange.RandomValue();
        }
    }

    public void StartSequence(Action<GameObject> orionInstantiatedHandler, Action<GameObject> completionHandler)
    {
        StartCoroutine(sequenceCoroutine(orionInstantiatedHandler, completionHandler));
    }
    
    private IEnumerator sequenceCoroutine(Action<GameObject> orionInstantiatedHandler, Action<GameObject> completionHandler)
    {
        // Remembers whether this sequence turned the HUD camera off, so it is turned back on only
        // in that case.
        bool hudCameraDisabled						= false;
        if (SceneSingleton<WorldMapController>.SharedSceneInstance.visibleInAnyForm)
        {
            GameObject.FindWithTag("HudCamera").GetComponent<Camera>().enabled	= false;
            hudCameraDisabled							= true;
        }
        
        GameObject gearPod							= Instantiate(gearPodPrefab, gearPodPositionTransform.position, Quaternion.identity) as GameObject;
        
        Renderer constellationRenderer				= GetComponent<Renderer>();
        // Renderer.material gives this renderer its own material instance, so the alpha changes
        // affect only this constellation.
        Color constellationOutlineColor				= constellationRenderer.material.GetColor("_TintColor");
        constellationOutlineColor.a					= 0f;
        constellationRenderer.material.SetColor("_TintColor", constellationOutlineColor);

        yield return new WaitForSeconds(WaitTimeBeforePanningToConstellation);
        
        Controls.playerInputEnabled					= false;
        // Following is a counter; it is lowered here and raised again near the end, so the two
        // changes must stay paired.
        GameObject.FindWithTag("CameraMount").GetComponent<CameraFollow>().following--;
        Transform cameraMountTransform				= GameObject.FindWithTag("CameraMount").transform;
        // Saved so the camera can return to this exact spot afterwards.
        Vector3 previousCameraMountPosition			= cameraMountTransform.position;
        
        float elapsedTime							= 0f;
        while(elapsedTime < CameraMovementDuration)
        {
            yield return null;
            
            elapsedTime								+= Time.deltaTime;
            // The end point is read each frame from the focus object's transform.
            cameraMountTransform.position			= MathUtilities.Ease(previousCameraMountPosition, cameraFocusObjectTransform.position, elapsedTime, CameraMovementDuration, true, MathUtilities.EaseInOutCubic);	
        }
        
        yield return new WaitForSeconds(WaitTimeBeforeFadingUpConstellationOutline);
        
        elapsedTime									= 0f;
        
        // The energy sound and the gear pod fade start together with the outline fade, not after
        // it.
        audioGatheringEnergy.PlayDelayed(delayBeforeAudioGatheringEnergy);
        gearPod.GetComponent<ConstellationGearPodController>().FadeOut();
        
        while(elapsedTime < FadeUpConstellationOutlineDuration)
        {
            yield return null;
            
            elapsedTime								+= Time.deltaTime;
            // Example: over 2 seconds the alpha eases from 0 to 0.35 and reaches about 0.175
            // halfway through.
            constellationOutlineColor.a				= MathUtilities.EaseInOutCubic(elapsedTime, 0f, FullOpaqueAlpha, FadeUpConstellationOutlineDuration);
            constellationRenderer.material.SetColor("_TintColor", constellationOutlineColor);
        }
        
        GetComponent<Animator>().SetTrigger("Wake");
        
        audioEyesOpen.PlayDelayed(0.1f);
        
        yield return new WaitForSeconds(WaitTimeBeforeShowingParticles);
        
        particlesParent.SetActive(true);
        
        yield return new WaitForSeconds(WaitTimeBeforeSwappingInOrion);
        
        // Orion appears at the constellation's position. The instantiation callback runs before
        // its walking is frozen below.
        GameObject orion											= Instantiate(orionPrefab, GetComponent<Transform>().position, Quaternion.identity) as GameObject;
        if (orionInstantiatedHandler != null)
        {
            orionInstantiatedHandler(orion);
        }
        WalkerMovementCommand walkerMovementCommand				= orion.GetComponent<WalkerMovementCommand>();
        float orionBaseWalkForce								= walkerMovementCommand.baseWalkForce;
        // Walk force and falling rotation are saved and set to zero, so Orion stays put during the
        // wait and camera shake. Both are restored before the pan back.
        walkerMovementCommand.baseWalkForce						= 0f;
        float orionFallRotation									= walkerMovementCommand.maxFallingRotationDegrees;
        walkerMovementCommand.maxFallingRotationDegrees			= 0f;
        
        GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(CameraShakeAnimationType.Crash);
        
        // The constellation is hidden once Orion exists, so the two are not visible together.
        visible													= false;
        
        yield return new WaitForSeconds(WaitTimeBeforePanningBackToShip);
        
        walkerMovementCommand.baseWalkForce							= orionBaseWalkForce;
        walkerMovementCommand.maxFallingRotationDegrees				= orionFallRotation;
        Vector3 currentCameraPosition								= cameraMountTransform.position;
        elapsedTime													= 0f;
        
        while(elapsedTime < CameraMovementDuration)
        {
            yield return null;
            
            elapsedTime												+= Time.deltaTime;
            cameraMountTransform.position							= MathUtilities.Ease(currentCameraPosition, previousCameraMountPosition, elapsedTime, CameraMovementDuration, true, MathUtilities.EaseInOutCubic);	
        }
        
        // Orion starts attacking and running only after the camera is back on the ship.
        orion.GetComponent<OrionAttackerController>().attackPattern.enabled		= true;
        orion.GetComponent<OrionFastRunController>().enabled					= true;
        
        Controls.playerInputEnabled												= true;
        
        GameObject.FindWithTag("CameraMount").GetComponent<CameraFollow>().following++;
        
        if (hudCameraDisabled)
        {
            GameObject.FindWithTag("HudCamera").GetComponent<Camera>().enabled		= true;
        }

        if (completionHandler != null)
        {
            completionHandler(orion);
        }
        
        // The sequence ends by destroying this object, so it can only run once.
        Destroy(gameObject);
    }
}
