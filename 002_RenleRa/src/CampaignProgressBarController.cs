/*
 * Drives a slider whose value is the level number within a world. It also swaps a constellation
 * sprite by comparing the world's prefix against WorldManager's constants. The animated overload
 * starts a coroutine that lerps from level - 1 to level over transitionTime, or holds at level
 * when animate is false. The Slider is fetched in Awake, so calls must come after it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CampaignProgressBarController : MonoBehaviour
{
	public Image constellationImage;
	public Sprite ursaSprite;
	public Sprite cetusSprite;
	public Sprite orionSprite;
	public Sprite kingCepheusSprite;

	private Slider slider;

	// Monobehaviour

	void Awake()
	{
		slider = GetComponent<Slider>();
	}

	// Public

	public void SetUpProgressBar(World world, int level)
	{
		setup (world);
		setProgress(level);
	}

	public Coroutine SetUpProgressBar(World world, int level, bool animate, float transitionTime)
	{
		setup (world);

		if (animate)
		{
			// Returning the Coroutine lets a caller yield on it until the bar has finished moving.
			return StartCoroutine(animateProgress(level - 1, level, transitionTime));
		}
		else
		{
			return StartCoroutine(animateProgress(level, level, transitionTime));
		}
	}

	private void setup(World world)
	{
		// A prefix matching none of the four leaves whatever sprite was already assigned.
		if (world.prefix == WorldManager.UrsaMajorPrefix)
		{
			constellationImage.sprite = ursaSprite;
		}
		else if (world.prefix == WorldManager.CetusPrefix)
		{
			constellationImage.sprite = cetusSprite;
		}
		else if (world.prefix == WorldManager.OrionPrefix)
		{
			constellationImage.sprite = orionSprite;
		}
		else if (world.prefix == WorldManager.KingCepheusPrefix)
		{
			constellationImage.sprite = kingCepheusSprite;
		}
	}

	private IEnumerator animateProgress(float fromValue, float toValue, float transitionTime)
	{
		float currentTime = 0;

		// Setting the start value first means the bar jumps to fromValue before the first yielded
		// frame.
		setProgress(fromValue);

		while (currentTime < transitionTime)
		{
			yield return 0;
			currentTime+= Time.deltaTime;
			setProgress(Mathf.Lerp(fromValue, toValue, currentTime / transitionTime));
		}

		// With a zero or negative transitionTime the loop never runs, and this assignment alone
		// places the bar.
		setProgress(toValue);

	}

	private void setProgress(float level)
	{
		slider.value = level;
	}
}
