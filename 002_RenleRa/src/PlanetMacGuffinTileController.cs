/*
 * Holds a planet tile's MacGuffins in a jail placed above the planet. At first, damage to the jail
 * is added back to its health. Once the hits add up to 0.3, the jail sinks into the planet, the
 * friends appear inside the planet and PlanetEncounterController starts its waves. When the last
 * wave completes, the planet is liberated and the jail rises back out on the side facing the
 * rainbow. Destroying the jail then releases collectible MacGuffins that award the full total, and
 * turns off the planet's camera focus and ship orbit.
 */
using UnityEngine;
using System.Collections;

public class PlanetMacGuffinTileController : MacGuffinTileController, ITriggerHandler
{
	/// <summary>
	/// A random delay of 0.4 to 0.6 seconds, passed to the conversion of jailed friends into
	/// collectibles.
	/// </summary>
	private static readonly Rangef MacGuffinAwardDelayRange 			= new Rangef(0.4f, 0.6f);

	/// <summary>
	/// Height of the jail above the planet surface, added to the planet radius.
	/// </summary>
	private static readonly float JailPositionOverage			= 2f;
	
	private static readonly float HideJailDuration	= 1.5f;
	private static readonly float JailDropDistance		= 7.7f;
	
	private static readonly float WaitTimeBeforeShowingInternalFriends		= 0.5f;
	
	private static readonly float ShowJailDuration			= 1.5f;
	
	/// <summary>
	/// Total damage the jail absorbs before it hides; it is compared against jailDamage.
	/// </summary>
	private static readonly float MaxJailDamage	= 0.3f;
	
	public GameObject jailPrefab;
	public GameObject diggingParticlesPrefab;
	public GameObject macGuffinPrefab;
	
	private float jailDamage							= 0f;
	/// <summary>
	/// Set the first time the ship reaches the jail, so the jail is repositioned only once.
	/// </summary>
	private bool jailAdjusted							= false;
	
	private GameObject jail;
	private GameObject planet;

	protected override void Start()
	{
		// Found before base.Start, because the queued spawn that base.Start triggers places the
		// jail relative to this planet.
		planet = transform.GetComponentInChildrenNonrecursive<PlanetController>().gameObject;

		trackingObject = planet;
		
		GetComponent<PlanetEncounterController>().WaveCompletedEvent += waveCompletedEventHandler;

		base.Start();
	}
	
	private void OnDestroy()
	{
		GetComponent<PlanetEncounterController>().WaveCompletedEvent -= waveCompletedEventHandler;
	}
	
	protected override void InternalSpawnMacGuffins(int numberOfMacGuffins)
	{
		base.InternalSpawnMacGuffins(numberOfMacGuffins);
		
		GameObject levelDetails = GameObject.FindWithTag("LevelDetails");

		// The jail spawns straight above the planet centre along world up, at the planet radius
		// plus 2.
		jail = Instantiate(jailPrefab, planet.transform.position + Vector3.up * (planet.GetComponent<PlanetController>().radius + JailPositionOverage), Quaternion.identity) as GameObject;
		jail.GetComponent<HealthAndDamageNew>().DamageEvent += damageEventHandler;
		jail.GetComponent<JailController>().JailDestroyedEvent += jailDestroyedEventHandler;
		jail.GetComponent<JailController>().SpawnFriends(numberOfMacGuffins, levelDetails.GetComponent<ThemeController>().friendMaterial);
		
		BiomeController biome = levelDetails.GetComponent<LevelLayout>().biome.GetComponent<BiomeController>();
		// The wave set comes from a random encounter of the current biome, sized by the MacGuffin
		// count.
		GetComponent<PlanetEncounterController>().SetPlanetEncounterWaves(biome.RandomPlanetEncounterProperties().GetPlanetEncounterWavesContainer(numberOfMacGuffins).waves);
	}
	
	private IEnumerator hideJail()
	{
		SceneSingleton<ScreenEffects>.SharedSceneInstance.ShowAlarmFlash();

		JailController jailController = jail.GetComponent<JailController>();
		jailController.ShowAlarm();
		// Colliders stay off for as long as the jail is hidden and come back on only at the end of
		// showJail.
		jailController.colliderEnabled = false;
		
		float lockdownAnimationLength;
		jailController.ShowLockdownClose(out lockdownAnimationLength);
		yield return new WaitForSeconds(lockdownAnimationLength);
		
		planet.GetComponent<PlanetController>().audioJailHide.Play();
		
		jailController.terrainAttachmentEnabled = false;
		
		jailController.ShowDigging();
		
		// The particles sit on the surface point beneath the jail, shifted 5 units along world
		// forward.
		Instantiate(diggingParticlesPrefab, planet.transform.position + (jail.transform.position - planet.transform.position).normalized * planet.GetComponent<PlanetController>().radius + Vector3.forward * 5f, jail.transform.rotation);

		Transform jailTransform	= jail.transform;
		Vector3 jailStartPosition	= jailTransform.position;
		// The end point is 7.7 units from the start, toward the planet centre.
		Vector3 jailEndPosition		= jailTransform.position + (planet.transform.position - jailTransform.position).normalized * JailDropDistance;
		float timeElapsed			= 0f;
		// The lerp fraction runs from 0 to just past 1 over about 1.5 seconds. Vector3.Lerp clamps
		// it, so the last step lands exactly on the end point.
		while(timeElapsed <= HideJailDuration)
		{
			yield return null;
			
			timeElapsed				+= Time.deltaTime;
			jailTransform.position	= Vector3.Lerp(jailStartPosition, jailEndPosition, timeElapsed / HideJailDuration);
		}
		
		jailController.StopAlarm();
		// The jail and its captured friends are deactivated, not destroyed, so that showJail can
		// reactivate them.
		jail.SetActive(false);
		foreach(GameObject friend in jailController.capturedFriends)
		{
			friend.SetActive(false);
		}
		
		yield return new WaitForSeconds(WaitTimeBeforeShowingInternalFriends);
		// The planet shows as many internal friends as the jail holds.
		planet.GetComponent<PlanetController>().ShowInternalFriends(jailController.capturedFriends.Count);
	}
	
	private IEnumerator showJail()
	{
		float hideFriendsWaitTime;
		// Waits for however long the planet reports the internal friends need to hide.
		planet.GetComponent<PlanetController>().HideInternalFriends(out hideFriendsWaitTime);
		
		yield return new WaitForSeconds(hideFriendsWaitTime);
		
		jail.SetActive(true);
		
		JailController jailController	= jail.GetComponent<JailController>();
		jailController.texture 			= JailController.JailTexture.Black;
		
		jailController.ShowDigging();
		
		foreach(GameObject friend in jailController.capturedFriends)
		{
			friend.SetActive(true);
		}
		
		Transform jailTransform		= jail.transform;
		Transform rainbowTransform	= planet.GetComponent<PlanetView>().rainbow.transform;
		// The angle about z that turns the jail's up toward the rainbow, as seen from the planet
		// centre.
		float rotationToRaibowOrientation = Quaternion.FromToRotation(jailTransform.up,
			rainbowTransform.position - planet.transform.position).eulerAngles.z;
		jailTransform.Rotate(0, 0, rotationToRaibowOrientation);
		// Keeps the jail's distance from the planet centre but moves it onto the rotated up
		// direction, so it emerges beneath the rainbow.
		jailTransform.position =
			planet.transform.position + (planet.transform.position - jailTransform.position).magnitude * jailTransform.up;
		
		Instantiate(diggingParticlesPrefab, planet.transform.position + (jail.transform.position - planet.transform.position).normalized * planet.GetComponent<PlanetController>().radius + Vector3.forward * 5f, jail.transform.rotation);
		
		Vector3 jailStartPosition	= jailTransform.position;
		// The jail rises to the planet surface, one radius from the centre, along that same
		// direction.
		Vector3 jailEndPosition		= planet.transform.position + (jailTransform.position - planet.transform.position).normalized * planet.GetComponent<PlanetController>().radius;
		float timeElapsed			= 0f;
		while(timeElapsed <= ShowJailDuration)
		{
			yield return null;
			
			timeElapsed				+= Time.deltaTime;
			jailTransform.position	= Vector3.Lerp(jailStartPosition, jailEndPosition, timeElapsed / HideJailDuration);
		}
		
		jailController.terrainAttachmentEnabled = true;
		jailController.ShowLockdownOpen();
		jailController.colliderEnabled = true;
	}
	
	/* forwarded collision events from our jail */
	public void OnForwardedTriggerEnter(CollisionForwarder forwarder, Collider other)
	{
		// The first time the ship's hit sphere enters a forwarded trigger, the jail moves to the
		// ship's side of the planet, at the radius plus 2 from the centre.
		if (jailAdjusted == false && jail != null && other.CompareTag("ShipHitSphere"))
		{
			jailAdjusted = true;
			jail.transform.position = planet.transform.position +
				(GameObject.FindWithTag("Ship").transform.position - planet.transform.position).normalized *
				(planet.GetComponent<PlanetController>().radius + JailPositionOverage);
		}
	}
	
	public void OnForwardedTriggerStay(CollisionForwarder forwarder, Collider other)
	{
		// don't care
	}
	
	public void OnForwardedTriggerExit(CollisionForwarder forwarder, Collider other)
	{
		// don't care
	}
	
	/* event handling */
	private void damageEventHandler(GameObject sender, DamageEventArgs eventArgs)
	{
		if(sender == jail)
		{
			HealthAndDamageNew jailHealth = jail.GetComponent<HealthAndDamageNew>();
			// Adding the damage back keeps the jail intact. Example: hits of 0.2 and then 0.15
			// make jailDamage 0.35, which passes 0.3 on the second hit.
			jailHealth.health	+= eventArgs.damage;
			jailDamage			+= eventArgs.damage; // simulate a positive damage...cause the health and damage component is not alerting on heal events
			if(jailDamage >= MaxJailDamage)
			{
				// After this unsubscribe, later hits are no longer added back to the jail's
				// health.
				jailHealth.DamageEvent -= damageEventHandler;
				StartCoroutine(hideJail());
				GetComponent<PlanetEncounterController>().StartEncounter();
			}
		}
	}
	
	private void waveCompletedEventHandler(int waveNumber, int totalNumberOfWaves)
	{
		// Only the final wave counts: with 3 waves, waveNumber 2 triggers liberation and the
		// jail's return.
		if(waveNumber == totalNumberOfWaves - 1)
		{
			GetComponent<PlanetEncounterController>().WaveCompletedEvent -= waveCompletedEventHandler;
			planet.GetComponent<PlanetController>().Liberate(false);
			
			StartCoroutine(showJail());
		}
	}

	private void jailDestroyedEventHandler(GameObject oldJail, GameObject destroyedJail)
	{
		jail.GetComponent<JailController>().JailDestroyedEvent -= jailDestroyedEventHandler;

		// jail is passed before being set to null below, and the delegate awards every MacGuffin
		// spawned on this tile.
		StartCoroutine(JailController.ConvertJailedMacGuffinsToCollectibleMacGuffins(jail, macGuffinPrefab, MacGuffinAwardDelayRange.RandomValue(), delegate() {
			AwardMacGuffins(totalNumberOfMacGuffins);
		}));
	
		jail = null;

		PlanetController planetController = planet.GetComponent<PlanetController>();
		planetController.UnregisterCameraFocus();

		planetController.orbit.GetComponent<PlanetShipOrbit>().TurnOffOrbit();
	}
}
