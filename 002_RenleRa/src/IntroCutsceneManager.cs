/*
 * Plays the intro cutscene on the same timing scheme as the ending one. A scene coroutine swaps
 * scene prefabs under a shared black screen, music starts after musicDelay, and localized captions
 * are scheduled at videoDelay plus their start times. After the last scene and afterEndingDelay,
 * it stops the music, marks the intro complete in the current save slot, and requests a save
 * write. It then spawns the final scene prefab, whose IntroSceneHopsyController is given a
 * callback that launches the tutorial level.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class IntroCutsceneManager : MonoBehaviour
{
	[Serializable]
	public class SceneContainer
	{
		public float length;
		public GameObject scenePrefab;
	}
	
	[Serializable]
	public class TextContainer
	{
		public float startTime;
		public float duration;
		public string textKey;
	}

	public AudioClip backgroundMusic;
	public float videoDelay;
	public float musicDelay;
	public float afterEndingDelay;

	public SceneContainer[] scenes;
	
	public TextContainer[] sceneText;
	
	public GameObject finalScenePrefab;
	
    public Text text;

	public GameObject blackScreenPrefab;
	
	
	static readonly Vector3 PositionOffset = new Vector3(0, 3, 0);
	static readonly float FadeDuration = 0.5f;
	static readonly float TextFadeDuration = 0.25f;

	void OnEnable()
	{
	}
	
	void OnDisable()
	{
	}
	
	void Start()
	{
        if (Localizer.SharedInstance.CurrentLanguageShouldAlwaysLeftAlign() == true)
        {
            text.alignment = TextAnchor.UpperLeft;
            Vector2 size = text.GetComponent<RectTransform>().sizeDelta;
            size.x = 760;
            text.GetComponent<RectTransform>().sizeDelta = size;
        }
        
		StartCoroutine( sceneSequence() );
		StartCoroutine( playMusicDelayed() );

		setupTextSequence();
	}
	
	IEnumerator playMusicDelayed()
	{
		yield return new WaitForSeconds(musicDelay);
		
		Singleton< AudioManager > .SharedInstance.PlayTracks(new AudioClip[]{ backgroundMusic });
	}

	IEnumerator sceneSequence()
	{
		BlackScreenController blackScreenController = (Instantiate(blackScreenPrefab) as GameObject).GetComponent<BlackScreenController>();

		yield return new WaitForSeconds(videoDelay);

		for (int i=0; i<scenes.Length; ++i)
		{
			blackScreenController.FadeIn(FadeDuration);

			GameObject currentScene = Instantiate(scenes[i].scenePrefab, PositionOffset, Quaternion.identity) as GameObject;
			// The wait is the scene's length minus the fade, so a scene of length 4 waits 3.5 s
			// and then fades out over 0.5 s before it is destroyed.
			yield return new WaitForSeconds(scenes[i].length - FadeDuration);

			yield return blackScreenController.FadeOut(FadeDuration);

			Destroy(currentScene);
		}
	
		yield return new WaitForSeconds(afterEndingDelay);
		
		Singleton< AudioManager > .SharedInstance.StopTrack();

		// Mark intro cutscene complete
		SaveDataManager.SharedInstance.currentSaveSlot.globalData.introCutsceneComplete = true;
		SaveDataManager.SharedInstance.WriteUserSaveData((Exception exception) =>
		{
			if(exception != null)
			{
				Debugger.LogErrorAlways("Error saving user data: " + exception.Message);
			}
		});

		// The final scene is placed at the origin, unlike the regular scenes at (0, 3, 0). It is
		// not destroyed here, and the tutorial starts from its callback.
		GameObject finalScene = Instantiate(finalScenePrefab, Vector3.zero, Quaternion.identity) as GameObject;
        finalScene.GetComponent<IntroSceneHopsyController>().StartSequence(() =>
        {
            launchTutorial();
        });

		// The black screen is faded and destroyed while the final scene keeps running.
		yield return blackScreenController.FadeIn( FadeDuration );

		Destroy(blackScreenController.gameObject);
	}
	
	void launchTutorial()
	{
		// This starts the tutorial world with the first ship in the list on Normal difficulty, so
		// ships must have at least one entry.
		CampaignLaunchOptions options = new CampaignLaunchOptions(Singleton<GameManager>.SharedInstance.worldManager.tutorialWorld, Singleton<GameManager>.SharedInstance.shipManager.ships[0], GameDifficulty.Normal, 1);
		Singleton<GameManager>.SharedInstance.StartCampaignLevel(options);
	}

	void setupTextSequence()
	{
		for (int i=0; i<sceneText.Length; ++i)
		{
			TextContainer textContainer = sceneText[i];

			// A timer is created per caption at videoDelay + startTime, on the same clock as the
			// scene coroutine. Copying the entry into a local gives each lambda its own caption.
			CoroutineTimer.RunTimer(videoDelay + textContainer.startTime, gameObject, () => {
				StartCoroutine( showText(textContainer.textKey, textContainer.duration) );
			});
		}
	}
	
	/// <summary>
	/// All captions share one Text, so overlapping captions overwrite each other. Each caption
	/// fades in over 0.25 s, holds for duration, then fades out over 0.25 s.
	/// </summary>
	System.Collections.IEnumerator showText(string textKey, float duration)
	{
		text.text =  Localizer.SharedInstance.GetStringValue(textKey);

	
		Color color = text.color;
		color.a = 0;
		text.color = color;
		
		yield return StartCoroutine(CoroutineUtilities.UpdateBasedCoroutine ( TextFadeDuration, 
			(float elapsedTime, float deltaTime ) =>
			{
				color = text.color;
				color.a = Mathf.Lerp(0, 1, elapsedTime/TextFadeDuration);
				text.color = color;
			}
		));
		
		yield return new WaitForSeconds(duration);
		
		yield return StartCoroutine(CoroutineUtilities.UpdateBasedCoroutine ( TextFadeDuration, 
			(float elapsedTime, float deltaTime ) =>
			{
				color = text.color;
				color.a = Mathf.Lerp(1, 0, elapsedTime/TextFadeDuration);
				text.color = color;
			}
		));
	}
}
