/*
 * Runs the armour cycle of Orion's top half. It is normally invincible and reflecting. A shield,
 * ship or mine-bullet hit can make it vulnerable, after which chained timers run
 * loseInvincibility, closeArmour and finishVulnerability in turn. These drop protection, close the
 * armour and then restore it. Contact rebounds are debounced by justRebounded and
 * justReboundedTimer.
 */
using UnityEngine;

public class OrionTopArmourHandler : MonoBehaviour {

	[System.Serializable]
	public class ReboundProperties {
		public float velocity;
		public bool makeVulnerable;
	}

	public CoroutineTimer loseInvincibilityDelayTimer;
	public CoroutineTimer vulnerabilityTimer;
	public CoroutineTimer closeArmourTimer;
	public CoroutineTimer justReboundedTimer;
	public Material vulnerableMat;
	public GameObject audioVulnerable;
	public float reduceJiggleLayerWeight = 0.8f;
	public float reduceJiggleLayerWeightWhenVulnerable;
	public ReboundProperties shieldReboundProperties;
	public ReboundProperties shipReboundProperties;

	[System.NonSerialized]
	public bool isVulnerable;

	Vector2 currentMaterialOffset;
	bool justRebounded = false;
	Material armouredMat;
	Animator animator;
	HealthAndDamageNew healthAndDamage;
	GameObject ship;
	ShieldAIOverride shieldAIOverride;

	void Start () {

		ship = GameObject.FindWithTag("Ship");
		// The starting material is kept as the armoured one before finishVulnerability runs, so
		// later swaps can return to it.
		armouredMat = GetComponent<Renderer>().material;
		healthAndDamage = GetComponent<HealthAndDamageNew>();
		animator = GetComponent<Animator>();
		finishVulnerability();

		shieldAIOverride = GetComponent<ShieldAIOverride>();

	}

	void makeVulnerable() {
		animator.SetBool(AnimationProperties.Vulnerable, true);
		if (audioVulnerable) {
			audioVulnerable.GetComponent<AudioSource>().Play();
		}
		// The texture offset is copied across the material swap so the texture keeps its current
		// position.
		currentMaterialOffset = GetComponent<Renderer>().material.GetTextureOffset("_MainTex");
		GetComponent<Renderer>().material = vulnerableMat;
		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", currentMaterialOffset);
		isVulnerable = true;
		// isVulnerable turns true at once, but invincibility is dropped only when this timer
		// fires.
		loseInvincibilityDelayTimer.Start(gameObject, loseInvincibility);

		if (shieldAIOverride != null) {
			shieldAIOverride.priority = -1;
		}
	}

	void loseInvincibility() {
		healthAndDamage.isInvincible = false;
		healthAndDamage.reflectionProperties.reflector = false;
		// A running vulnerability window is stopped and restarted, so the full window counts from
		// the latest loss of invincibility.
		if (vulnerabilityTimer.Running) {
			vulnerabilityTimer.Stop();
		}
		vulnerabilityTimer.Start(gameObject, closeArmour);
	}

	void closeArmour() {
		animator.SetBool(AnimationProperties.Vulnerable, false);
		closeArmourTimer.Start(gameObject, finishVulnerability);
	}

	void finishVulnerability() {
		currentMaterialOffset = GetComponent<Renderer>().material.GetTextureOffset("_MainTex");
		GetComponent<Renderer>().material = armouredMat;
		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", currentMaterialOffset);
		if (!healthAndDamage.isInvincible) {
			healthAndDamage.isInvincible = true;
		}
		healthAndDamage.reflectionProperties.reflector = true;
		isVulnerable = false;
	}

	void rebound(float velocity) {
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		// Pushes directly away from the ship with z discarded. The direction is normalized before
		// z is zeroed, so any z offset makes the push slightly smaller than velocity.
		Vector3 bulletReflectionVector = (transform.position - ship.transform.position).normalized;

		bulletReflectionVector = new Vector3(bulletReflectionVector.x, bulletReflectionVector.y, 0f);

		GetComponent<Rigidbody>().AddForce(bulletReflectionVector * velocity, ForceMode.VelocityChange);
	}

	void allowRebound() {
		justRebounded = false;
	}

	void LateUpdate() {
		if (isVulnerable) {
			// Applied every frame to animator layer 2, with the weight chosen by the current
			// vulnerability.
			animator.SetLayerWeight(2, reduceJiggleLayerWeightWhenVulnerable);
		} else {
			animator.SetLayerWeight(2, reduceJiggleLayerWeight);
		}
	}

	void OnTriggerEnter (Collider other) {

		// Branches are tried in order. While justRebounded is set none of them run, until
		// justReboundedTimer calls allowRebound.
		if (other.CompareTag("Shield") && !justRebounded) {
			rebound(shieldReboundProperties.velocity);
			if (shieldReboundProperties.makeVulnerable) {
				makeVulnerable();
			} else {
				GetComponent<EnemyController>().Wobble();
			}
			justRebounded = true;
			justReboundedTimer.Start(gameObject, allowRebound);
		} else if (other.CompareTags("ShipHitSphere", "ShipExtension") && !justRebounded) {
			rebound(shipReboundProperties.velocity);
			if (shipReboundProperties.makeVulnerable) {
				makeVulnerable();
			} else {
				GetComponent<EnemyController>().Wobble();
			}
			justRebounded = true;
			justReboundedTimer.Start(gameObject, allowRebound);
		} else if (other.name.Contains("OrionBulletMineBullet") && !justRebounded) {
			makeVulnerable();
			justRebounded = true;
			justReboundedTimer.Start(gameObject, allowRebound);
		}

	}

}
