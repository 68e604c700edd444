/*
 * Gives this star's twinkle animation a random playback speed between 2 and 4, so the stars
 * twinkle out of step.
 */
using UnityEngine;

public class BossConstellationStarController : MonoBehaviour
{
	static readonly float AnimSpeedMin = 2f, AnimSpeedMax = 4f;

	void Start()
	{
		GetComponent<Animation>()["ConstellationStarTwinkle"].speed = Random.Range(AnimSpeedMin, AnimSpeedMax);
	}
}
