using UnityEngine;

// Add this script to the ship electrocution sparks prefab to hook in audio randomization.
public class ShipElectrocutionSparksController : MonoBehaviour
{
	private AudioSource audioSource;
	private PitchRandomizer pitchRandomizer;

	// Use this for initialization
	private void Start()
    {
		audioSource = GetComponent<AudioSource>();
		pitchRandomizer = GetComponent<PitchRandomizer>();
	}
	
	// Update is called once per frame
	private void Update()
    {
		// Restarts the sound with a new pitch each time it ends, so the loop doesn't sound
		// repetitive.
		if (!audioSource.isPlaying)
		{
			pitchRandomizer.RandomizePitch();
			audioSource.Play();
		}
	}
}
