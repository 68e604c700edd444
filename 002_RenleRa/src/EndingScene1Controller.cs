/*
 * Runs the first ending scene. Start clears all three particle groups, starts with the black fader
 * plane visible, applies the players' selected skin materials for the current game mode, and fades
 * the ambient sound in. Each MecanimEvent method then fires one beat of the scene: sounds,
 * particle starts and stops, the fade up from black, or the rainbow rotation. The fades are
 * coroutines stepped once per frame by Time.deltaTime. LateUpdate runs after animation each frame
 * and corrects the hips scales. ambientVolume, captured before the fade-in zeroes the source, is
 * the full level for both audio fades.
 */
using UnityEngine;
using System.Collections;

public class EndingScene1Controller : MonoBehaviour
{
	public GameObject blackFaderPlane;
	public Transform[] hipsTransforms;
	
	public Transform rainbowTransform;
	
	public ParticleSystem[] vortexParticles;
	public ParticleSystem[] vortexGoneParticles;
	public ParticleSystem[] loveParticles;
	
	public AudioSource audioGearAppear;
	public AudioSource audioBeams;
	public AudioSource audioVortexWind;
	public AudioSource audioReactorPartsInstalled;
	public AudioSource audioExplode;
	public AudioSource audioCheer;
	public AudioSource audioAmbient;
	
	public float delayBeforeAudioBeams;
	public float audioCheerDelay;
	
	public GameObject player1Geo;
	public GameObject player2Geo;
	public GameObject petGeo;
	
	static readonly float FadeLength = 0.55f;
	
	static readonly float RainbowRotationTime = 6;
	
	static readonly float HipsScaleThreshold = 0.85f;
	
	static readonly float RainbowFromRotation = -180;
	static readonly float RainbowToRotation = 0;
	
	
	static readonly float AudioAmbientFadeInTime = 2.5f;
	static readonly float AudioAmbientFadeOutTime = 1;
	
	/// <summary>
	/// This holds the volume set on audioAmbient in the scene. It is saved before
	/// fadeInAudioAmbient sets the source to 0, and both fades use it as the full level.
	/// </summary>
	float ambientVolume;

	void Start()
	{
		blackFaderPlane.SetActive(true);
		
		
		foreach(ParticleSystem ps in loveParticles)
		{
			ps.Stop();
			ps.Clear();
		}
		
		foreach(ParticleSystem ps in vortexParticles)
		{
			ps.Stop();
			ps.Clear();
		}
		
		foreach(ParticleSystem ps in vortexGoneParticles)
		{
			ps.Stop();
			ps.Clear();
		}
		
		
		PlayerSkinManager playerSkinManager = Singleton<PlayerManager>.SharedInstance.GetComponent<PlayerSkinManager>();
		
		// In 1P mode the second figure is the pet, which takes Player2's selected skin material.
		// In 2P mode player2Geo gets that material instead. Any other mode leaves the geometry and
		// its materials unchanged.
		if (GameStateManager.SharedInstance.currentGameMode == GameMode.Mode1P)
		{
		    player1Geo.GetComponent<Renderer>().material = playerSkinManager.GetSelectedPlayerSkin(PlayerNumber.Player1).GetPlayerMaterial(PlayerNumber.Player1);
	
			player2Geo.SetActive(false);
			petGeo.SetActive(true);
			petGeo.GetComponent<Renderer>().material = playerSkinManager.GetSelectedPlayerSkin(PlayerNumber.Player2).GetPlayerMaterial(PlayerNumber.Player2); 
		}
		else if (GameStateManager.SharedInstance.currentGameMode == GameMode.Mode2P)
		{
			player1Geo.GetComponent<Renderer>().material = playerSkinManager.GetSelectedPlayerSkin(PlayerNumber.Player1).GetPlayerMaterial(PlayerNumber.Player1);
			
			player2Geo.SetActive(true);
			petGeo.SetActive(false);
			player2Geo.GetComponent<Renderer>().material = playerSkinManager.GetSelectedPlayerSkin(PlayerNumber.Player2).GetPlayerMaterial(PlayerNumber.Player2);
		}

		// This must be read before the fade-in starts, because StartCoroutine runs that coroutine
		// up to its first yield at once, and that step sets the volume to 0.
		ambientVolume = audioAmbient.volume;
		StartCoroutine(fadeInAudioAmbient());
	}
	
	void MecanimEventAudioGearAppear()
	{
		audioGearAppear.Play();
		// The fade-out first sets the volume back to ambientVolume, ramps it down over 1 s, then
		// stops the source.
		StartCoroutine(fadeOutAudioAmbient());
	}
	
	void MecanimEventFadeUpFromBlack()
	{
		StartCoroutine(fadeUpFromBlack());
		// PlayDelayed times the beams sound from this event, independent of the 0.55 s visual
		// fade.
		audioBeams.PlayDelayed(delayBeforeAudioBeams);
	}
	
	void MecanimEventRotateRainbow()
	{
		StartCoroutine(rotateRainbow());
	}
	
	void MecanimEventReactorRebuilt()
	{
		audioReactorPartsInstalled.Play();
		audioVortexWind.Play();
		
		foreach(ParticleSystem ps in vortexParticles)
		{
			ps.Play();
		}
	}
	
	void MecanimEventVortexGone()
	{
		audioVortexWind.Stop();
		audioExplode.Play();
		
		foreach(ParticleSystem ps in vortexParticles)
		{
			ps.Stop();
			ps.Clear();
		}
		
		foreach(ParticleSystem ps in vortexGoneParticles)
		{
			ps.Play();
		}
		
		// The cheer is scheduled audioCheerDelay seconds after the explosion, not from the start
		// of the scene.
		audioCheer.PlayDelayed(audioCheerDelay);
	}
	
	void MecanimEventBeginLoveParticles()
	{
		foreach(ParticleSystem ps in loveParticles)
		{
			ps.Play();
		}
	}
	
	/// <summary>
	/// LateUpdate runs after animation is applied, so this overrides any animated hips scale. An
	/// axis whose magnitude is under 0.85 snaps back to 1. Y keeps its sign: -0.5 becomes -1 and
	/// 0.3 becomes 1, while exactly 0 becomes -1. X is always set to +1, and z is never touched.
	/// </summary>
	void LateUpdate()
    {
   		foreach(Transform hips in hipsTransforms)
		{
			if (Mathf.Abs(hips.localScale.x) < HipsScaleThreshold)
			{
				hips.localScale = new Vector3(1, hips.localScale.y, hips.localScale.z);
			}
			
			if (Mathf.Abs(hips.localScale.y) < HipsScaleThreshold)
			{
				if (hips.localScale.y > 0)
				{
					hips.localScale = new Vector3(hips.localScale.x, 1, hips.localScale.z);
				}
				else
				{
					hips.localScale = new Vector3(hips.localScale.x, -1, hips.localScale.z);
				}
			}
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
			
			// Alpha goes from 1 to 0 across FadeLength. Mathf.Lerp clamps t at 1, so the last
			// frame's overshoot still lands on full transparency before the plane is deactivated.
			renderer.material.color = Color.Lerp(Color.black, new Color(0,0,0,0), Mathf.Lerp (0, 1, elapsedTime / FadeLength) ); 
		}
		
		blackFaderPlane.SetActive(false);
	}
	
	IEnumerator rotateRainbow()
	{
		float elapsedTime = 0;
		
		while ( elapsedTime < RainbowRotationTime )
		{
			yield return null;
			elapsedTime += Time.deltaTime;
			
			// SmoothStep eases the z rotation from -180 to 0 over 6 s; at 3 s, t is 0.5 and the
			// result is -90.
			float rot = Mathf.SmoothStep(RainbowFromRotation, RainbowToRotation, elapsedTime / RainbowRotationTime);
			
			rainbowTransform.localRotation = Quaternion.Euler(0, 0, rot );
		}
		
		blackFaderPlane.SetActive(false);
	}
	
	IEnumerator fadeInAudioAmbient()
	{
		audioAmbient.volume = 0;
		audioAmbient.Play();
	
		float elapsedTime = 0;
	
		while ( elapsedTime < AudioAmbientFadeInTime )
		{
			yield return null;
			elapsedTime += Time.deltaTime;
			
			// The volume ramps linearly, so at 1.25 s of the 2.5 s fade it is half of
			// ambientVolume. The last step passes 2.5 s, and clamping leaves the volume exactly at
			// ambientVolume.
			float vol = Mathf.Lerp(0, ambientVolume, elapsedTime / AudioAmbientFadeInTime);
			audioAmbient.volume = vol;
		}
	}
	
	IEnumerator fadeOutAudioAmbient()
	{
		audioAmbient.volume = ambientVolume;
	
		float elapsedTime = 0;
	
		while ( elapsedTime < AudioAmbientFadeOutTime )
		{
			yield return null;
			elapsedTime += Time.deltaTime;
		
			float vol = Mathf.Lerp(ambientVolume, 0, elapsedTime / AudioAmbientFadeOutTime);
			audioAmbient.volume = vol;
		}
		
		// The source stops once the ramp reaches 0; nothing in this class plays it again.
		audioAmbient.Stop();
	}
}
