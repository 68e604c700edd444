/*
 * Runs the presentation of a vulnerable engine: its entrance, its damage feedback and its death.
 * Start hides the damage effects, spawns a HUD health bar that tracks engine, and starts the
 * appearance coroutine. That coroutine freezes time, blocks player input and darkens the
 * background while the old engine plane slides away and engineParent slides in, then restores all
 * three and starts ignition. Damage and death arrive as events from the engine's
 * HealthAndDamageNew, hooked in OnEnable and unhooked in OnDisable. Update keeps the engine's
 * shudder animation looping whenever nothing else plays on it.
 */
using UnityEngine;
using System.Collections;

public class EngineVulnerableController : MonoBehaviour
{
    /// <summary>
    /// Fractions of initialHealth that pick the damage tier; a tier is entered once health is at or
    /// below its fraction.
    /// </summary>
    private static readonly float NearDeathThreshold1 = 0.5f;
    private static readonly float NearDeathThreshold2 = 0.35f;
    private static readonly float NearDeathThreshold3 = 0.2f;
    private static readonly float SparksEmissionRate1 = 10f;
    private static readonly float SparksEmissionRate2 = 30f;
    private static readonly float SparksEmissionRate3 = 100f;
    /// <summary>
    /// Offset at which the health bar is spawned under the HUD's top-left parent.
    /// </summary>
    private static readonly Vector3 HealthBarRelativePosition = new Vector3(-23f, -73.3f, 0f);
    private static readonly float PauseDurationBeforeEngineAnimation = 0.85f;
    private static readonly float EngineHideShowAnimationDuration = 0.8f;
	private static readonly float EngineHideShowMovementMagnitude = 5f;
	private static readonly float IgnitionDuration = 1.25f;
    
    public GameObject nearDeathPlane;
	public GameObject sparks;
	public GameObject destroyedFire;
	
    public ParticleSystem[] chargeParticles;
    public ParticleSystem[] ignitionParticles;
    public ParticleSystem[] sustainParticles;
	
	public GameObject engineParent;
	public GameObject engine;
	public GameObject oldEnginePlane;
	public GameObject healthBarPrefab;
	public GameObject engineParticlesPrefab;

    private GameObject healthBar;
	private Animation engineAnimation;
	
	
	// Lifecycle
	
    private void OnEnable()
    {
        // Subscribes only when engine exists and is active; OnDisable checks the same condition
        // before removing the handlers.
        if (engine != null && engine.activeSelf)
        {
            HealthAndDamageNew engineHealthAndDamage = engine.GetComponent<HealthAndDamageNew>();
            engineHealthAndDamage.DamageEvent += damageEventHandler;
            engineHealthAndDamage.DeathEvent += deathEventHandler;
        }
    }
    
    
    private void OnDisable()
    {
        if (engine != null && engine.activeSelf)
        {
            HealthAndDamageNew engineHealthAndDamage = engine.GetComponent<HealthAndDamageNew>();
            engineHealthAndDamage.DamageEvent -= damageEventHandler;
            engineHealthAndDamage.DeathEvent -= deathEventHandler;
        }
    }
    
    
    private void Start()
    {
        nearDeathPlane.SetActive(false);
        sparks.SetActive(false);
        
		healthBar = GameObject.FindWithTag("Hud").transform.FindChild("HudTopLeftParent").GetComponent<HudSpawner>().SpawnItem(healthBarPrefab, HealthBarRelativePosition);
		healthBar.GetComponent<HudHealthBarController>().watchedObject = engine;	// default to tracking the health of the engine
		
		// May be null; Update checks it before use.
		engineAnimation = engine.GetComponent<Animation>();
		
		PlayAppearanceAnimation();
	}
	
	
	void Update()
	{	
		// Replays the shudder whenever the engine's Animation is idle, so any other clip played on
		// it runs to its end before the shudder resumes.
		if (engineAnimation != null && !engineAnimation.isPlaying)
		{
			engineAnimation.Play("EggShudderAnimation");
		}
	}
	
	
	void OnDestroy()
	{
		if (healthBar != null)
		{
			// The health bar lives under the HUD, not under this object, so it has to be destroyed
			// explicitly here and on death.
			Destroy(healthBar);
			healthBar = null;	// this shouldn't be necessary, but it's cheap, and it can prevent possible oddities
		}
	}
	
	
	public void PlayAppearanceAnimation()
	{
        StartCoroutine(appearanceAnimation());
    }
	
	
	IEnumerator appearanceAnimation()
	{
		// Input, the background darkener and the time scale are changed here, and each is restored
		// only near the end of this coroutine.
		Controls.playerInputEnabled = false;
        GameObject.FindWithTag("BackgroundCamera").GetComponent<BGDarkenerController>().SetDarkener(true);
        engineParent.SetActive(false);
		oldEnginePlane.SetActive(true);
		// The time scale is pushed to 0 next, so this added component supplies the wait and the
		// frame delta used below instead of Time. It is destroyed after the matching pop.
		TimeScaleIndependentUpdate independentUpdate = gameObject.AddComponent<TimeScaleIndependentUpdate>();
		TimeManager.PushTimeScale(0f, TimeManager.TimeScaleSource.VulnerableEngineAppearanceAnimation);
		GameObject ship = GameObject.FindWithTag("Ship");
		ship.GetComponent<Rigidbody>().velocity = Vector3.zero;		// need to manually stops the ship since timescale is 0
		Instantiate(engineParticlesPrefab, oldEnginePlane.transform.position, Quaternion.identity);
		
		yield return StartCoroutine(independentUpdate.TimeScaleIndependentWaitForSeconds(PauseDurationBeforeEngineAnimation));
		
		float elapsedTime = 0f;
		Vector3 initialPosition = oldEnginePlane.transform.position;
		// The target lies EngineHideShowMovementMagnitude units from the old plane toward the ship
		// in XY, keeping the plane's z. Example: plane at (0,0) and ship at (0,-10) give a target
		// of (0,-5).
		Vector3 finalPosition = initialPosition + (new Vector3(ship.transform.position.x, ship.transform.position.y, initialPosition.z) - initialPosition).normalized * EngineHideShowMovementMagnitude;
		while (elapsedTime < EngineHideShowAnimationDuration)
		{
			yield return null;
			elapsedTime += independentUpdate.deltaTime;
			oldEnginePlane.transform.position = Vector3.Lerp(initialPosition, finalPosition, elapsedTime / EngineHideShowAnimationDuration);
		}
		
		oldEnginePlane.SetActive(false);
		engineParent.SetActive(true);
		
		finalPosition = engineParent.transform.position;
		// The new engine starts the same distance toward the ship from its resting spot and slides
		// back out to it, mirroring the old plane's exit.
		initialPosition = finalPosition + (new Vector3(ship.transform.position.x, ship.transform.position.y, finalPosition.z) - finalPosition).normalized * EngineHideShowMovementMagnitude;
		engineParent.transform.position = initialPosition;
		elapsedTime = 0f;
		while (elapsedTime < EngineHideShowAnimationDuration)
		{
			yield return null;
			elapsedTime += independentUpdate.deltaTime;
			engineParent.transform.position = Vector3.Lerp(initialPosition, finalPosition, elapsedTime / EngineHideShowAnimationDuration);
		}
		engineParent.transform.position = finalPosition;
		
		// Must pop the same source that was pushed above, so the frozen time scale is released.
		TimeManager.PopTimeScale(TimeManager.TimeScaleSource.VulnerableEngineAppearanceAnimation);
		Destroy(independentUpdate);
		
		// start the ignition sequence
		GameObject.FindWithTag("BackgroundCamera").GetComponent<BGDarkenerController>().SetDarkener(false);
		Controls.playerInputEnabled = true;
        StartCoroutine(ignitionSequence());
	}
	
	
	/// <summary>
	/// Runs on scaled time and starts only after the pop. Charge particles play for
	/// IgnitionDuration, then give way to the ignition and sustain particles and a medium camera
	/// shake.
	/// </summary>
	IEnumerator ignitionSequence()
	{
        foreach (ParticleSystem particles in chargeParticles)
        {
            particles.Play();
        }
        
        yield return new WaitForSeconds(IgnitionDuration);
	
        foreach (ParticleSystem particles in chargeParticles)
        {
            particles.Stop();
        }
        
        foreach (ParticleSystem particles in ignitionParticles)
        {
            particles.Play();
        }

        foreach (ParticleSystem particles in sustainParticles)
        {
            particles.Play();
        }
        
        GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(CameraShakeAnimationType.Medium);
	}
	
	
	// Event handlers
    
    private void damageEventHandler(GameObject sender, DamageEventArgs eventArgs)
    {
        GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(CameraShakeAnimationType.Minor);
    
        // The tier is re-chosen on every hit from current health, and each test is a strict
        // greater-than. With initialHealth 100: health 60 hides the effects, 40 gives tier 1 at
        // emission 10, 30 gives tier 2 at 30, and 20 or less gives tier 3 at 100.
        HealthAndDamageNew engineHealthAndDamage = sender.GetComponent<HealthAndDamageNew>();
        if (engineHealthAndDamage.health > NearDeathThreshold1 * engineHealthAndDamage.initialHealth)
        {
            nearDeathPlane.SetActive(false);
            sparks.SetActive(false);
        }
        else if (engineHealthAndDamage.health > NearDeathThreshold2 * engineHealthAndDamage.initialHealth)
        {
			nearDeathPlane.SetActive(true);
        	nearDeathPlane.GetComponent<Animation>().Play("EngineVulnerableNearDeath1");
            sparks.SetActive(true);
			sparks.GetComponent<ParticleSystem>().emissionRate = SparksEmissionRate1;
        }
		else if (engineHealthAndDamage.health > NearDeathThreshold3 * engineHealthAndDamage.initialHealth)
        {
			nearDeathPlane.SetActive(true);
			nearDeathPlane.GetComponent<Animation>().Play("EngineVulnerableNearDeath2");
            sparks.SetActive(true);
			sparks.GetComponent<ParticleSystem>().emissionRate = SparksEmissionRate2;
        }
        else
        {
			nearDeathPlane.SetActive(true);
			nearDeathPlane.GetComponent<Animation>().Play("EngineVulnerableNearDeath3");
            sparks.SetActive(true);
			sparks.GetComponent<ParticleSystem>().emissionRate = SparksEmissionRate3;
        }
    }
    
    
    private void deathEventHandler(GameObject sender, DeathEventArgs eventArgs)
    {
		// destroyedFire needs both an AudioSource and a ParticleSystem.
		destroyedFire.GetComponent<AudioSource>().Play();
		destroyedFire.GetComponent<ParticleSystem>().Play();
		
		Destroy(healthBar);
		healthBar = null;	// this shouldn't be necessary, but it's cheap, and it can prevent possible oddities
		
		// Hands the rest of the death off to a new WormholeEngineDestructionSequence added to the
		// ship.
		GameObject.FindWithTag("Ship").AddComponent<WormholeEngineDestructionSequence>().StartSequence();
    }
}
