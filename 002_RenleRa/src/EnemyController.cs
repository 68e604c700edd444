/*
 * Runs an enemy's per-step behaviour: turning toward the ship, tilting with horizontal velocity,
 * feeding velocity to its Animator and dealing contact damage to ship parts. Awake caches
 * components and places the animation root. Start finds the object tagged Ship, gives it to the
 * attack and movement patterns as target, and clears justCreated after two fixed updates. While
 * justCreated holds, touching the ship deals nothing and damage from ship parts is refunded. Its
 * HealthAndDamageNew events drive a wobble on heavy hits and, on death, statistics and a
 * security-gun event.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimationProperties {
	public static readonly string VelocityX = "VelX";
	public static readonly string VelocityY = "VelY";
	public static readonly string Shooting = "Shooting";
	public static readonly string PreShooting = "PreShooting";
	public static readonly string PostShooting = "PostShooting";
	public static readonly string Blinking = "Blinking";
	public static readonly string Wobbling = "Wobbling";
	public static readonly string EyeDirection = "EyeDirection";
	public static readonly string Vulnerable = "Vulnerable";
	public static readonly string PreChargeAt = "PreChargeAt";
	public static readonly string ChargeAt = "ChargeAt";

	public GameObject root;
	public float rootOffsetZ;
	public float rootScaleZ = 0.001f;
	public float wobbleClipLength;

	public bool velocityDrivesAnimation = true;
	public bool velocityAffectsAnimSpeed = true;
	public float velocityAnimFactor = 1.0f;
	public float animSpeedMin = 0.5f;
	public float animSpeedMax = 1.5f;
}

[Serializable]
public class EnemyVisualProperties {
	public float scaleRandomizationFactor;
}

[Serializable]
public class LookRotationProperties {
	public float timeBetweenRotations;
	public float maxRotationRate = Mathf.Infinity;

	[NonSerialized]
	public float timeSinceLastRotation;
}

[RequireComponent(typeof(ScreenVisibility))]
public class EnemyController: MonoBehaviour {
	/// <summary>
	/// Fixed updates to wait after Start before the spawn grace period ends.
	/// </summary>
	private static readonly int NumberOfJustCreatedFixedUpdates = 2;

	public class EnemyDestroyedBySecurityGunEvent: GameEvent {
	}

	/// <summary>
	/// Receives the configured amount and impactDamageDealt, not the resolved damage.
	/// </summary>
	public delegate void DamagedShipPartEventHandler(EnemyController sender, Collider other, DamageAmount damageAmount, float customDamage);
	public event DamagedShipPartEventHandler DamagedShipPartEvent;

	public EnemyOrientation orientation;
	public LookRotationProperties lookRotationProperties;
	public float velocityTilt = 0.85f;
	public DamageAmount impactDamageDealtAmount;
	/// <summary>
	/// Used only when impactDamageDealtAmount is Custom.
	/// </summary>
	public float impactDamageDealt = 7.0f;
	public float impactForceDealt = 10.0f;
	public bool zeroShipsVelocityWhenColliding;
	public float painDuration = 0.25f;
	public bool ignoreEnemyPusher;
	public bool ignoreShipEnemyPusher;
	public bool ignoreAsteroidEnemyPusher;
	public bool ignoreTerrainImpact;
	public bool ignoreAsteroidImpact;
	public bool destroyAsteroidsOnCollision;

	/// <summary>
	/// Cleared at the end of every FixedUpdate, so it only totals additions within one step.
	/// </summary>
	[NonSerialized]
	public int combo;

	[NonSerialized]
	public bool shooting;

	public bool addToEnemiesFolder = true;
	private Vector3 vectorToShip;
	private bool layerWeightsSet;
	private bool justCreated = true;
	private CachedReference<Animator> animator;
	private Rigidbody selfRigidbody;
	private GameObject ship;
	private Transform selfTransform;
	private Transform shipTransform;

	public BehaviourPattern attackBehaviour;
	public Rangef waitTimeOnscreenBeforeAttackingRange = new Rangef(0.6f, 1.1f);
	public BehaviourPattern movementPattern;
	public AnimationProperties animationProperties;
	public EnemyVisualProperties visualProperties;

	void OnEnable() {
		// Reset so layer weights are applied again after each re-enable.
		layerWeightsSet = false;

		GetComponent<HealthAndDamageNew>().DamageEvent += damageEventHandler;
		GetComponent<HealthAndDamageNew>().DeathEvent += deathEventHandler;
	}

	void OnDisable() {
		GetComponent<HealthAndDamageNew>().DamageEvent -= damageEventHandler;
		GetComponent<HealthAndDamageNew>().DeathEvent -= deathEventHandler;
	}

	void Awake() {
		selfRigidbody = GetComponent<Rigidbody>();
		selfTransform = transform;

		animator = new CachedReference<Animator>(gameObject);

		if(attackBehaviour != null) {
			// Each instance draws its own delay from the range.
			attackBehaviour.waitTimeAfterOnscreenBeforeFirstEnabling = waitTimeOnscreenBeforeAttackingRange.RandomValue();
		}

		if(animationProperties.root != null) {
			// Flattens the root along z and moves it to this object's x and y at rootOffsetZ plus
			// up to 0.1 of random depth.
			animationProperties.root.transform.localScale = new Vector3(animationProperties.root.transform.localScale.x, animationProperties.root.transform.localScale.y, animationProperties.rootScaleZ);
			animationProperties.root.transform.position = new Vector3(transform.position.x, transform.position.y, animationProperties.rootOffsetZ + UnityEngine.Random.Range(-0.1f, 0.1f));
		}
	}

	void Start() {
		ship = GameObject.FindWithTag("Ship");
		if(ship != null && ship.activeSelf) {
			shipTransform = ship.transform;
		}

		if(addToEnemiesFolder) {
			FolderManager.SharedInstance.PutInFolder(gameObject, Folder.Enemies);
		}

		if(attackBehaviour != null) {
			attackBehaviour.target = ship;
		}
		if(movementPattern != null) {
			movementPattern.target = ship;
		}

		if(visualProperties.scaleRandomizationFactor != 0.0f) {
			selfTransform.localScale = selfTransform.localScale * UnityEngine.Random.Range(1.0f - visualProperties.scaleRandomizationFactor, 1.0f + visualProperties.scaleRandomizationFactor);
		}

		// Ends the grace period that OnTriggerEnter and damageEventHandler check.
		StartCoroutine(CoroutineUtilities.WaitForFixedUpdates(NumberOfJustCreatedFixedUpdates, () => justCreated = false));
	}

	void Update () {
		if(!layerWeightsSet && animator.hasReference) {
			// Layer 0 is left as is; every other layer gets full weight once an Animator is
			// available.
			for(int i=1;i<animator.reference.layerCount;i++) {
				animator.reference.SetLayerWeight(i, 1.0f);
			}

			layerWeightsSet = true;
		}
	}
	
	void FixedUpdate () {
		if(orientation == EnemyOrientation.Look) {
			if(ship != null && ship.activeSelf) {
				// With no active ship, vectorToShip keeps its last value.
				vectorToShip = shipTransform.position - selfTransform.position;
			}

			// Turns at most once per timeBetweenRotations; between turns the timer grows.
			if(lookRotationProperties.timeSinceLastRotation >= lookRotationProperties.timeBetweenRotations) {
				// maxRotationRate is degrees per second, turned into radians per step and capped
				// at a full turn; infinity allows any turn. Example: 90 at a 0.02 step gives about
				// 0.031 radians.
				Vector3 newUpVector = Vector3.RotateTowards(selfTransform.up, vectorToShip, (!float.IsInfinity(lookRotationProperties.maxRotationRate) ? Mathf.Clamp(lookRotationProperties.maxRotationRate * Mathf.Deg2Rad * TimeManager.fixedDeltaTime, -2.0f * Mathf.PI, 2.0f * Mathf.PI) : 2.0f * Mathf.PI), Mathf.Infinity);

				Quaternion deltaRotation = Quaternion.FromToRotation(selfTransform.up, newUpVector);
				// Only the z part is applied, keeping rotation in the plane.
				selfTransform.Rotate(0.0f, 0.0f, deltaRotation.eulerAngles.z);
				
				lookRotationProperties.timeSinceLastRotation = 0.0f;
			} else {
				lookRotationProperties.timeSinceLastRotation += TimeManager.fixedDeltaTime;
			}
		}
		if(velocityTilt != 0.0f) {
			if(orientation == EnemyOrientation.Fixed) {
				// Fixed orientation sets the tilt outright; other modes add it every step after
				// any look turn. Example: velocity x 4 with tilt 0.85 gives -3.4 degrees.
				selfTransform.rotation = Quaternion.Euler(0.0f, 0.0f, -selfRigidbody.velocity.x * velocityTilt);
			} else {
				selfTransform.Rotate(0.0f, 0.0f, -selfRigidbody.velocity.x * velocityTilt);
			}
		}

		if(animationProperties.velocityDrivesAnimation) {
			if(animator.hasReference) {
				// Local velocity makes the parameters follow the enemy's facing.
				Vector3 localVelocity = transform.InverseTransformDirection(selfRigidbody.velocity);
				animator.reference.SetFloat(AnimationProperties.VelocityX, localVelocity.x);
				animator.reference.SetFloat(AnimationProperties.VelocityY, localVelocity.y);
				if(animationProperties.velocityAffectsAnimSpeed && !shooting) {
					// Speed times factor, clamped: speed 3 with defaults gives 1.5. Left untouched
					// while shooting.
					animator.reference.speed = Mathf.Clamp(selfRigidbody.velocity.magnitude * animationProperties.velocityAnimFactor, animationProperties.animSpeedMin, animationProperties.animSpeedMax);
				}
			}
		}

		combo = 0;
	}

	void addCombo(int comboValue) {
		combo += comboValue;
	}
	
	public void Wobble() {
		if(animationProperties.wobbleClipLength != 0.0f && animator.hasReference) {
			animator.reference.SetBool(AnimationProperties.Wobbling, true);
			// Clears the Wobbling flag after the clip length.
			CoroutineTimer wobbleTimer = new CoroutineTimer(animationProperties.wobbleClipLength, 0.0f);
			wobbleTimer.Start(gameObject, wobbleFinished);
		}
	}
	
	void wobbleFinished() {
		if(animator != null) {
			animator.reference.SetBool(AnimationProperties.Wobbling, false);
		}
	}
	
	void OnTriggerEnter(Collider other) {
		if(other.CompareTags("ShipHitSphere", "ShipExtension", "Shield")) {
			// Grace period: no contact damage right after creation.
			if(justCreated) {
				return;
			}

			HealthAndDamageNew damageTarget = other.GetAttachedHealthAndDamage();
			if(damageTarget != null) {
				float customDamage = impactDamageDealtAmount == DamageAmount.Custom ? impactDamageDealt : HealthAndDamageNew.DamageForDamageAmount(impactDamageDealtAmount);
				damageTarget.Damage(customDamage, gameObject);
				if(DamagedShipPartEvent != null) {
					DamagedShipPartEvent(this, other, impactDamageDealtAmount, impactDamageDealt);
				}

				// Pushes the hit part directly away from the enemy's centre.
				Vector3 impactVector = (other.transform.position - transform.position).normalized;
				damageTarget.Impact(impactForceDealt, impactVector, zeroShipsVelocityWhenColliding);
			}
		}
	}

	void damageEventHandler(GameObject sender, DamageEventArgs eventArgs) {
		if(justCreated && eventArgs.other.CompareTags("ShipHitSphere", "ShipExtension", "Shield")) {
			// Restores health lost to ship parts during the grace period.
			GetComponent<HealthAndDamageNew>().health += eventArgs.damage;
		}

		// Example: initial health 20, a hit of 11 wobbles, 10 does not.
		if(eventArgs.damage > GetComponent<HealthAndDamageNew>().initialHealth / 2.0f) {
			Wobble();
		}
	}

	void deathEventHandler(GameObject sender, DeathEventArgs eventArgs) {
		// Counts every death whatever its cause; security-gun kills also raise an event.
		SceneSingleton<LevelStatistics>.SharedSceneInstance.RegisterEnemyDestroyed();

		if(eventArgs != null && eventArgs.other != null && eventArgs.other.CompareTag("Bullet") && eventArgs.other.GetComponent<SecurityGunBulletIdentifier>() != null) {
			EventManager.SharedInstance.Raise(new EnemyDestroyedBySecurityGunEvent());
		}
	}
}
