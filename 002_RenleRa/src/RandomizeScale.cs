using UnityEngine;

public class RandomizeScale : MonoBehaviour
{
	public Rangef scaleRange;

	// Update is called once per frame
	void Update()
	{
		// Picks a new random scale each frame, which makes it flicker; it holds still while time
		// is paused.
		if (TimeManager.timeScaleActive)
		{
			float rawScale = scaleRange.RandomValue();
			transform.localScale = new Vector3(rawScale, rawScale, rawScale);
		}
	}
}
