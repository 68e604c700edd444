/*
 * Provides three MecanimEvent methods for the first intro scene. One stops the zoomed-in
 * particles, one starts the zoomed-out particles and disables the listed renderers, and one plays
 * the whoosh and reactor sounds.
 */
using UnityEngine;

public class IntroScene1Controller : MonoBehaviour
{
	public ParticleSystem[] zoomedOutParticles;
	public ParticleSystem[] zoomedInParticles;

	public Renderer[] renderersToHideWhenZoomedOut;
	
	public AudioSource audioWhoosh;
	public AudioSource audioReactor;

	void MecanimEventStopZoomedInParticles()
	{
		foreach(ParticleSystem ps in zoomedInParticles)
		{
			// Stop without Clear halts emission but lets particles already emitted finish.
			ps.Stop();
		}
	}
	
	void MecanimEventBeginZoomedOutParticles()
	{
		foreach(ParticleSystem ps in zoomedOutParticles)
		{
			ps.Play();
		}
		
		foreach(Renderer r in renderersToHideWhenZoomedOut)
        {
            r.enabled = false;
        }
	}
	
	void MecanimEventPlayZoomAudio()
	{
		audioWhoosh.Play();
		audioReactor.Play();
	}
}
