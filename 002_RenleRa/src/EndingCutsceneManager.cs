/*
 * Plays the ending cutscene by starting three separate timelines from Start that share only the
 * videoDelay offset and the text component. A coroutine creates a black screen, waits videoDelay,
 * then instantiates each scene prefab in turn for its configured length, fading the black screen
 * around every swap. A second coroutine starts the background music after musicDelay. One timer
 * per caption shows localized text at videoDelay plus that caption's start time. After the last
 * scene and afterEndingDelay, credits are started, and the black screen is faded once more and
 * destroyed.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class EndingCutsceneManager : MonoBehaviour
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
            // Languages that must always left-align get a text box fixed at 760 units wide; only
            // the x of sizeDelta changes, and the height is kept.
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
			// The wait is the scene's length minus the fade, so the fade-out that follows ends
			// about length seconds after the scene appeared; for example, a length of 4 gives 3.5
			// s of wait plus a 0.5 s fade.
			yield return new WaitForSeconds(scenes[i].length - FadeDuration);

			// The scene is destroyed only once this yield resumes, so the swap happens after the
			// fade-out.
			yield return blackScreenController.FadeOut(FadeDuration);

			Destroy(currentScene);
		}
	
		yield return new WaitForSeconds(afterEndingDelay);

		// Credits are started before the final fade, and the black screen object is destroyed only
		// after that fade's yield returns.
		launchCredits();
		
		yield return blackScreenController.FadeIn( FadeDuration );

		Destroy(blackScreenController.gameObject);
	}
	
	void launchCredits()
	{
		Singleton< GameManager > .SharedInstance.StartCredits(true);
	}
	

	void setupTextSequence()
	{
		for (int i=0; i<sceneText.Length; ++i)
		{
			TextContainer textContainer = sceneText[i];

			// The timers are all scheduled from Start, so a caption's absolute time is videoDelay
			// + startTime, on the same clock as the scenes. Copying the entry into textContainer
			// gives each lambda its own caption.
			CoroutineTimer.RunTimer(videoDelay + textContainer.startTime, gameObject, () => {
				StartCoroutine( showText(textContainer.textKey, textContainer.duration) );
			});
		}
	}
	
	/// <summary>
	/// Every caption writes the one shared Text, so overlapping captions overwrite each other's
	/// string and alpha. Alpha goes 0→1 over 0.25 s, holds for duration, then goes 1→0, so a
	/// caption is visible for about duration + 0.5 s.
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
				// The current color is re-read on each step, so only alpha changes.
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
