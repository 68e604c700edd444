/*
 * Follows the same jail-and-waves flow as the wave tile, except that at start the jail takes the
 * place of a moon. The jail moves onto the first non-null moon dequeued from the
 * PlaceholderMoonSpawner and copies that moon's orbit settings, and then the moon is destroyed.
 * After the jail is destroyed, the alarm flashes and jailed MacGuffins turn into collectibles that
 * award the full total. Waves then spawn while the ship is 65 or more units from the jail's last
 * position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoonMacGuffinTileController : MacGuffinTileController
{
	private static readonly Rangef MacGuffinAwardDelayRange 			= new Rangef(0.1f, 0.3f);
	
	private static readonly float DelayBeforeSpawningWave		= 5f;
	private static readonly float ShipTrackerRadius				= 65f;
	
		
	public Transform[] jailSpawnPoints;
	public GameObject jailPrefab;
	public GameObject macGuffinPrefab;

	private GameObject jail;
	private List<GameObject> friends;

	protected override void Start()
	{
		jail = Instantiate(jailPrefab, jailSpawnPoints.RandomValue().position, Quaternion.identity) as GameObject;
		jail.GetComponent<JailController>().JailDestroyedEvent += jailDestroyedEventHandler;

		trackingObject = jail;
		
		// Found from the parent transform rather than from this object.
		PlaceholderMoonSpawner moonSpawner = transform.parent.GetComponentInChildrenNonrecursive<PlaceholderMoonSpawner>();
		
		for (int i = 0; i < moonSpawner.moons.Count; i++)
		{
			// Dequeuing removes each examined moon from the spawner's queue, null entries
			// included.
			GameObject moon = moonSpawner.moons.Dequeue();
			if (moon == null)
			{
				continue;
			}
			MoonController moonController = moon.GetComponent<MoonController>();
			jail.GetComponent<Transform>().position = moon.GetComponent<Transform>().position;
			
			// Only the moon's orbit renderer is destroyed here; the moon itself is destroyed
			// below, after its settings are copied.
			Destroy(moonController.moonOrbitRenderer);
			
			// The jail's own MoonController continues the moon's orbit from the moon's previous
			// angle, so the jail appears in the moon's place.
			jail.GetComponent<MoonController>().Setup(moonController.orbitalParent, moonController.orbitalRadius, moonController.angularVelocity, moonController.previousAngle);

			if (moon != null)
			{
				Destroy(moon);
				break;
			}
		}

		base.Start();
	}
	
	private void OnDestroy()
	{
		if(jail != null)
		{
			jail.GetComponent<JailController>().JailDestroyedEvent -= jailDestroyedEventHandler;
		}
	}
	
	protected override void InternalSpawnMacGuffins(int numberOfMacGuffins)
	{
		base.InternalSpawnMacGuffins(numberOfMacGuffins);
		
		GameObject levelDetails = GameObject.FindWithTag("LevelDetails");
		friends = jail.GetComponent<JailController>().SpawnFriends(numberOfMacGuffins, levelDetails.GetComponent<ThemeController>().friendMaterial);
	}
	
	private IEnumerator postDestructionWaveEncounters()
	{
		// friends.Count and the jail position are read before the first yield, while the destroy
		// handler still holds both.
		int numberOfMacGuffins		= friends.Count; // don't assume it's just friends though, could contain other things having a fish tank.
		Vector3 jailPosition		= jail.transform.position;
		
		yield return new WaitForSeconds(DelayBeforeSpawningWave);
		
		WaveEncounterController waveEncounterController = GetComponent<WaveEncounterController>();
		waveEncounterController.Setup(numberOfMacGuffins, null);
		waveEncounterController.SpawnWave();
		
		GameObject ship				= GameObject.FindWithTag("Ship");
		Transform shipTransform		= ship.transform;
		
		while(waveEncounterController.numberOfWavesRemaining > 0)
		{
			if(ship == null || ship.activeSelf == false)
			{
				break;
			}
			
			// The squared distance is compared with 65 × 65 = 4225, which avoids a square root
			// each frame.
			if(((jailPosition - shipTransform.position).sqrMagnitude) >= ShipTrackerRadius * ShipTrackerRadius)
			{
				waveEncounterController.SpawnWave();
			}
			
			yield return null;
		}
	}
	
	private void jailDestroyedEventHandler(GameObject oldJail, GameObject destroyedJail)
	{
		SceneSingleton<ScreenEffects>.SharedSceneInstance.ShowAlarmFlash();
		
		// Must come before jail = null: the coroutine's first synchronous step and the conversion
		// argument both read jail.
		StartCoroutine(postDestructionWaveEncounters());
		StartCoroutine(JailController.ConvertJailedMacGuffinsToCollectibleMacGuffins(jail, macGuffinPrefab, MacGuffinAwardDelayRange.RandomValue(), delegate() {
			AwardMacGuffins(totalNumberOfMacGuffins);
			friends	= null;
		}));
		jail.GetComponent<JailController>().JailDestroyedEvent -= jailDestroyedEventHandler;
		jail = null;
		
		if(destroyedJail != null)
		{
			destroyedJail.GetComponent<DestroyedJailController>().isAlarm = true;
		}
	}
}
