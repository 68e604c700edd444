/*
 * Drives a full-screen overlay by fading its CanvasGroup alpha between opaque and transparent, and
 * shows a level title card with a campaign progress bar. Awake caches the CanvasGroup that every
 * fade uses, so fades must not start before Awake runs. Each fade hides the title card, steps
 * alpha once per frame, then runs an optional callback and can destroy the overlay object.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlackScreenController : MonoBehaviour
{
	public GameObject interstitialUI;
	public Text levelName;
	public CampaignProgressBarController campaignProgressBar;

	private CanvasGroup canvasGroup;

	public static readonly float DefaultFadeTime = 0.7f;
	private static readonly float MinimumDisplayUITime = 1.0f;

	private void Awake()
	{
		this.canvasGroup = GetComponent<CanvasGroup>();
	}

	private void Start()
	{
		this.interstitialUI.SetActive(false);
	}
	
	/// <summary>
	/// Builds the title from world name, level number and subtitle. levelNumber is one-based, so
	/// level 1 reads levels[0]. Returns the progress bar's coroutine so callers can wait on it.
	/// </summary>
	public Coroutine DisplayInterstitialUI(CampaignLaunchOptions launchOptions, int levelNumber, bool animate)
	{
		this.interstitialUI.SetActive(true);
		this.levelName.text = string.Format("{0} {1}: {2}",
			Localizer.SharedInstance.GetStringValue(launchOptions.world.displayNameKey),
			levelNumber.ToString(),
			Localizer.SharedInstance.GetStringValue(launchOptions.world.levels[levelNumber - 1].levelSubtitleKey)
		);
		return this.campaignProgressBar.SetUpProgressBar(launchOptions.world, levelNumber, animate, MinimumDisplayUITime);
	}

	/// <summary>
	/// Fades from opaque (1) to transparent (0). Unlike the three-argument overload, this one
	/// destroys the object by default.
	/// </summary>
	public void FadeIn(bool destroyOnCompletion = true)
	{
		FadeIn(DefaultFadeTime, destroyOnCompletion, null);
	}

	/// <summary>
	/// Performs a fade-in operation.
	/// </summary>
	/// <param name="fadeTime">Time in seconds that the fade should take to complete.</param>
	/// <param name="destroyOnCompletion">If set to true, the game object will be destroyed when the fade is complete.</param>
	/// <param name="completionHandler">Action to perform when the fade is complete.</param>
	public Coroutine FadeIn(float fadeTime, bool destroyOnCompletion = false, System.Action completionHandler = null)
	{
		return StartCoroutine(fadeCoroutine(1.0f, 0f, fadeTime, destroyOnCompletion, completionHandler));
	}

	public Coroutine FadeOut(float fadeTime, bool destroyOnCompletion = false, System.Action completionHandler = null)
	{
		return StartCoroutine(fadeCoroutine(0f, 1.0f, fadeTime, destroyOnCompletion, completionHandler));
	}

	private System.Collections.IEnumerator fadeCoroutine(float fromValue,
		float toValue,
		float fadeTime,
		bool destroyOnCompletion,
		System.Action completionHandler)
	{
		this.interstitialUI.SetActive(false);
		this.canvasGroup.alpha = fromValue;

		if (fadeTime > 0f)
		{
			float currentTime = 0f;
			// At 0.7 seconds and 60 frames per second this runs about 42 steps. The last ratio may
			// exceed 1, but Mathf.Lerp clamps it, so alpha ends exactly at toValue.
			while (currentTime < fadeTime)
			{
				yield return null;
				currentTime += Time.deltaTime;
				this.canvasGroup.alpha = Mathf.Lerp(fromValue, toValue, currentTime / fadeTime);
			}
		}
		else
		{
			// A zero or negative fadeTime jumps straight to the end value without dividing by
			// fadeTime.
			this.canvasGroup.alpha = toValue;
		}

		if(completionHandler != null)
		{
			completionHandler();
		}

		// The callback has already run by this point, before the object is destroyed.
		if(destroyOnCompletion)
		{
			Destroy(gameObject);
		}
	}
}
