/*
 * Plays the constellation cutscenes around the Ursa Major fight. PlayIntro spawns a gear pod and
 * takes camera focus, then runs the boss intro dialog, or skips it when the level options ask for
 * a restart after death. afterDialogSequence then fades in the figure, opens the eyes,
 * instantiates the boss rotated 90 degrees, raises UrsaMajorInstantiatedFromConstellationEvent,
 * passes the boss to spawnSequenceFinishedDelegate and destroys this object. PlayOutro takes
 * focus, hides the figure while the stars scale up, fades it back in, and releases the camera
 * after 5 seconds. All timing comes from fixed waits.
 */
using UnityEngine;
using System.Collections;
using System;
public class UrsaConstellationController : MonoBehaviour {
	public GameObject boss;
	public GameObject starsFolder;
	public GameObject body;
	public GameObject corruption1;
	public GameObject corruption2;
	public GameObject corruption3;
	public GameObject eyesScared;
	public GameObject eyesSleep;
	public GameObject headAngry;
	public GameObject headHappy;
	public GameObject headScared;
	public GameObject chargeParticles;
	public GameObject camFocusObject;
	public AudioSource audioEyesOpen;
	public AudioSource audioGatheringEnergy;
	public float delayBeforeAudioGatheringEnergy;
	public GameObject drawing;
	public Transform gearPodPositionTransform;
	public GameObject gearPodPrefab;
	public float starTwinkleMaxSpeed = 1;
	public float starTwinkleMinSpeed = 1;
	/// <summary>
	/// This is optional; it is null-checked before the boss is passed to it.
	/// </summary>
	public Action<GameObject> spawnSequenceFinishedDelegate;
	void Awake()
	{
		// Gives each star child its own twinkle speed in [starTwinkleMinSpeed,
		// starTwinkleMaxSpeed]. With both defaults at 1, every star runs at speed 1. Each star
		// needs an Animation component with a ConstellationStarTwinkle clip.
		foreach (Transform star in starsFolder.transform) 
		{

			star.gameObject.GetComponent<Animation>()["ConstellationStarTwinkle"].speed = UnityEngine.Random.Range(starTwinkleMinSpeed,starTwinkleMaxSpeed);
		}
	}
	public void PlayIntro()
	{
		StartCoroutine(playIntro());
	}
	IEnumerator playIntro()
	{
		GameObject gearPod = Instantiate(gearPodPrefab, gearPodPositionTransform.position, Quaternion.identity) as GameObject;
		yield return new WaitForSeconds(1);
		var cameraTarget = GameObject.FindWithTag("CameraTarget").GetComponent<CameraTarget>();
		cameraTarget.RegisterCameraFocusTarget(gameObject,camFocusObject);
		drawing.SetActive(false);
		var campaignLevelController = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();
		// additionalLevelOptions is null-checked first. The restart path skips both the 4.5 second
		// wait and the dialog.
		if (campaignLevelController.additionalLevelOptions != null && campaignLevelController.additionalLevelOptions.restartAfterDeath)
		{
			StartCoroutine(afterDialogSequence(cameraTarget,gearPod));
		}
		else
		{
			yield return new WaitForSeconds(4.5f);
			SceneSingleton<DialogBox>.SharedSceneInstance.StartTextSequence(Localizer.SharedInstance.GetStringValue("Dialog.Boss.Intro"),true,
			                                                                 () => 
			                                                                 {
				// After the dialog completes, a further 0.2 seconds pass before the sequence
				// starts on this object.
				CoroutineTimer.RunTimer(0.2f,gameObject,
				                        () => 
				                        {
					StartCoroutine(afterDialogSequence(cameraTarget,gearPod));
				});
			});
		}
	}
	IEnumerator afterDialogSequence(CameraTarget cameraTarget, GameObject gearPod)
	{
		drawing.SetActive(true);
		body.GetComponent<Animation>().Play("ConstellationFadeIn");
		gearPod.GetComponent<ConstellationGearPodController>().FadeOut();
		headHappy.SetActive(false);
		headScared.SetActive(true);
		headScared.GetComponent<Animation>().Play("ConstellationFadeIn");
		eyesSleep.GetComponent<Animation>().Play("ConstellationFadeIn");
		audioGatheringEnergy.PlayDelayed(delayBeforeAudioGatheringEnergy);
		// The boss appears 4.4 + 2.7 = 7.1 seconds after the sequence starts.
		yield return new WaitForSeconds(4.4f);
		eyesSleep.SetActive(false);
		eyesScared.SetActive(true);
		audioEyesOpen.PlayDelayed(0.1f);
		eyesScared.GetComponent<Animation>().Play("UrsaConstellationEyesBlink");
		chargeParticles.SetActive(true);
		FolderManager.SharedInstance.PutInFolder (chargeParticles, Folder.Misc);
		yield return new WaitForSeconds(2.7f);
		GameObject newBoss = Instantiate(boss, transform.position, Quaternion.identity) as GameObject;
		newBoss.transform.eulerAngles = new Vector3(0,0,90);
		EventManager.SharedInstance.Raise(new UrsaMajorInstantiatedFromConstellationEvent());
		if (spawnSequenceFinishedDelegate != null)
		{
			spawnSequenceFinishedDelegate(newBoss);
		}
		// Camera focus and the looping audio are released before Destroy, because nothing here
		// runs after this object is gone.
		cameraTarget.UnregisterCameraFocusTarget(gameObject,camFocusObject);
		audioGatheringEnergy.Stop();
		Destroy(gameObject);
	}
	public void PlayOutro()
	{
		StartCoroutine(playOutro());
	}
	IEnumerator playOutro()
	{
		var cameraTarget = GameObject.FindWithTag("CameraTarget").GetComponent<CameraTarget>();
		cameraTarget.RegisterCameraFocusTarget(gameObject,camFocusObject);
		body.SetActive(false);
		headHappy.SetActive(false);
		eyesSleep.SetActive(false);
		starsFolder.GetComponent<Animation>().Play("ConstellationStarsScaleUp");
		yield return new WaitForSeconds(1);
		body.SetActive(true);
		headHappy.SetActive(true);
		eyesSleep.SetActive(true);
		body.GetComponent<Animation>().Play("ConstellationFadeIn");
		headHappy.GetComponent<Animation>().Play("ConstellationFadeIn");
		eyesSleep.GetComponent<Animation>().Play("ConstellationFadeIn");
		yield return new WaitForSeconds(4);
		// Unlike the intro, the outro leaves this object in the scene.
		cameraTarget.UnregisterCameraFocusTarget(gameObject,camFocusObject);
	}
}
