/*
 * Runs the second ending scene. Start hides the boss and player constellations, clears the HQ
 * pulse and fireworks particles, and gives each player constellation the material from that
 * player's selected skin. MecanimEvent methods then swap the HQ suction particles for the pulse,
 * launch the fireworks with staggered sounds, or fade constellations in through per-object
 * coroutines. LateUpdate keeps the hips scales from shrinking after animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EndingScene2Controller : MonoBehaviour
{
	public Transform[] hipsTransforms;
	public GameObject[] bossConstellations;
	
	public GameObject player1Constellation;
	public GameObject player2Constellation;
	
	public ParticleSystem[] hqSuctionParticles;
	public ParticleSystem[] hqPulseParticles;
	public ParticleSystem[] fireworksParticles;
	
	public AudioSource[] audiosFireworks;
	public float[] audioFireworksDelays;
	
	public AudioSource audioHQRepaired;
	
	public GameObject player1ConstellationPlane;
	public GameObject player2ConstellationPlane;

	static readonly float ConstellationFadeInLength = 1.5f;
	
	static readonly float HipsScaleThreshold = 0.85f;

	void Start()
	{
		foreach(GameObject go in bossConstellations)
		{
			go.SetActive(false);
		}
		
		foreach(ParticleSystem ps in hqPulseParticles)
		{
			ps.Stop();
			ps.Clear();
		}
		
		foreach(ParticleSystem ps in fireworksParticles)
		{
			ps.Stop();
			ps.Clear();
		}
		
		player1Constellation.SetActive(false);
		player2Constellation.SetActive(false);
		
		PlayerSkinManager playerSkinManager = Singleton<PlayerManager>.SharedInstance.GetComponent<PlayerSkinManager>();
		
		// Both players' constellations get materials whatever the game mode; each stays hidden
		// until its fade-in event.
		player1Constellation.GetComponent<Renderer>().material = playerSkinManager.GetSelectedPlayerSkin(PlayerNumber.Player1).constellation;
		player2Constellation.GetComponent<Renderer>().material = playerSkinManager.GetSelectedPlayerSkin(PlayerNumber.Player2).constellation;
	}
	
	void MecanimEventPlayHQParticles()
	{
		foreach(ParticleSystem ps in hqPulseParticles)
		{
			ps.Play();
		}
		
		foreach (ParticleSystem ps in hqSuctionParticles)
		{
			ps.Stop();
			ps.Clear();
		}
		
		// The repair sound starts 0.3 s after the pulse particles.
		audioHQRepaired.PlayDelayed(0.3f);
	}
	
	void MecanimEventPlayFireworksParticles()
	{
		foreach(ParticleSystem ps in fireworksParticles)
		{
			ps.Play();
		}
		
		// audioFireworksDelays is indexed in step with audiosFireworks, so it needs at least as
		// many entries; delay i applies to source i.
		for (int i=0; i<audiosFireworks.Length; ++i)
		{
			audiosFireworks[i].PlayDelayed(audioFireworksDelays[i]);
		}
	}
	
	void MecanimEventFadeInBossConstellations()
	{
		foreach(GameObject go in bossConstellations)
		{
			StartCoroutine(fadeInObject(go));
		}
	}
	
	void MecanimEventFadeInPlayerConstellations()
	{
		StartCoroutine(fadeInObject(player1Constellation));
		StartCoroutine(fadeInObject(player2Constellation));
	}
	
	void LateUpdate()
    {
   		// This uses the same rule as the first ending scene: an axis with magnitude under 0.85
   		// snaps to 1, y keeps its sign, and x always becomes +1.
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
    
    /// <summary>
    /// The material's _TintColor is read before it is forced to black, and the object is activated
    /// only after that. The color then lerps from black back to the saved tint over 1.5 s.
    /// Renderer.material gives each renderer its own material instance, so fades on different
    /// constellations don't interfere.
    /// </summary>
    IEnumerator fadeInObject(GameObject objectToFade)
	{
		float elapsedTime = 0;
		Renderer renderer = objectToFade.GetComponent<Renderer>();
		
		Color initialColor = renderer.material.GetColor("_TintColor");
		
		objectToFade.SetActive(true);
		renderer.material.SetColor("_TintColor", Color.black);
		
		while ( elapsedTime < ConstellationFadeInLength )
		{
			yield return null;
			elapsedTime += Time.deltaTime;
			
			// At 0.75 s the tint is halfway between black and the saved color; clamping stops the
			// last frame from overshooting it.
			Color color = Color.Lerp(Color.black, initialColor, Mathf.Lerp (0, 1, elapsedTime / ConstellationFadeInLength) );
			renderer.material.SetColor("_TintColor",  color); 
		}
	}
}
