using UnityEngine;
using System.Collections;

/// <summary>
/// This runs the one-shot wake-up cutscene for the constellation. It hands the spawned cetus to the
/// caller and then destroys itself.
/// </summary>
public class CetusConstellationController : MonoBehaviour {

    public Transform cameraFocusObjectTransform;
    public GameObject particlesParent;
    public GameObject starsParent;
    public AudioSource audioEyesOpen;
    public AudioSource audioGatheringEnergy;
    public float delayBeforeAudioGatheringEnergy;
    public Transform gearPodPositionTransform;
    public GameObject gearPodPrefab;
    public GameObject cetusPrefab;

    bool visible
    {
        get
        {
            // The constellation counts as visible only when both its renderer and its stars are
            // shown.
            return GetComponent<Renderer>().enabled && starsParent.activeSelf;
        }
        set
        {
            GetComponent<Renderer>().enabled = value;
            starsParent.SetActive(value);
        }
    }


    private static readonly float StarTwinkleMinSpeed = 2f;
    private static readonly float StarTwinkleMaxSpeed = 4f;
    private static readonly float FullOpaqueAlpha = 0.35f;
    private static readonly float WaitTimeBeforePanningToConstellation = 0.1f;
    private static readonly float CameraMovementDuration = 1f;
    private static readonly float WaitTimeBeforeFadingUpConstellationOutline = 0.1f;
    private static readonly float FadeUpConstellationOutlineDuration = 2f;
    private static readonly float WaitTimeBeforeShowingParticles = 0.1f;
    private static readonly float WaitTimeBeforeSwappingInCetus = 2.5f;
    private static readonly float WaitTimeBeforePanningBackToShip = 4f;
    

    void Awake()
    {
        foreach (Transform starTransform in starsParent.transform)
        {
            // Each star gets a random twinkle speed between 2 and 4, so the stars do not blink in
            // step. Every child of starsParent must have an Animation with this clip.
            starTransform.gameObject.GetComponent<Animation>()["ConstellationStarTwinkle"].speed = Random.Range(StarTwinkleMinSpeed, StarTwinkleMaxSpeed);
        }
    }

    
    public void StartSequence(Transform planetTransform, System.Action<GameObject> completionHandler)
    {
        StartCoroutine(sequenceCoroutine(planetTransform, completionHandler));
    }

    IEnumerator sequenceCoroutine(Transform planetTransform, System.Action<GameObject> completionHandler)
    {
        // Disable the hud camera if the world map is visible in any form
        bool hudCameraDisabled = false;
        // Whether the HUD camera was turned off is recorded here, so that the end of the sequence
        // turns it back on only in that case.
        if (SceneSingleton<WorldMapController>.SharedSceneInstance.visibleInAnyForm)
        {
            GameObject.FindWithTag("HudCamera").GetComponent<Camera>().enabled = false;
            hudCameraDisabled = true;
        }

        // Instantiate the gear pod (which looks like a sparkly constellation star)
        GameObject gearPod = Instantiate(gearPodPrefab, gearPodPositionTransform.position, Quaternion.identity) as GameObject;

        // Make the cetus constellation outline initially transparent
        Renderer constellationRenderer = GetComponent<Renderer>();
        // A material accessed through the Renderer is an instance owned by this renderer, so the
        // tint change does not touch the shared asset.
        Color constellationOutlineColor = constellationRenderer.material.GetColor("_TintColor");
        constellationOutlineColor.a = 0;
        constellationRenderer.material.SetColor("_TintColor", constellationOutlineColor);

        // Disable the player at first
        Controls.playerInputEnabled = false;

        // Wait a short time before beginning the camera pan
        yield return new WaitForSeconds(WaitTimeBeforePanningToConstellation);

        // Temporarily disable camera following
        GameObject.FindWithTag("CameraMount").GetComponent<CameraFollow>().following--;
        
        // Save the current camera position, so it can be animated back later
        Transform cameraMountTransform = GameObject.FindWithTag("CameraMount").transform;
        // The camera mount's position is captured after following is decremented, so the return
        // pan lands back at this point.
        Vector3 previousCameraMountPosition = cameraMountTransform.position;

        // Animate the camera moving toward the cetus constellation
        float elapsedTime = 0;
        while (elapsedTime < CameraMovementDuration)
        {
            yield return null;
            elapsedTime += Time.deltaTime;
            // The pan eases from the saved start to the focus object's current position each
            // frame, so it tracks the target if it moves. Ease gets the elapsed time and duration;
            // the clamp flag is passed as true.
            cameraMountTransform.position = MathUtilities.Ease(previousCameraMountPosition, cameraFocusObjectTransform.position, elapsedTime, CameraMovementDuration, true, MathUtilities.EaseInOutCubic);
        }

        // Wait a short time before fading up the constellation outline
        yield return new WaitForSeconds(WaitTimeBeforeFadingUpConstellationOutline);

        // Fade out the gearpod
        gearPod.GetComponent<ConstellationGearPodController>().FadeOut();

        // Fade up the constellation color and start playing the energy sound (which will loop) 
        elapsedTime = 0;
        // The gathering sound starts together with the fade and loops until it is stopped when the
        // constellation hides. With a delay longer than the fade plus the later waits, about 4.6
        // seconds, it would be stopped before it is heard.
        audioGatheringEnergy.PlayDelayed(delayBeforeAudioGatheringEnergy);
        while (elapsedTime < FadeUpConstellationOutlineDuration)
        {
            yield return null;
            elapsedTime += Time.deltaTime;
            // Alpha rises from 0 to FullOpaqueAlpha (0.35) over 2 seconds. At 1 second, the
            // midpoint of the cubic ease, it is about 0.175.
            constellationOutlineColor.a = MathUtilities.EaseInOutCubic(elapsedTime, 0f, FullOpaqueAlpha, FadeUpConstellationOutlineDuration);
            constellationRenderer.material.SetColor("_TintColor", constellationOutlineColor);
        }

        // Now play the wake up animation
        GetComponent<Animator>().SetTrigger("Wake");

        // Play the eyes open sound
        audioEyesOpen.PlayDelayed(0.1f);

        // Wait a short time before showing the particles
        yield return new WaitForSeconds(WaitTimeBeforeShowingParticles);

        // Show the particles gameObject
        particlesParent.SetActive(true);

        // Wait a short time before swapping in the Cetus
        yield return new WaitForSeconds(WaitTimeBeforeSwappingInCetus);

        // Instantiate the Cetus
        GameObject cetus = Instantiate(cetusPrefab, GetComponent<Transform>().position, Quaternion.identity) as GameObject;

        // Give it a nice shake
        GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(CameraShakeAnimationType.Crash);

        // Give the cetus the planet position
        cetus.GetComponent<CetusController>().planetTransform = planetTransform;

        // Now hide the constellation
        visible = false;

        // And stop playing the looping sound
        audioGatheringEnergy.Stop();

        // Wait a short time before beginning to pan the camera back to the boat
        yield return new WaitForSeconds(WaitTimeBeforePanningBackToShip);

        // Animate the camera mount back to its previous location
        Vector3 currentCameraPosition = cameraMountTransform.position;
        elapsedTime = 0;
        while (elapsedTime < CameraMovementDuration)
        {
            yield return null;
            elapsedTime += Time.deltaTime;
            // The return pan starts from wherever the mount ended up, not the focus point, because
            // the camera shake may have displaced it.
            cameraMountTransform.position = MathUtilities.Ease(currentCameraPosition, previousCameraMountPosition, elapsedTime, CameraMovementDuration, true, MathUtilities.EaseInOutCubic);
        }

        // Enable controls
        Controls.playerInputEnabled = true;
        // The follow counter is restored only here, after the pan back. Stopping or destroying
        // this object earlier leaves following decremented and player input disabled.
        GameObject.FindWithTag("CameraMount").GetComponent<CameraFollow>().following++;

        // Restore the hud camera if it was disabled
        if (hudCameraDisabled)
        {
            GameObject.FindWithTag("HudCamera").GetComponent<Camera>().enabled = true;
        }

        // Notify completion handler that the sequence is finished, and pass it the cetus object
        if (completionHandler != null)
        {
            // The handler is called before this object is destroyed. The cetus is a separate
            // object and stays alive after that.
            completionHandler(cetus);
        }

        // Destroy this gameObject
        Destroy(gameObject);
    }

}
