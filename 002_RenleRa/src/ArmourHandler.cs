/*
 * Runs an armoured enemy's vulnerability cycle after it touches the player's shield or ship. A
 * contact pushes the body straight away from the ship in the XY plane and then either makes it
 * vulnerable or makes it wobble. Further rebounds are blocked until justReboundedTimer fires.
 * Vulnerability proceeds as a chain of timers: makeVulnerable swaps in the vulnerable material,
 * loseInvincibility clears invincibility and reflection, closeArmour resets the animator, and
 * finishVulnerability restores the armoured material, invincibility and reflection.
 */
using System;
using UnityEngine;

public class ArmourHandler: MonoBehaviour
{
	[Serializable]
	public class ReboundProperties
	{
		public float velocity;
		public bool makeVulnerable;
	}

	public ReboundProperties shieldReboundProperties;
	public ReboundProperties shipReboundProperties;

	public CoroutineTimer loseInvincibilityDelayTimer;
	public CoroutineTimer vulnerabilityTimer;
	public CoroutineTimer closeArmourTimer;
	public CoroutineTimer justReboundedTimer;

	public Material vulnerableMat;

	public AudioSource audioVulnerable;
	public AudioSource audioCharge;
	
	[NonSerialized]
	public bool isVulnerable;

	Vector2 currentMaterialOffset;
	
	bool justRebounded;

	Material armouredMat;

	Animator animator;
	HealthAndDamageNew healthAndDamage;

	GameObject ship;

	ShieldAIOverride shieldAIOverride;

	public ParticleSystem[] reboundParticles;

	void Start()
	{
		ship = GameObject.FindWithTag(Tags.Ship);

		// The starting material is kept so finishVulnerability can swap back to it.
		armouredMat = GetComponent<Renderer>().material;
		healthAndDamage = GetComponent<HealthAndDamageNew>();
		animator = GetComponent<Animator>();
		// Called at Start so the object begins invincible, reflecting and not vulnerable.
		finishVulnerability();
		shieldAIOverride = GetComponent<ShieldAIOverride>();
	}
	
	void makeVulnerable()
	{
		animator.SetBool(AnimationProperties.Vulnerable, true);

		if (audioVulnerable)
		{
			audioVulnerable.Play();
			
			if (audioCharge != null)
				audioCharge.Stop();
		}

		// The texture offset is copied across the material swap, so a scrolling texture carries on
		// from the same place instead of jumping.
		currentMaterialOffset = GetComponent<Renderer>().material.GetTextureOffset("_MainTex");
		GetComponent<Renderer>().material = vulnerableMat;
		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", currentMaterialOffset);

		isVulnerable = true;
		
		loseInvincibilityDelayTimer.Start(gameObject, loseInvincibility);

		if (shieldAIOverride != null)
			shieldAIOverride.priority = (int) AIPriority.lowest;

		foreach (ParticleSystem particleSystem in reboundParticles)
			particleSystem.Play();
	}

	void loseInvincibility()
	{
		healthAndDamage.isInvincible = false;
		healthAndDamage.reflectionProperties.reflector = false;

		// Stopping any running instance first makes the vulnerable window restart from its full
		// duration.
		if (vulnerabilityTimer.Running)
			vulnerabilityTimer.Stop();

		vulnerabilityTimer.Start(gameObject, closeArmour);
	}

	void closeArmour()
	{
		animator.SetBool(AnimationProperties.Vulnerable, false);
		closeArmourTimer.Start(gameObject, finishVulnerability);
	}

	void finishVulnerability()
	{
		currentMaterialOffset = GetComponent<Renderer>().material.GetTextureOffset("_MainTex");
		GetComponent<Renderer>().material = armouredMat;
		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", currentMaterialOffset);
		
		if (!healthAndDamage.isInvincible)
			healthAndDamage.isInvincible = true;
		healthAndDamage.reflectionProperties.reflector = true;
		
		isVulnerable = false;
	}
	
	void rebound(float velocity)
	{
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		Vector3 direction = (transform.position - ship.transform.position).normalized;
		// Because z is dropped after normalizing, the push speed is at most velocity; it is lower
		// when the ship is offset in z. Zeroing velocity first and using VelocityChange makes the
		// result independent of mass and of prior motion.
		direction = new Vector3(direction.x, direction.y, 0);
		GetComponent<Rigidbody>().AddForce(direction * velocity, ForceMode.VelocityChange);
	}
	
	void allowRebound()
	{
		justRebounded = false;
	}
	
	void OnTriggerEnter (Collider other)
	{
		// justRebounded stops one contact from triggering repeated rebounds until the timer calls
		// allowRebound.
		if (other.CompareTag(Tags.Shield) && !justRebounded)
		{
			rebound(shieldReboundProperties.velocity);

			if (shieldReboundProperties.makeVulnerable)
				makeVulnerable();
			else
				GetComponent<EnemyController>().Wobble();

			justRebounded = true;
			justReboundedTimer.Start(gameObject, allowRebound);
		}
		else if (other.CompareTags(Tags.ShipHitSphere, Tags.ShipExtension) && !justRebounded)
		{
			rebound(shipReboundProperties.velocity);

			if (shipReboundProperties.makeVulnerable)
				makeVulnerable();
			else
				GetComponent<EnemyController>().Wobble();

			justRebounded = true;
			justReboundedTimer.Start(gameObject, allowRebound);
		}
	}
}
