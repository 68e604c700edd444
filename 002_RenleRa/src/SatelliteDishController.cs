/*
 * Runs a satellite dish through intro, searching and outro timers, then destroys its GameObject.
 * Each timer's callback starts the next timer. The end of the searching phase invokes
 * searchingAnimationFinishedHandler if it is set, stops the particles and sets the child
 * Animator's Outro bool.
 */
using UnityEngine;
using System;

public class SatelliteDishAnimationProperties {
	public static readonly string Outro = "Outro";
}

public class SatelliteDishController : MonoBehaviour {
	public ParticleSystem satelliteParticles;
	public CoroutineTimer introAnimationTimer;
	public CoroutineTimer searchingAnimationTimer;
	public CoroutineTimer outroAnimationTimer;

	/// <summary>
	/// NonSerialized keeps this delegate out of Unity serialization, so it can only be assigned
	/// from code.
	/// </summary>
	[NonSerialized]
	public Action searchingAnimationFinishedHandler;
	
	// Use this for initialization
	void Start ()
	{
		introAnimationTimer.Start(gameObject, introAnimationTimerFired);
	}

	void introAnimationTimerFired ()
	{
		satelliteParticles.Play();
		searchingAnimationTimer.Start(gameObject, searchingAnimationTimerFired);
	}

	void searchingAnimationTimerFired ()
	{
		if (searchingAnimationFinishedHandler != null) {
			searchingAnimationFinishedHandler();
		}
		satelliteParticles.Stop();
		transform.GetComponentInChildren<Animator>().SetBool(SatelliteDishAnimationProperties.Outro, true);
		outroAnimationTimer.Start(gameObject, outroAnimationTimerFired);
	}

	void outroAnimationTimerFired ()
	{
		Destroy(gameObject);
	}
}
