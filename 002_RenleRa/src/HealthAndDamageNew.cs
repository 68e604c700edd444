/*
 * Tracks a game object's health, applies damage and physical pushes, and raises events so other
 * components can react. Awake multiplies the starting health by every HealthModifier on the object
 * and, for enemies on Easy, by one more factor, then records the result as initialHealth. Damage
 * and ForceDamage both go through doDamage, which lowers health, raises DamageEvent and, on the
 * first drop to zero or below, runs the death sequence. Objects in forwardedHealthAndDamageObjects
 * pass their damage and impacts on to this one through handlers that Start subscribes and
 * OnDestroy removes.
 */
using UnityEngine;
using System;

public class HealthAndDamageNew : MonoBehaviour
{

	public bool invincible;//Basically, a unity edit-only side only way to set _invincibleCount
	public bool invincibleWhenOffscreen;
	public DamageProperties damageProperties;
	public bool destroyOnDeath = true;
	public float health = 20;
	public bool hasDamageTextures;
	public Renderer customDamageTextureRenderer;
	public float impactResistance;
	public ReflectionProperties reflectionProperties;
	/// <summary>
	/// Each listed object must carry a HealthAndDamageNew with infinite health, infinite
	/// impactResistance and destroyOnDeath off, or Start throws.
	/// </summary>
	public GameObject[] forwardedHealthAndDamageObjects;

	[NonSerialized]
	public int combo;//Used to count/stack damage for things like boss health bars, maybe something else.  Probably not that highly generalized.

	public static readonly float DamageAmountMini = 0.5f;
	public static readonly float DamageAmountSmall = 2;
	public static readonly float DamageAmountMedium = 4;
	public static readonly float DamageAmountLarge = 8;

	private bool isDead = false;
	/// <summary>
	/// Nesting counter: each isInvincible = true adds one and each false removes one, so the object
	/// stays invincible until every caller has released it.
	/// </summary>
	private int _invincibleCount = 0;
	private Vector2 texOffset = new Vector2(0f, 0f);
	private ScreenVisibility screenVisibility;

	//This damage already includes modifiers
	public delegate void DamageEventHandler(GameObject sender, DamageEventArgs eventArgs);
	/// <summary>
	/// Raised after health is lowered but before the death check, so a listener that adds health
	/// back can keep the object alive within the same call.
	/// </summary>
	public event DamageEventHandler DamageEvent;

	public delegate void ImpactEventHandler(GameObject sender, ImpactEventArgs eventArgs);
	public event ImpactEventHandler ImpactEvent;

	public delegate void StatusEffectEventHandler();
	public event StatusEffectEventHandler StatusEffectEvent;

	public delegate void DeathEventHandler(GameObject sender, DeathEventArgs eventArgs);
	public event DeathEventHandler DeathEvent;

	public float initialHealth
	{
		get;
		private set;
	}

	/// <summary>
	/// Only meaningful after Awake sets initialHealth; for example, health 5 of an initialHealth of
	/// 20 gives 0.25.
	/// </summary>
	public float healthPercentage
	{
		get
		{
			return health / initialHealth;
		}
	}

	void Awake()
	{
		// Factors multiply together: health 20 with modifiers returning 1.5 and 2 becomes 60.
		HealthModifier[] modifiers = GetComponents<HealthModifier>();
		foreach (HealthModifier modifier in modifiers)
		{
			health *= modifier.GetModifier();
		}

		EnemyController enemyController = GetComponent<EnemyController>();
		// Only objects with an EnemyController and finite health get the extra Easy scaling.
		if (enemyController != null && !float.IsInfinity(health))
		{
			GameObject campaignLevel = GameObject.FindWithTag("CampaignLevel");
			if (campaignLevel != null)
			{
				CampaignLevelController campaignLevelController;
				if (campaignLevel.GetComponent<CampaignLevelController>(out campaignLevelController) && campaignLevelController.launchOptions != null)
				{
					GameDifficulty difficulty = campaignLevelController.launchOptions.difficulty;
					// Only Easy is handled here; on Normal and Hard health stays as the modifiers
					// left it.
					switch (difficulty)
					{
					case GameDifficulty.Easy:
						BossDifficultyHealthModifier bossDifficultyHealthModifier;
						if (this.GetComponent<BossDifficultyHealthModifier>(out bossDifficultyHealthModifier)) {
							health *= bossDifficultyHealthModifier.easyHealthModifier;		//Apply the boss-specific easy health modifier
						}
						else {
							health *= DifficultyConstants.EnemyHealthModifierEasyMode;		//Apply the normal easy health modifier
						}
						break;
					}
				}
			}
		}
		// Recorded after all scaling, so healthPercentage and the damage-texture thresholds are
		// relative to the scaled starting health.
		initialHealth = health;

		screenVisibility = GetComponent<ScreenVisibility>();
	}

	void Start()
	{
		foreach (GameObject obj in forwardedHealthAndDamageObjects)
		{
			HealthAndDamageNew hd = obj.GetComponent<HealthAndDamageNew>();
			if (hd.health != float.PositiveInfinity || hd.impactResistance != float.PositiveInfinity || hd.destroyOnDeath)
				throw new InvalidOperationException("This object\'s forwarded HealthAndDamage may not be set up correctly: " + obj.name + ", " + obj.tag);

			// Forwarded damage calls Damage, not ForceDamage, so this object's own invincibility
			// still applies; status effects are subscribed but ignored.
			hd.DamageEvent += damageEventHandler;
			hd.ImpactEvent += impactEventHandler;
			hd.StatusEffectEvent += statusEffectEventHandler;
		}
	}

	void OnDestroy() {
		foreach (GameObject obj in forwardedHealthAndDamageObjects)
		{
			HealthAndDamageNew hd = obj.GetComponent<HealthAndDamageNew>();
			hd.DamageEvent -= damageEventHandler;
			hd.ImpactEvent -= impactEventHandler;
			hd.StatusEffectEvent -= statusEffectEventHandler;
		}
	}

	void addCombo(int comboValue)
	{
	}

	public void Damage(float damage, GameObject other)
	{
		doDamage(damage, other, false);
	}

	public void ForceDamage(float damage, GameObject other)
	{
		doDamage(damage, other, true);
	}

	private void doDamage(float damage, GameObject other, bool overrideInvincibility)
	{
		// ForceDamage sets overrideInvincibility, which bypasses all three sources that
		// isInvincible checks.
		if (isInvincible && !overrideInvincibility)
			return;

		// Infinite health is never reduced, so such an object never dies here, though DamageEvent
		// still fires.
		if (health != float.PositiveInfinity)
			health -= damage;

		//Callbacks
		if (DamageEvent != null)
			DamageEvent(gameObject, new DamageEventArgs(damage, other));


		// isDead limits the death sequence to one run, even if more damage arrives before Unity
		// carries out the deferred Destroy.
		if (health <= 0 && !isDead)
		{
			//Kill the object
			isDead = true;

			if (damageProperties.deathExplosions.Length > 0)
				DeathExplosionHandler.Create(damageProperties.deathExplosions, transform.position, transform.rotation);

			JetStreamUpdater jetStreamUpdater = GetComponent<JetStreamUpdater>();
			if (jetStreamUpdater != null) {
				jetStreamUpdater.DestroyJetStreams();
			}

			if (DeathEvent != null)
				DeathEvent(gameObject, new DeathEventArgs(other));

			if (destroyOnDeath) {
				Destroy(gameObject);
			}
		}

		// Thresholds are tested from lowest up: with initialHealth 20, health 4 is below 5 but not
		// below 2.5, giving offset (0.5, 0). At or above half health texOffset keeps its last
		// value, starting at (0, 0).
		if (hasDamageTextures)
		{
			if (health < (initialHealth * .125f))
			{
				texOffset = new Vector2(0.5f, 0.5f);
			}
			else if (health < (initialHealth * 0.25f))
			{
				texOffset = new Vector2(0.5f, 0f);
			}
			else if (health < (initialHealth * 0.5f))
			{
				texOffset = new Vector2(0f, 0.5f);
			}

			Renderer meshRenderer;
			meshRenderer = GetComponent<Renderer>();
			if (customDamageTextureRenderer != null)
				meshRenderer = customDamageTextureRenderer;

			// Renderer.material gives this renderer its own material instance, so the offset does
			// not change other objects sharing the material.
			meshRenderer.material.SetTextureOffset("_MainTex", texOffset);
		}
	}

	public void Impact(float force, Vector3 direction, bool zeroVelocityBeforeApplyingForce = false, ForceMode forceMode = ForceMode.Impulse, GameObject other = null, GameObject forwardingOther = null)
	{
		// Resistance reduces the magnitude and the sign of force picks the direction: force -10
		// with resistance 4 gives force2 6, applied along -direction.
		float force2 = Mathf.Abs(force) - impactResistance;

		// Flattened to the XY plane; a zero vector stays zero after normalizing.
		direction = new Vector3(direction.x, direction.y, 0).normalized;

		if (force2 > 0 && GetComponent<Rigidbody>())
		{
			if (zeroVelocityBeforeApplyingForce && !GetComponent<Rigidbody>().isKinematic)
			{
				GetComponent<Rigidbody>().velocity = Vector3.zero;
			}

			if (force > 0)
			{
				GetComponent<Rigidbody>().AddForce(direction * force2, forceMode);
			}
			else
			{
				GetComponent<Rigidbody>().AddForce(direction * -force2, forceMode);
			}
		}

		//Callback
		if (ImpactEvent != null)
		{
			// Listeners get the raw force before resistance, so a forwarding target applies its
			// own impactResistance.
			ImpactEvent(gameObject, new ImpactEventArgs(force, direction, zeroVelocityBeforeApplyingForce, other, null, forceMode));
		}
	}

	public void StatusEffect()
	{
		//Callback
		if (StatusEffectEvent != null)
		{
			StatusEffectEvent();
		}
	}

	private void damageEventHandler(GameObject sender, DamageEventArgs eventArgs) {
		Damage(eventArgs.damage, eventArgs.other);
	}

	private void impactEventHandler(GameObject sender, ImpactEventArgs eventArgs) {
		Impact(eventArgs.impactForce, eventArgs.direction, eventArgs.zeroVelocityBeforeApplyingForce, eventArgs.forceMode, eventArgs.other, eventArgs.forwardingOther);
	}

	private void statusEffectEventHandler() {
		// Status effects are not forwarded currently.
	}

	public bool isInvincible
	{
		get
		{
			return _invincibleCount > 0 || invincible || (invincibleWhenOffscreen && screenVisibility != null && !screenVisibility.visible);
		}
		set
		{
			// Decrementing stops at zero, so an unmatched false is ignored.
			if (value == true)
			{
				_invincibleCount++;
			}
			else if (_invincibleCount > 0)
			{
				_invincibleCount--;
			}
		}
	}

	//Converts the constants to floats
	public static float DamageForDamageAmount(DamageAmount damageAmount)
	{
		// Custom, or any other unlisted value, throws.
		switch (damageAmount)
		{
		case DamageAmount.Mini:
			return DamageAmountMini;

		case DamageAmount.Small:
			return DamageAmountSmall;

		case DamageAmount.Medium:
			return DamageAmountMedium;

		case DamageAmount.Large:
			return DamageAmountLarge;

		default:
			throw new ArgumentException("Cannot get damage for DamageAmount.Custom");
		}
	}
}
