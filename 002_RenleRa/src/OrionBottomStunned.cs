/*
 * Prevents this enemy part from dying by putting it into a timed stun instead. When a damage event
 * would bring health to zero or below, the handler adds the damage back to health and enters the
 * stun. During the stun the part gets infinite drag, a stun animation, particles, invincibility
 * and reflection, and AI ignore flags; it also spawns trigger objects above itself. The stunned
 * timer then calls recover, which undoes each of these, refills health to its initial value and
 * plays a recovery sound.
 */
using UnityEngine;

public class OrionBottomStunned : MonoBehaviour 
{
	public CoroutineTimer stunnedTimer;
	public ParticleSystem stunParticles;
	public GameObject[] stunTriggerObjects;
	public AudioSource audioRecover;
	
	private bool stunned;
	private float initialDrag;
	private Animator selfAnimator;
	private Rigidbody selfRigidbody;
	private HealthAndDamageNew healthAndDamage;
	private AIIgnore aiIgnore;
	
	/// <summary>
	/// Infinite drag stops the rigidbody from moving while stunned.
	/// </summary>
	private static readonly float DragWhileStunned								= Mathf.Infinity;
	private static readonly float TriggerObjectOffsetY							= 6f;
	
	
	void OnEnable()
	{
		// Awake runs before OnEnable on the same component, so healthAndDamage is already fetched
		// when the handler subscribes.
		healthAndDamage.DamageEvent += damageEventHandler;
	}

	void OnDisable()
	{
		healthAndDamage.DamageEvent -= damageEventHandler;
	}

	void Awake () 
	{
		selfAnimator			= GetComponent<Animator>();
		selfRigidbody			= GetComponent<Rigidbody>();
		healthAndDamage			= GetComponent<HealthAndDamageNew>();
		aiIgnore				= GetComponent<AIIgnore>();
		
		// Stored so recover can put the drag back to its original value.
		initialDrag				= selfRigidbody.drag;
	}
	
	void FixedUpdate()
	{
		if (stunned)
		{
			// Reapplies the stun drag on every physics step, so it stays pinned even if something
			// else changes the drag while stunned.
			if (selfRigidbody.drag != DragWhileStunned)
			{
				selfRigidbody.drag = DragWhileStunned;
			}
		}
	}
	
	void becomeStunned()
	{
		stunned											= true;
		
		selfAnimator.SetBool("OrionBottomStunned", true);
		selfRigidbody.drag								= DragWhileStunned;
		
		stunParticles.Play();
		
		healthAndDamage.isInvincible					= true;
		healthAndDamage.reflectionProperties.reflector	= true;
		
		foreach (GameObject go in stunTriggerObjects)
		{
			// Each prefab spawns 6 units along the part's local up axis, with no rotation.
			Instantiate(go, transform.position + (transform.up * TriggerObjectOffsetY), Quaternion.identity);
		}
		
		aiIgnore.turretShouldIgnore						= true;
		aiIgnore.yamatoShouldIgnore						= true;
		aiIgnore.shieldShouldIgnore						= true;
		
		// recover is not called directly; it runs only when this timer completes.
		stunnedTimer.Start(gameObject, recover);		
	}
	
	void recover()
	{
		stunned											= false;
		
		selfAnimator.SetBool("OrionBottomStunned", false);
		selfRigidbody.drag								= initialDrag;
		
		stunParticles.Stop();
		
		// Health is refilled, so the part leaves the stun at full strength.
		healthAndDamage.health							= healthAndDamage.initialHealth;
		healthAndDamage.isInvincible					= false;
		healthAndDamage.reflectionProperties.reflector	= false;
		
		audioRecover.Play();		
		
		aiIgnore.turretShouldIgnore						= false;
		aiIgnore.yamatoShouldIgnore						= false;
		aiIgnore.shieldShouldIgnore						= false;
	}
	
	void damageEventHandler(GameObject sender, DamageEventArgs eventArgs)
	{
		//  Prevent death	
		if (healthAndDamage.health - eventArgs.damage <= 0)
		{
			// Example: health 10 and damage 15 gives 10 - 15 = -5, which is at or below 0, so
			// health becomes 25 and the stun begins.
			healthAndDamage.health						+= eventArgs.damage;
			becomeStunned();
		}
	}
}
