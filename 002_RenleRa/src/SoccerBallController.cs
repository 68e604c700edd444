/*
 * Moves a bouncing ball whose speed is held within speedRange every frame. After
 * ignoreBulletForceTimer ends, friendly and ChaoticNeutral bullets push it along their velocity.
 * Terrain, ship, shield, King Cepheus and, optionally, other enemies push it away on entry; all
 * but King Cepheus keep pushing while it overlaps them. Touching a shield also shoves the ship.
 * Touching the ship's hit sphere damages and shoves the ship, then the ball explodes and is
 * destroyed.
 */
using UnityEngine;

public class SoccerBallController : MonoBehaviour
{
	public Rangef speedRange;
	public float terrainImpactForce, terrainImpactStayForce, bulletImpactForce, pushShipForce, pushShieldForce;
	public DamageAmount damageAmount;
	public CoroutineTimer ignoreBulletForceTimer;

	public bool bounceOffEnemies;

	public GameObject deathExplosion;

	Rigidbody selfRigidbody;
	Transform selfTransform;

	Transform shipTransform;
	Rigidbody shipRigidbody;

	/// <summary>
	/// Starts true so a newly spawned ball ignores bullets until the timer set up in Start ends.
	/// </summary>
	bool ignoreBulletForce = true;

	void OnEnable()
	{
		selfRigidbody = GetComponent<Rigidbody>();
		selfTransform = GetComponent<Transform>();
	}

	void Start()
	{
		GameObject ship = GameObject.FindWithTag("Ship");
		
		if (GameObjectUtilities.NotNullAndActive(ship))
		{
			shipTransform = ship.GetComponent<Transform>();
			shipRigidbody = ship.GetComponent<Rigidbody>();
		}

		ignoreBulletForceTimer.Start(gameObject, becomeVulnerableToBulletForce);
	}

	void Update()
	{
		clampVelocity();
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Bullet") && !ignoreBulletForce)
		{
			BulletController bulletController = other.GetComponent<BulletController>();
			
			if (bulletController.origin == BulletController.BulletOrigin.Friendly || bulletController.origin == BulletController.BulletOrigin.ChaoticNeutral)
			{
				Vector3 bulletVelocity = bulletController.approximateVelocity;

				// A bullet reporting near-zero velocity pushes the ball along the line from the
				// bullet to the ball instead.
				if (MathUtilities.Approximately(bulletVelocity, Vector3.zero))
				{
					bulletVelocity = selfTransform.position - other.GetComponent<Transform>().position;
				}

				impactSelf(bulletImpactForce, bulletVelocity);
			}
		}
		else if (other.CompareTag("Terrain") || other.CompareTag("ShipHitSphere") || other.CompareTag("Shield")
		         || (other.CompareTag("Enemy") && other.GetComponent<KingCepheusController>() != null) || (other.CompareTag("Enemy") && bounceOffEnemies))
		{
			// Pushes away from the other object's center.
			impactSelf(terrainImpactForce, selfTransform.position - other.GetComponent<Transform>().position);

			if (other.CompareTag("Shield"))
			{
				impactShip(pushShieldForce);
			}
			else if (other.CompareTag("ShipHitSphere"))
			{
				// This uses the ship found in Start, not the object that was touched.
				shipTransform.GetComponent<HealthAndDamageNew>().Damage(HealthAndDamageNew.DamageForDamageAmount(damageAmount), gameObject);

				impactShip(pushShipForce);
				
				if (deathExplosion)
				{
					Instantiate(deathExplosion, selfTransform.position, Quaternion.identity);
				}
				
				Destroy (gameObject);
			}
		}
	}

	void OnTriggerStay(Collider other)
	{
		if (other.CompareTag("Terrain") || other.CompareTag("ShipHitSphere") || other.CompareTag("Shield") || (other.CompareTag("Enemy") && bounceOffEnemies))
		{
			impactSelf(terrainImpactStayForce, selfTransform.position - other.GetComponent<Transform>().position);
		}
	}

	/// <summary>
	/// For example, with a range of 5 to 20, a speed of 3 is raised to 5 and a speed of 25 is cut
	/// to 20. A ball at rest stays at rest, because a zero vector normalizes to zero. Both tests
	/// use the speed measured before either change.
	/// </summary>
	void clampVelocity()
	{
		float sqrSpeed = selfRigidbody.velocity.sqrMagnitude;

		if (sqrSpeed < speedRange.Minimum * speedRange.Minimum)
		{
			selfRigidbody.velocity = GetComponent<Rigidbody>().velocity.normalized * speedRange.Minimum;
		}

		if (sqrSpeed > speedRange.Maximum * speedRange.Maximum)
		{
			selfRigidbody.velocity = GetComponent<Rigidbody>().velocity.normalized * speedRange.Maximum;
		}
	}

	void impactSelf(float forceMagnitude, Vector3 forceDirection)
	{
		// Pushes stay in the XY plane. Normalizing leaves forceMagnitude as the whole change in
		// velocity, since VelocityChange ignores mass.
		forceDirection.z = 0f;
		forceDirection = forceDirection.normalized;

		selfRigidbody.AddForce(forceDirection * forceMagnitude, ForceMode.VelocityChange);
	}

	void impactShip(float forceMagnitude)
	{
		// Pushes the ship away from the ball.
		Vector3 forceDirection = (shipTransform.position - selfTransform.position).normalized;
		
		shipRigidbody.AddForce(forceDirection * forceMagnitude, ForceMode.VelocityChange);
	}

	void becomeVulnerableToBulletForce()
	{
		ignoreBulletForce = false;
	}
}
