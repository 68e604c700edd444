/*
 * Spawns a jail at a random spawn point, fills it with friends when MacGuffins are spawned, and
 * reacts when the jail is destroyed. On destruction it flashes an alarm and releases the jailed
 * MacGuffins as collectibles that award the full total. It also runs wave encounters that keep
 * spawning while the ship stays away from the jail's last position. The jail must exist before
 * base.Start, because the base start replays queued spawns through the override that reads it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class JailWaveMacGuffinTileController : MacGuffinTileController
{
	/// <summary>
	/// A single delay is drawn for each destruction, between 0.1 and 0.3 seconds, and passed to the
	/// conversion of jailed friends into collectibles.
	/// </summary>
	private static readonly Rangef MacGuffinAwardDelayRange = new Rangef(0.1f, 0.3f);

	private static readonly float DelayBeforeSpawningWave		= 5f;
	private static readonly float ShipTrackerRadius				= 65f;
	
	public Transform[]	jailSpawnPoints;
	public GameObject	jailPrefab;
	public GameObject	macGuffinPrefab;

	private GameObject jail;
	private List<GameObject> friends;

	protected override void Start()
	{
		jail = Instantiate(jailPrefab, jailSpawnPoints.RandomValue().position, Quaternion.identity) as GameObject;
		jail.GetComponent<JailController>().JailDestroyedEvent += jailDestroyedEventHandler;
		
		// trackingObject is what ITrackingObjectProvider exposes, so for this tile it follows the
		// jail rather than the tile itself.
		trackingObject = jail;
		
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
		// The returned list is kept so that its Count can size the wave encounter after the jail
		// is gone.
		friends = jail.GetComponent<JailController>().SpawnFriends(numberOfMacGuffins, levelDetails.GetComponent<ThemeController>().friendMaterial);
	}
	
	private IEnumerator postDestructionWaveEncounters()
	{
		// Both values are read before the first yield, and that part runs synchronously inside
		// StartCoroutine while jail and friends are still set.
		int numberOfMacGuffins		= friends.Count; // don't assume it's just friends though, could contain other things having a fish tank.
		Vector3 jailPosition		= jail.transform.position;
		
		yield return new WaitForSeconds(DelayBeforeSpawningWave);
		
		WaveEncounterController waveEncounterController = GetComponent<WaveEncounterController>();
		waveEncounterController.Setup(numberOfMacGuffins, null);
		waveEncounterController.SpawnWave();
	
		GameObject ship			= GameObject.FindWithTag("Ship");
		Transform shipTransform	= ship.transform;
		
		// Runs once per frame. A wave is spawned on any frame the ship is at least 65 units
		// (squared 4225) from the old jail position. The loop stops when no waves remain or the
		// ship is gone or inactive.
		while(waveEncounterController.numberOfWavesRemaining > 0)
		{
			if(ship == null || ship.activeSelf == false)
			{
				break;
			}
			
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
				
		// Order matters: the wave coroutine and the conversion call both read jail before it is
		// set to null below.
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
