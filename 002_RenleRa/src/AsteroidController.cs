/*
 * Controls an asteroid's size, spin and motion, its collisions with the ship, the shield and
 * enemies, and its splitting when it dies. SizeProperties and AsteroidProperties hold the tunable
 * ranges that initializeAsteroid samples once, from Start. OnEnable subscribes to the damage,
 * death and impact events of HealthAndDamageNew, and OnDisable removes them. A field asteroid gets
 * its velocity set every physics step from its field's position while that field's controller is
 * updating; any other asteroid gets a single velocity change at start. When a non-baby asteroid
 * dies, it spawns two baby asteroids that start invincible and are sized from the parent.
 */
using UnityEngine;

[System.Serializable]
public class SizeProperties
{
    public float min = 8f;
    public float max = 15f;
    /// <summary>
    /// For babies, initializeAsteroid overwrites min and max with the parent size times these
    /// fractions. For example, a parent of size 12 gives a range of 7.92 to 9.6.
    /// </summary>
    public float babyPercentageMin = 0.66f;
    public float babyPercentageMax = 0.8f;
}

[System.Serializable]
public class AsteroidProperties
{
    public SizeProperties size;
    public DamageAmount damageAmount;
    public float speedMin = 1f;
    public float speedMax = 3f;
    public float immuneTime = 2.0f;
    /// <summary>
    /// Assigned to ScreenVisibility.offscreenLifetime by SetAsteroidType for the Normal and Baby
    /// types.
    /// </summary>
    public float offScreenTimerResetValue = 30f;
    public float rotationMin = -15f;
    public float rotationMax = 15f;
    /// <summary>
    /// Width and height of the box, centred on the ship, from which a normal asteroid's target
    /// point is drawn.
    /// </summary>
    public float targetRangeHor = 50f;
    public float targetRangeVert = 40f;
    /// <summary>
    /// Used as the damage dealt to the ship only when damageAmount is None.
    /// </summary>
    public float damage = 3f;
    public float impactForce = 10f;
}

public class AsteroidController : MonoBehaviour
{
    /// <summary>
    /// Distance added to a baby's target along the direction from the ship to the asteroid.
    /// </summary>
    private static readonly float BabyMoveAwayFromShipFactor = 10.0f;
    /// <summary>
    /// Distance a baby is moved toward its target at spawn, so babies spawned at the same point
    /// move apart.
    /// </summary>
    private static readonly float RandomizeBabyPositionFactor = 2.0f;
    private static readonly int NumberOfBabies = 2;
    /// <summary>
    /// Fixed damage given to any enemy hit, independent of asteroidProperties.
    /// </summary>
    private static readonly float ImpactDamageDealtToEnemies = 0.85f;

    public GameObject asteroidSpawnContainer;
    public AsteroidProperties asteroidProperties;
    public AsteroidType asteroidType;
    /// <summary>
    /// Set at initialisation and on every impact; for field asteroids, speed also scales the
    /// velocity set in FixedUpdate.
    /// </summary>
    public Vector3 direction { get; set;}
    public float speed { get; set;}
    public GameObject asteroidField { get; set;}
    public float asteroidParentSize { get; set; } // Only used when asteroid is a baby

    public CoroutineTimer invincibilityTimer; // Only used for babies

    private Vector3 target;
    /// <summary>
    /// Random per-axis torque, applied at initialisation and again whenever a sleeping field
    /// asteroid is woken.
    /// </summary>
    private Vector3 rotationVector;

    private float timer;
    private float asteroidSize;
    private HealthAndDamageNew healthAndDamage;

    private GameObject ship;
    private Transform selfTransform;
    private Transform asteroidFieldTransform;
    private AsteroidFieldController asteroidFieldController;
    private Transform shipTransform;
    private Rigidbody selfRigidbody;

    /// <summary>
    /// The handlers are detached in OnDisable, so a disabled asteroid gets no damage, death or
    /// impact callbacks.
    /// </summary>
    private void OnEnable()
    {
        HealthAndDamageNew healthAndDamage = GetComponent<HealthAndDamageNew>();
        healthAndDamage.DamageEvent += this.damageEventHandler;
        healthAndDamage.DeathEvent += this.deathEventHandler;
        healthAndDamage.ImpactEvent += this.impactEventHandler;
    }

    private void OnDisable()
    {
        HealthAndDamageNew healthAndDamage = GetComponent<HealthAndDamageNew>();
        healthAndDamage.DamageEvent -= this.damageEventHandler;
        healthAndDamage.DeathEvent -= this.deathEventHandler;
        healthAndDamage.ImpactEvent -= this.impactEventHandler;
    }

    private void Awake()
    {
        this.selfTransform = GetComponent<Transform>();
        this.selfRigidbody = GetComponent<Rigidbody>();
        this.healthAndDamage = GetComponent<HealthAndDamageNew>();
        
        // Sleep to prevent inital collision error
        this.selfRigidbody.Sleep();
    }

    /// <summary>
    /// shipTransform is cached only if the ship is active now; otherwise it stays null until a
    /// trigger hit looks it up. initializeAsteroid runs here, after a spawner has had the chance to
    /// set asteroidParentSize and the type.
    /// </summary>
    private void Start()
	{
        this.ship = GameObject.FindWithTag("Ship");

        if (this.ship != null && this.ship.activeSelf)
        {
            this.shipTransform = this.ship.GetComponent<Transform>();
        }

        FolderManager.SharedInstance.PutInFolder(gameObject, Folder.Misc);
        
        this.initializeAsteroid();
    }

	private void FixedUpdate()
	{
        // Control asteroids defined within a belt using the AsteroidFieldController
        if (this.asteroidType == AsteroidType.AsteroidField)
        {
            // While the field updates, a sleeping body is woken and re-torqued, and its velocity
            // is set to speed along MathUtilities.PerpendicularVectorXY of the unit vector from
            // the field centre.
            if (this.asteroidFieldController.updating)
            {
                if (selfRigidbody.IsSleeping())
                {
                    selfRigidbody.WakeUp();
                    selfRigidbody.AddTorque(this.rotationVector);
                }
                this.selfRigidbody.velocity = MathUtilities.PerpendicularVectorXY((this.selfTransform.position - this.asteroidFieldTransform.position).normalized)*this.speed;
            }
            else
            {
                // While the field is not updating, the body is put to sleep rather than moved.
                if (!selfRigidbody.IsSleeping())
                {
                    this.selfRigidbody.Sleep();
                }
            }
        }

        // Speed cap for every asteroid type: above speedMax, the asteroid is braked against its
        // velocity at 10 times log10 of the squared excess, with the excess floored at 10. For
        // example, speedMax 3 and speed 5 give an excess of 25 - 9 = 16, and log10(16) is about
        // 1.2, so the braking is about 12 units/s². The floor keeps the braking at 10 or more.
        if (selfRigidbody.velocity.sqrMagnitude > asteroidProperties.speedMax * asteroidProperties.speedMax)
        {
            float acceleration = Mathf.Max(10, selfRigidbody.velocity.sqrMagnitude - (asteroidProperties.speedMax * asteroidProperties.speedMax));
            acceleration = Mathf.Log10(acceleration);
            
            selfRigidbody.AddForce(-selfRigidbody.velocity.normalized * 10f * acceleration, ForceMode.Acceleration);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Collided with player
        if (other.name == "HitSphere")
        {
            // damage it
            HealthAndDamageNew healthAndDamage = other.GetAttachedHealthAndDamage();

            // The parent of the effect tagged AsteroidSparks is turned toward the asteroid before
            // the effect plays.
            GameObject.FindWithTag("AsteroidSparks").transform.parent.transform.LookAt(this.selfTransform.position);
            GameObject.FindWithTag("AsteroidSparks").GetComponent<ParticleSystem>().Play();

            // Change AsteroidType from asteroidField
            if (this.asteroidType == AsteroidType.AsteroidField)
            {
                // Touching the ship turns a field asteroid into a normal one, which also gives it
                // a finite offscreen lifetime.
                this.SetAsteroidType(AsteroidType.Normal);
            }

            // If damageAmount is None, the raw damage value is used; otherwise
            // HealthAndDamageNew.DamageForDamageAmount maps the enum to a damage value.
            healthAndDamage.Damage(asteroidProperties.damageAmount == DamageAmount.None ? asteroidProperties.damage : HealthAndDamageNew.DamageForDamageAmount(asteroidProperties.damageAmount), this.gameObject);
            // This uses shipTransform, which is looked up again if the ship was not active at Start.
            if (this.shipTransform == null) this.shipTransform = GameObject.FindWithTag("Ship").transform;
            // The impact direction runs from the asteroid toward the ship.
            healthAndDamage.Impact(asteroidProperties.impactForce, (this.shipTransform.position - this.selfTransform.position).normalized,true);
        }
        // hit shield
        else if (other.CompareTag("Shield"))
        {
            // damage it
            HealthAndDamageNew healthAndDamage = other.GetAttachedHealthAndDamage();

            // Same effect aiming as for the ship, plus a sound. This branch applies an impact but
            // no damage.
            GameObject.FindWithTag("AsteroidShield").transform.parent.transform.LookAt(this.selfTransform.position);
            GameObject.FindWithTag("AsteroidShield").GetComponent<ParticleSystem>().Play();
            GameObject.FindWithTag("AsteroidShield").GetComponent<AudioSource>().Play();
            
            // Change AsteroidType from asteroidField
            if (this.asteroidType == AsteroidType.AsteroidField)
            {
                this.SetAsteroidType(AsteroidType.Normal);
            }
            

            if (this.shipTransform == null) this.shipTransform = GameObject.FindWithTag("Ship").transform;
            healthAndDamage.Impact(asteroidProperties.impactForce, (this.shipTransform.position - this.selfTransform.position).normalized, true);
        }
        else if (other.CompareTag("Enemy"))
        {
            EnemyController enemyController = other.GetAttachedEnemyController();
            if (enemyController != null)
            {
                // ignoreAsteroidImpact only skips damage and knockback;
                // destroyAsteroidsOnCollision is checked on its own below.
                if (!enemyController.ignoreAsteroidImpact)
                {
                    HealthAndDamageNew enemyHealthAndDamage = other.GetAttachedHealthAndDamage();
                    if (enemyHealthAndDamage != null)
                    {
                        enemyHealthAndDamage.Damage(AsteroidController.ImpactDamageDealtToEnemies, this.gameObject);
                        // The push direction runs from the asteroid toward the enemy.
                        enemyHealthAndDamage.Impact(asteroidProperties.impactForce,
                            (other.transform.position - this.selfTransform.position).normalized, other: this.gameObject);
                    }
                }

                if (enemyController.destroyAsteroidsOnCollision)
                {
                    // The asteroid damages itself by an amount equal to its current health.
                    healthAndDamage.Damage(healthAndDamage.health, other.gameObject);
                }
            }
        }
    }

    void initializeAsteroid()
    {
        // Save reference to assigned asteroid field, if any
        if (this.asteroidField != null)
        {
            this.asteroidFieldTransform = this.asteroidField.GetComponent<Transform>();
            this.asteroidFieldController = this.asteroidField.GetComponent<AsteroidFieldController>();
        }

        // Regardless of type, randomize its size
        if (this.asteroidType == AsteroidType.Baby)
        {
            // A baby becomes invincible until invincibilityTimer runs its callback, and it starts
            // with half the health from its prefab.
            this.healthAndDamage.isInvincible = true;
            this.invincibilityTimer.Start(this.gameObject, () => { this.healthAndDamage.isInvincible = false; });
            asteroidProperties.size.min = this.asteroidParentSize*asteroidProperties.size.babyPercentageMin;
            asteroidProperties.size.max = this.asteroidParentSize*asteroidProperties.size.babyPercentageMax;
            this.healthAndDamage.health *= 0.5f;
        }
        // The same value sets a uniform scale and is passed on to babies as their parent size.
        this.asteroidSize = Random.Range(asteroidProperties.size.min, asteroidProperties.size.max);
        this.transform.localScale = new Vector3(this.asteroidSize, this.asteroidSize, this.asteroidSize);
        
        this.rotationVector = new Vector3(Random.Range(asteroidProperties.rotationMin, asteroidProperties.rotationMax),
                                     Random.Range(asteroidProperties.rotationMin, asteroidProperties.rotationMax),
                                     Random.Range(asteroidProperties.rotationMin, asteroidProperties.rotationMax));
        this.selfRigidbody.AddTorque(this.rotationVector);

        // Only perform target and velocity randomization if not part of asteroidfield
        if (this.asteroidType != AsteroidType.AsteroidField)
        {
            // Calculate initial velocity
            if (this.ship != null && this.ship.activeSelf)
            {
                if (this.asteroidType != AsteroidType.Baby)
                {
                    // The target is uniform in the box around the ship, with z set to 0. For
                    // example, with targetRangeHor 50 and the ship at x 0, the target x falls in
                    // -25 to 25.
                    this.target = new Vector3(this.shipTransform.position.x - asteroidProperties.targetRangeHor/2 + Random.Range(0, asteroidProperties.targetRangeHor), 
                                                this.shipTransform.position.y - asteroidProperties.targetRangeVert/2 + Random.Range(0, asteroidProperties.targetRangeVert), 
                                                0); //calculate target position
                }
                else
                {
                    // The integer overload of Random.Range gives offsets from -10 to 9. The target
                    // is then pushed 10 units further along the direction away from the ship.
                    this.target = new Vector3(this.selfTransform.position.x + Random.Range(-10, 10), this.selfTransform.position.y + Random.Range(-10, 10), 0);
                    this.target += (this.selfTransform.position - this.shipTransform.position).normalized*AsteroidController.BabyMoveAwayFromShipFactor;

                    this.selfRigidbody.MovePosition(this.selfTransform.position + (this.target - this.selfTransform.position).normalized*AsteroidController.RandomizeBabyPositionFactor);
                }

                this.direction = (this.target - this.selfTransform.position).normalized; //calculate direction
                this.speed = Random.Range(asteroidProperties.speedMin, asteroidProperties.speedMax);
            }
            // With no active ship, the force uses whatever direction and speed the public
            // properties already hold.
            this.selfRigidbody.AddForce(this.direction * this.speed, ForceMode.VelocityChange);
        }
        else
        {
            // Field asteroids only draw a speed here; FixedUpdate sets their velocity each physics
            // step.
            this.speed = Random.Range(asteroidProperties.speedMin, asteroidProperties.speedMax);
        }
        
        // Randomize noise offset
        float randValue = Random.Range(1.5f, 40f);
        // Accessing Renderer.material gives this renderer its own material instance, so each
        // asteroid gets a separate random _Offset between 1.5 and 40.
        GetComponent<Renderer>().material.SetFloat("_Offset", randValue);
    }

    public void SetAsteroidType(AsteroidType type)
    {
        this.asteroidType = type;

        ScreenVisibility screenVisibility = GetComponent<ScreenVisibility>();

        // AsteroidField gets an infinite offscreen lifetime; Normal and Baby get
        // offScreenTimerResetValue. Any other type leaves the value unchanged.
        switch (type)
        {
            case AsteroidType.AsteroidField:
                screenVisibility.offscreenLifetime = Mathf.Infinity;
                break;
            case AsteroidType.Normal:
            case AsteroidType.Baby:
                // Glue asteroids with the offscreen timer
                screenVisibility.offscreenLifetime = asteroidProperties.offScreenTimerResetValue;
                break;
        }
    }

    private void damageEventHandler(GameObject sender, DamageEventArgs eventArgs)
    {
        GetComponent<Animation>().Play("AsteroidPain");
    }

    /// <summary>
    /// Only the stored fields change here. The new rotationVector takes effect only when a sleeping
    /// field asteroid is woken in FixedUpdate, and the new speed feeds the field velocity.
    /// </summary>
    private void impactEventHandler(GameObject sender, ImpactEventArgs eventArgs)
    {
        this.speed = Random.Range(asteroidProperties.speedMin, asteroidProperties.speedMax);
        this.direction = eventArgs.direction;
        this.rotationVector = new Vector3(Random.Range(asteroidProperties.rotationMin, asteroidProperties.rotationMax),
            Random.Range(asteroidProperties.rotationMin, asteroidProperties.rotationMax),
            Random.Range(asteroidProperties.rotationMin, asteroidProperties.rotationMax));
        GetComponent<AudioSource>().Play();
    }

    private void deathEventHandler(GameObject sender, DeathEventArgs eventArgs)
    {
        // Only non-baby asteroids split, so splitting stops after one generation.
        if (this.asteroidType != AsteroidType.Baby) // Babies should not reproduce
        {
            // Spawn asteroid babies
            GameObject spawnPrefab = this.asteroidSpawnContainer.GetComponent<PrefabContainer>().prefab;

            for (int i = 0; i < AsteroidController.NumberOfBabies; i++)
            {
                GameObject asteroidBaby = Instantiate(spawnPrefab, this.selfTransform.position, Quaternion.identity) as GameObject;
                asteroidBaby.GetComponent<AsteroidController>().asteroidParentSize = this.asteroidSize; // Set size before Start() to randomize properties
                // The type is set before the baby's Start runs, so initializeAsteroid takes the
                // baby path.
                asteroidBaby.GetComponent<AsteroidController>().SetAsteroidType(AsteroidType.Baby);
            }
        }
    }
}
