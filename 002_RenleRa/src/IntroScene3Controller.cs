/*
 * Runs the third intro scene. Start shows the black fader plane and clears the anti-love
 * particles. The fade event then fades the plane out over 0.55 s while the brewing sound starts.
 * Later MecanimEvent methods play the three zap sounds and the anti-love particles, then stop the
 * listed particles and play the explosion sound with its particles.
 */
using UnityEngine;
using System.Collections;

public class IntroScene3Controller : MonoBehaviour
{
	public GameObject blackFaderPlane;
	public ParticleSystem[] antiLoveParticles;
	public ParticleSystem[] particlesToStopOnExplosion;
	public ParticleSystem[] explosionParticles;
	
	public AudioSource audioZaps;
	public AudioSource audioZaps2;
	public AudioSource audioZaps3;
	public AudioSource audioEvilBrewing;
	public AudioSource audioExplode;
	
	static readonly float FadeLength = 0.55f;

	void Start()
	{
		blackFaderPlane.SetActive(true);
		
		foreach(ParticleSystem ps in antiLoveParticles)
		{
			ps.Stop();
			ps.Clear();
		}
		
	}
	
	void MecanimEventFadeUpFromBlack()
	{
		StartCoroutine(fadeUpFromBlack());
		audioEvilBrewing.Play();
	}
	
	void MecanimEventPlayAntiLoveParticles()
	{
		foreach(ParticleSystem ps in antiLoveParticles)
		{
			ps.Play();
		}
	}
	
	void MecanimEventStopParticlesOnExplosion()
	{
		foreach(ParticleSystem ps in particlesToStopOnExplosion)
		{
			// Stop without Clear halts emission, but particles already emitted play out.
			ps.Stop();
		}
	}
	
	void MecanimEventPlayAudioZaps()
	{
		audioZaps.Play();
	}
	
	void MecanimEventPlayAudioZaps2()
	{
		audioZaps2.Play();
	}
	
	void MecanimEventPlayAudioZaps3()
	{
		audioZaps3.Play();
	}
	
	void MecanimEventPlayAudioExplode()
	{
		audioExplode.Play();
		
		foreach(ParticleSystem ps in explosionParticles)
		{
			ps.Play();
		}
	}
	
	IEnumerator fadeUpFromBlack()
	{
		blackFaderPlane.SetActive(true);
	
		float elapsedTime = 0;
		Renderer renderer = blackFaderPlane.GetComponent<Renderer>();
		
		while ( elapsedTime < FadeLength )
		{
			yield return null;
			elapsedTime += Time.deltaTime;
			
			// The plane goes from opaque black to transparent; at 0.275 s its alpha is 0.5.
			// Clamping keeps the last frame at full transparency before the plane is deactivated.
			renderer.material.color = Color.Lerp(Color.black, new Color(0,0,0,0), Mathf.Lerp (0, 1, elapsedTime / FadeLength) ); 
		}
		
		blackFaderPlane.SetActive(false);
	}
}
