using UnityEngine;

/// <summary>
/// A sound played through the AudioSources under this object in turn, so it can start again
/// while its last start is still playing.
/// </summary>
public class AudioPool : MonoBehaviour
{
	private AudioSource[] audioSources;
	private int nextSourceIndex;

	public void Play()
	{
		if (audioSources == null)
		{
			audioSources = GetComponentsInChildren<AudioSource>();
		}

		// A pool with no sources has nothing to play.
		if (audioSources.Length == 0)
		{
			return;
		}

		AudioSource audioSource = audioSources[nextSourceIndex];
		nextSourceIndex = (nextSourceIndex + 1) % audioSources.Length;

		PitchRandomizer pitchRandomizer = audioSource.GetComponent<PitchRandomizer>();
		if (pitchRandomizer != null)
		{
			pitchRandomizer.RandomizePitch();
		}
		audioSource.Play();
	}
}
