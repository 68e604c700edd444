/*
 * Exposes two hooks: one plays Orion's pre-split sound, the other starts every pre-split particle
 * system.
 */
using UnityEngine;

public class OrionSplitEffectsController : MonoBehaviour {

	public AudioSource audioPreSplit;
	public ParticleSystem[] preSplitParticles;

	public void PlaySplitEffects() {
		foreach (ParticleSystem particleSystem in preSplitParticles) {
			particleSystem.Play();
		}
	}

	public void PlayPreSplitAudio() {
		audioPreSplit.Play();
	}
}
