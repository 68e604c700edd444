/*
 * Plays the warp-in sound at once and the warp-out sound after a delay given in seconds.
 */
using UnityEngine;

public class ShipAudioController : MonoBehaviour {
	public AudioSource warpInAudio;
	public AudioSource warpOutAudio;

	public void PlayWarpInAudio () {
		warpInAudio.Play();
	}

	public void PlayWarpOutAudioDelayed (float delay) {
		warpOutAudio.PlayDelayed(delay);
	}


	
}
