using UnityEngine;

/// <summary>
/// Gives the AudioSource beside it a new random pitch from pitchRange each time it is asked, so a
/// repeated sound does not sound the same every time.
/// </summary>
public class PitchRandomizer : MonoBehaviour
{
	public Rangef pitchRange = new Rangef(0.9f, 1.1f);

	public void RandomizePitch()
	{
		GetComponent<AudioSource>().pitch = pitchRange.RandomValue();
	}
}
