/*
 * Plays the constellation cutscene that brings in King Cepheus. It may hide the HUD camera, spawns
 * a gear pod, takes the camera mount and input, and pans to a focus point. It then fades in the
 * outline while shrinking a star ring and wakes the constellation. Next it shows particles, spawns
 * the boss, hides itself, pans back and restores control. The spawned boss goes to the caller's
 * handler, and the object then destroys itself. Awake sets random twinkle speeds and the star
 * ring's starting scale, so it must run before StartSequence.
 */
using System;
using UnityEngine;
using System.Collections;

public class KingCepheusConstellationController : MonoBehaviour
{
	#region Inspector Variables

	public Transform			cameraFocusObjectTransform;
	
	public GameObject			particlesParent;
	public GameObject			starsParent;
	public GameObject			starRing;
	
	public AudioSource			audioEyesOpen;
	public AudioSource			audioGatheringEnergy;

	public Transform			gearPodPositionTransform;
	
	public GameObject			gearPodPrefab;
	public GameObject			kingCepheusPrefab;
	
	#endregion
	#region Member Variables

	private static readonly float StarTwinkleMinSpeed				= 2.0f;
	private static readonly float StarTwinkleMaxSpeed				= 4.0f;

	/// <summary>
	/// This is the outline tint alpha reached at the end of the fade, not full opacity.
	/// </summary>
	private static readonly float FullOpaqueAlpha					= 0.35f;
	
	private static readonly float WaitTimeBeforePanningToConstellation = 0.1f;
	private static readonly float CameraMovementDuration			= 1.0f;
	private static readonly float WaitTimeBeforeFadingUpConstellationOutline = 0.1f;
	private static readonly float FadeUpConstellationOutlineDuration	= 2.0f;
	private static readonly float WaitTimeBeforeShowingParticles	= 0.1f;
	private static readonly float WaitTimeBeforeSwappingInKingCepheus = 2.5f;
	private static readonly float WaitTimeBeforePanningBackToShip	= 4.0f;
	
	/// <summary>
	/// The star ring starts at this scale and eases down to its authored scale during the outline
	/// fade.
	/// </summary>
	private static readonly float StarRingStartingScale				= 3.5f;

	/// <summary>
	/// This is the authored x scale, read in Awake before the ring's scale is overwritten, and it
	/// is applied to both x and y.
	/// </summary>
	private float starRingInitialScale;
	
	#endregion
	#region Startup
	
	private void Awake()
	{
		foreach (Transform child in starsParent.transform)
		{
			// Each child must have an Animation with a ConstellationStarTwinkle clip. A random
			// speed between 2 and 4 keeps the stars from twinkling in step.
			child.gameObject.GetComponent<Animation>()["ConstellationStarTwinkle"].speed
				= UnityEngine.Random.Range(StarTwinkleMinSpeed, StarTwinkleMaxSpeed);
		}
		
		foreach (Transform child in starRing.transform)
		{
			child.gameObject.GetComponent<Animation>()["ConstellationStarTwinkle"].speed
				= UnityEngine.Random.Range(StarTwinkleMinSpeed, StarTwinkleMaxSpeed);
		}

		starRingInitialScale	= starRing.transform.localScale.x;
		starRing.transform.localScale = new Vector3(StarRingStartingScale, StarRingStartingScale, 1);
		starRing.SetActive(false);
	}
	
	public void StartSequence(Action<GameObject> completionHandler)
	{
		StartCoroutine(sequenceCoroutine(completionHandler));
	}
	
	private IEnumerator sequenceCoroutine(Action<GameObject> completionHandler)
	{
		// This records whether the HUD camera was turned off here, so it is re-enabled only in
		// that case.
		var hudCameraDisabled = false;
		if (WorldMapController.SharedSceneInstance.visibleInAnyForm)
		{
			GameObject.FindWithTag("HudCamera").GetComponent<Camera>().enabled = false;
			hudCameraDisabled = true;
		}
		
		var gearPod		= Instantiate(gearPodPrefab, gearPodPositionTransform.position, Quaternion.identity) as GameObject;
		
		var constellationRenderer	= GetComponent<Renderer>();
		var constellationOutlineColor	= constellationRenderer.material.GetColor("_TintColor");
		// The alpha is zeroed before the first yield, so the outline starts invisible.
		constellationOutlineColor.a	= 0f;
		constellationRenderer.material.SetColor("_TintColor", constellationOutlineColor);
		
		yield return new WaitForSeconds(WaitTimeBeforePanningToConstellation);

		Controls.playerInputEnabled = false;
		// following is a counter: it is decremented here and incremented after the pan back, so
		// the two calls must stay paired.
		GameObject.FindWithTag("CameraMount").GetComponent<CameraFollow>().following--;

		var cameraMountTransform	= GameObject.FindWithTag("CameraMount").transform;
		var previousCameraMountPosition = cameraMountTransform.position;
		float elapsedTime				= 0f;
		while (elapsedTime < CameraMovementDuration)
		{
			yield return null;
			
			elapsedTime				+= Time.deltaTime;
			// The focus position is read every frame, so the pan tracks it if it moves.
			cameraMountTransform.position = MathUtilities.Ease(
				previousCameraMountPosition, cameraFocusObjectTransform.position,
				elapsedTime, CameraMovementDuration, true,
				MathUtilities.EaseInOutCubic
			);
		}

		yield return new WaitForSeconds(WaitTimeBeforeFadingUpConstellationOutline);
		
		audioGatheringEnergy.Play();
		starRing.SetActive(true);
		gearPod.GetComponent<ConstellationGearPodController>().FadeOut();

		elapsedTime = 0f;
		while (elapsedTime < FadeUpConstellationOutlineDuration)
		{
			yield return null;
			
			elapsedTime += Time.deltaTime;
			// Alpha and ring scale use the same curve and duration, so the outline and the ring
			// finish together after two seconds.
			constellationOutlineColor.a = MathUtilities.EaseInOutCubic(
				elapsedTime, 0, FullOpaqueAlpha, FadeUpConstellationOutlineDuration
			);
			constellationRenderer.material.SetColor("_TintColor", constellationOutlineColor);

			var starRingScale = MathUtilities.EaseInOutCubic(
				elapsedTime, StarRingStartingScale, starRingInitialScale, FadeUpConstellationOutlineDuration
			);
			starRing.transform.localScale = new Vector3(starRingScale, starRingScale, 1);
		}
		
		GetComponent<Animator>().SetTrigger("Wake");
		
		audioEyesOpen.PlayDelayed(0.1f);
		
		yield return new WaitForSeconds(WaitTimeBeforeShowingParticles);
		
		particlesParent.SetActive(true);
		
		yield return new WaitForSeconds(WaitTimeBeforeSwappingInKingCepheus);
		
		// The boss spawns at the constellation's position. The constellation stays alive but
		// hidden until the pan back ends, so that this coroutine keeps running.
		var kingCepheus		= Instantiate(kingCepheusPrefab, GetComponent<Transform>().position, Quaternion.identity) as GameObject;
		
		GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(
			CameraShakeAnimationType.Crash
		);
	
		visible			= false;
		
		yield return new WaitForSeconds(WaitTimeBeforePanningBackToShip);

		// The pan back starts from wherever the camera is now and ends at the position saved
		// before the first pan.
		var currentCameraPosition	= cameraMountTransform.position;
		elapsedTime					= 0f;
		while (elapsedTime < CameraMovementDuration)
		{
			yield return null;
			
			elapsedTime				+= Time.deltaTime;
			cameraMountTransform.position = MathUtilities.Ease(
				currentCameraPosition, previousCameraMountPosition,
				elapsedTime, CameraMovementDuration, true,
				MathUtilities.EaseInOutCubic
			);
		}

		Controls.playerInputEnabled = true;
		GameObject.FindWithTag("CameraMount").GetComponent<CameraFollow>().following++;
		if (hudCameraDisabled)
		{
			GameObject.FindWithTag("HudCamera").GetComponent<Camera>().enabled = true;
		}
		
		if (completionHandler != null)
		{
			// The handler gets the spawned boss, and a null handler is skipped.
			completionHandler(kingCepheus);
		}
		
		Destroy(gameObject);
	}
	
	#endregion
	#region Properties
	
	/// <summary>
	/// The getter reports true only if the renderer is on and starsParent is active. The setter
	/// also toggles starRing, which the getter does not check.
	/// </summary>
	private bool visible
	{
		get
		{
			return GetComponent<Renderer>().enabled && starsParent.activeSelf;
		}
		set
		{
			GetComponent<Renderer>().enabled = value;
			starsParent.SetActive(value);
			starRing.SetActive(value);
		}
	}

	#endregion
}
