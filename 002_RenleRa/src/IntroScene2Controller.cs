/*
 * Runs the second intro scene. Start stops and clears the background ship particles so they stay
 * hidden until their event. Each MecanimEvent method plays particles or a sound. The ship event
 * also stops and clears the background hearts, replacing one effect with the other.
 */
using UnityEngine;

public class IntroScene2Controller : MonoBehaviour
{
	public ParticleSystem[] launchParticles;
	public ParticleSystem[] happyParticles;
	public ParticleSystem[] bgShipParticles;
	public ParticleSystem[] bgHeartParticles;

	public AudioSource audioSpreadingLove;
	public AudioSource audioWhoosh;
	public AudioSource audioShips;
	
	static readonly float AudioSpreadingLoveDelay = 0.25f;

	void Start()
	{
		foreach(ParticleSystem ps in bgShipParticles)
		{
			ps.Stop();
			ps.Clear();
		}
	}
	
	void MecanimEventPlayLaunchParticles()
	{
		foreach(ParticleSystem ps in launchParticles)
		{
			ps.Play();
			// This runs once per launch system, and each run schedules the same sound source 0.25
			// s ahead.
			audioSpreadingLove.PlayDelayed(AudioSpreadingLoveDelay);
		}
	}
	
	void MecanimEventPlayHappyParticles()
	{
		foreach(ParticleSystem ps in happyParticles)
		{
			ps.Play();
		}
	}
	
	void MecanimEventPlayAudioWhoosh()
	{
		audioWhoosh.Play();
	}
	
	void MecanimEventPlayAudioShips()
	{
		audioShips.Play();
	}
	
	void MecanimEventPlayShipParticles()
	{
		foreach(ParticleSystem ps in bgShipParticles)
		{
			ps.Play();
		}
		
		foreach(ParticleSystem ps in bgHeartParticles)
		{
			ps.Stop();
			ps.Clear();
		}
	}
}
