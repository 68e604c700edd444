/*
 * Drives one bullet from spawn to destruction. Start aims it along initialVector, starts its life
 * timer and randomizes its speed. FixedUpdate then moves it straight, or steers it toward
 * homingTarget. Trigger callbacks send each contact through handleCollisionParticles for the
 * visual effect and through handleCollision for damage, impact, reflection or destruction. The
 * origin picks which pass-through set decides what is hit, and Reflect can change origin, damage,
 * direction and movement type mid-flight. Every destruction goes through DestroyBullet, so
 * BulletWillBeDestroyedEvent is raised first, and CollisionEvent lets sibling components react to
 * each hit before the bullet acts on it.
 */
using System;
using UnityEngine;

/// <summary>
/// Handles the functionality of a bullet to conserve time and code
/// </summary>
[RequireComponent(typeof(ScreenVisibility))]
[RequireComponent(typeof(HealthAndDamageNew))]
public class BulletController : MonoBehaviour
{
    /// <summary>
    /// Number of physics steps after Start during which justCreated stays true. In that window, a
    /// water area the bullet touches is recorded as its starting water.
    /// </summary>
    private static readonly int NumberOfJustCreatedFixedUpdates = 2;

    /// <summary>
    /// Offsets and speed ratio for the duplicates made in Reflect. Each copy is pushed 1 unit along
    /// forward and 0.5 to a random side, and moves at 90% of this bullet's speed, so 20 becomes 18.
    /// </summary>
    private static readonly float ReflectionCopyForwardOffset = 1.0f;
    private static readonly float ReflectionCopySideOffset = 0.5f;
    private static readonly float ReflectionCopySpeedFactor = 0.9f;

    /// <summary>
    /// Raised by DestroyBullet just before the object is destroyed, with the bullet's GameObject as
    /// argument.
    /// </summary>
    public delegate void BulletWillBeDestroyed(GameObject bullet);
    public event BulletWillBeDestroyed BulletWillBeDestroyedEvent;

    /// <summary>
    /// Raised from handleCollision before the bullet reacts to a hit, tagged Reflected, Invincible
    /// or Normal.
    /// </summary>
    public delegate void BulletCollisionHandler(GameObject sender, BulletCollisionEventArgs eventArgs);
    public event BulletCollisionHandler CollisionEvent;

    /// <summary>
    /// Straight moves along the bullet's up axis and Homing steers toward homingTarget. None leaves
    /// the position unchanged in FixedUpdate, though speed still accelerates.
    /// </summary>
    public enum MovementType { None, Straight, Homing };
    /// <summary>
    /// Enter damages once when a trigger is entered; Stay damages on every physics step while the
    /// overlap lasts.
    /// </summary>
    public enum DamageType { Enter, Stay };
    /// <summary>
    /// Selects which pass-through set applies. TrueNeutral has no set of its own and uses the
    /// fallback in passThroughProperties.
    /// </summary>
    public enum BulletOrigin { Friendly, Enemy, TrueNeutral, ChaoticNeutral };

    /// <summary>
    /// Various options for how the bullet moves
    /// </summary>
    public MovementType movementType;
    /// <summary>
    /// Fraction of spread applied once in Start. For example, 0.2 on a speed of 15 gives a random
    /// speed between 12 and 18.
    /// </summary>
    public float speedRandomizationFactor;
    /// <summary>
    /// Change in speed per second. A positive value grows speed up to maxSpeed, a negative one
    /// shrinks it to minSpeed, and zero leaves speed alone.
    /// </summary>
    public float acceleration;
    /// <summary>
    /// Lower bound, used only while acceleration is negative.
    /// </summary>
    public float minSpeed;

    /// <summary>
    /// Various options for how the bullet rotates
    /// </summary>
    public BulletRotationProperties rotationProperties;

    /// <summary>
    /// Various options for how the bullet does damage
    /// </summary>
    public DamageType damageType;
    /// <summary>
    /// Shakes the camera whenever a damaging hit lands on a ShipHitSphere, for either damage type.
    /// </summary>
    public bool cameraShakeOnStayDamage;
    /// <summary>
    /// Preset damage level. When it is Custom, customDamage is used instead, as resolved by the
    /// damage property.
    /// </summary>
    public DamageAmount damageAmount;
    public float customDamage;

    /// <summary>
    /// Whether the bullet passes through water and whether it is destroyed when it can't kill what it hits
    /// </summary>
    public bool passThroughWater;
    /// <summary>
    /// Destroys the bullet on a hit that leaves the target alive, even when destroyOnCollision is
    /// false.
    /// </summary>
    public bool destroyIfCantKill;

    /// <summary>
    /// True if the bullet doesn't need to be saved  and reloaded into the parallel universe
    /// </summary>
    public bool dontPutInFolder;

    /// <summary>
    /// When solid is true, it can hit other bullets when using ship collision layers
    /// </summary>
    public bool solid;

    /// <summary>
    /// Force applied to what the bullet hits
    /// </summary>
    public float impactForce;

    /// <summary>
    /// Decides how the bullet homes in on a target. 0 causes the bullet to disregard target
    /// </summary>
    private GameObject _homingTarget;
    /// <summary>
    /// Per-second change to homingMaxRotation. Negative values make the bullet turn less over time
    /// until it stops turning.
    /// </summary>
    public float homingRotationGrowth;
    /// <summary>
    /// Maximum turn, in degrees per reference physics step (GameManager.FixedTimeStep), while
    /// homing.
    /// </summary>
    public float homingMaxRotation = .15f;

    /// <summary>
    /// Whether the bullet can be reflected and how it behaves when it does
    /// </summary>
    public BulletReflectionProperties reflectionProperties;

    /// <summary>
    /// These are for pass through properties
    /// </summary>
    public BulletPassThroughProperties friendlyPassThroughProperties;
    /// <summary>
    /// When set, a ship hit that isn't passed through does no damage and takes its own branch in
    /// handleCollision, whatever the origin.
    /// </summary>
    public bool dontDamageShipIfFriendly;
    /// <summary>
    /// Within that ship branch, suppresses the impact force on the ship.
    /// </summary>
    public bool dontImpactShipIfFriendly;
    /// <summary>
    /// Used when origin is Enemy. The next set is used for ChaoticNeutral and the friendly set
    /// above for Friendly.
    /// </summary>
    public BulletPassThroughProperties enemyPassThroughProperties;
    public BulletPassThroughProperties chaoticNeutralPassThroughProperties;

    /// <summary>
    /// Decides when the bullet destroys itself
    /// </summary>
    public CoroutineTimer lifeTimer;

    /// <summary>
    /// Decides what happens when with it collides with other objects
    /// </summary>
    public BulletVisualProperties visualProperties;
    /// <summary>
    /// Prefabs spawned at the bullet's position by triggerEffect, on a damaging hit or when the
    /// bullet's own health runs out. Spawning them also destroys the bullet.
    /// </summary>
    public GameObject[] triggerObjects;

    // Initial vector
    [NonSerialized]
    public Vector3 initialVector;
    /// <summary>
    /// Last world velocity computed by FixedUpdate. It serves as the impact direction for Straight
    /// and Homing bullets.
    /// </summary>
    [NonSerialized]
    public Vector3 approximateVelocity;

    /// <summary>
    /// Extra speed added by Reflect. Each physics step it decays by boostDamping per second until
    /// it reaches zero.
    /// </summary>
    private float accelerationBoost;

    /// <summary>
    /// The water object the bullet overlapped within its first physics steps. Hits on that object
    /// are ignored, so a bullet fired from inside water isn't stopped by it.
    /// </summary>
    private GameObject startWaterTerrainObject; // used to not destroy when inside water
    private Transform selfTransform;
    private Rigidbody selfRigidbody;
    private Transform homingTargetTransform;
    /// <summary>
    /// Optional. When present, it lets handleCollision skip contacts the tracker reports as already
    /// hit.
    /// </summary>
    private CompoundCollisionTracker compoundCollisionTracker;
    /// <summary>
    /// Set in Awake from the marker component. Only when it is true does the bullet look for a
    /// CompoundTriggerBulletTracker on what it hits.
    /// </summary>
    private bool checkForCompoundTriggerBulletTracker;
    /// <summary>
    /// Base speed in units per second, before randomization and reflection boost.
    /// </summary>
    public float speed = 15f;
    /// <summary>
    /// Upper bound, used only while acceleration is positive.
    /// </summary>
    public float maxSpeed = 20f;
    /// <summary>
    /// When false, the bullet survives hits unless destroyIfCantKill, triggerObjects or a
    /// CollisionEvent listener ends it.
    /// </summary>
    public bool destroyOnCollision = true;
    /// <summary>
    /// Cleared NumberOfJustCreatedFixedUpdates physics steps after Start.
    /// </summary>
    private bool justCreated = true;

    // Objects
    public GameObject sourceObject { get; set; }

    /// <summary>
    /// Used to determine owner of bullet. Set automatically for all non-title bullets.
    /// </summary>
    public BulletOrigin origin { get; set; }

    /// <summary>
    /// Initiates various properties
    /// </summary>
    private void Awake()
    {
        this.selfTransform = GetComponent<Transform>();
        this.selfRigidbody = GetComponent<Rigidbody>();
        this.compoundCollisionTracker = GetComponent<CompoundCollisionTracker>();

        // Only the marker's presence matters. Caching it here saves bullets without the marker a
        // tracker lookup on every hit.
        checkForCompoundTriggerBulletTracker = GetComponent<CheckForCompoundTriggerBulletTracker>() ? true : false;
    }

    /// <summary>
    /// Checks for errors to ensure everything is in order
    /// </summary>
    private void Start()
    {
        // The homingTarget setter switches movementType to Homing whenever a target is assigned.
        // So this throws only when Homing is set but no target exists at Start.
        if (movementType == MovementType.Homing && homingTarget == null)
            throw new System.ArgumentException("You must supply a valid target");

        // Unless opted out, the bullet is filed under Folder.Bullets by FolderManager.
        if (!this.dontPutInFolder)
            FolderManager.SharedInstance.PutInFolder(this.gameObject, Folder.Bullets);

        // Rotate
        if (selfTransform.up == -initialVector.normalized)
        {
            // When up is exactly opposite initialVector, FromToRotation has no unique axis, so a
            // fixed 180-degree turn about z is used instead.
            this.selfTransform.Rotate(Vector3.forward, 180);
        }
        else
        {
            // Only the z component of the rotation from up to initialVector is applied, which
            // keeps the bullet in the xy plane. For example, up (0,1,0) and initialVector (1,0,0)
            // give z 270, a clockwise quarter turn that leaves up at (1,0,0).
            this.selfTransform.Rotate(0f, 0f, Quaternion.FromToRotation(selfTransform.up, initialVector).eulerAngles.z);
        }

        // An infinite TimerDuration means the bullet lives until something else destroys it, so no
        // timer is started.
        if (!float.IsInfinity(this.lifeTimer.TimerDuration))
        {
            this.lifeTimer.Start(this.gameObject, lifeTimerFired);
        }

        // Random.Range on floats can return either end of the range.
        this.speed *= UnityEngine.Random.Range(1 - this.speedRandomizationFactor,
            1 + this.speedRandomizationFactor);

        // The lambda runs after the given number of physics steps and ends the starting-water
        // window.
        base.StartCoroutine(CoroutineUtilities.WaitForFixedUpdates(NumberOfJustCreatedFixedUpdates, () =>
        {
            this.justCreated = false;
        }));
    }

    private void OnEnable()
    {
        // RequireComponent guarantees HealthAndDamageNew exists. The handler is removed again in
        // OnDisable, so a disabled bullet doesn't react to its own death.
        GetComponent<HealthAndDamageNew>().DeathEvent += deathEventHandler;
    }

    private void OnDisable()
    {
        GetComponent<HealthAndDamageNew>().DeathEvent -= deathEventHandler;
    }

    /// <summary>
    /// Moves and rotates the bullet in predetermined fashion and checks for death of target
    /// </summary>
    private void FixedUpdate()
    {
        // While the time scale is inactive nothing changes: speed, boost, homing and spin all
        // pause.
        if (!TimeManager.timeScaleActive)
        {
            return;
        }

        // Manage speed
        if (this.acceleration > 0f && this.speed < this.maxSpeed) {
            // For example, speed 15, acceleration 10, maxSpeed 20 and a 0.02 s step add 0.2 per
            // step, reaching and clamping at 20 after 25 steps.
            this.speed += this.acceleration * Time.deltaTime;

            if (this.speed > maxSpeed)
            {
                this.speed = this.maxSpeed;
            }
        }
        else if (this.acceleration < 0f && this.speed > this.minSpeed) {
            // The mirror case for deceleration; the clamp keeps speed from dropping below
            // minSpeed.
            this.speed += this.acceleration * Time.deltaTime;

            if (this.speed < this.minSpeed)
            {
                this.speed = this.minSpeed;
            }
        }

        // Unity's overloaded == reports a destroyed target as null. Assigning null through the
        // setter switches the bullet to Straight, and it resumes moving on the next step.
        if (this.movementType == MovementType.Homing && this.homingTarget == null) {
            this.homingTarget = null;
            return;
        }

        if (this.accelerationBoost > 0f)
        {
            // The boost falls linearly; a boost of 5 with boostDamping 10 reaches zero after 0.5
            // s.
            this.accelerationBoost -= this.reflectionProperties.boostDamping * TimeManager.fixedDeltaTime;
            if (this.accelerationBoost < 0f)
            {
                this.accelerationBoost = 0f;
            }
        }

        // Set velocity
        if (this.movementType == MovementType.Straight)
        {
            // Moves along the bullet's current up axis. MovePosition carries the rigidbody to the
            // new point during the physics update.
            var velocity = this.selfTransform.up * (this.speed + this.accelerationBoost);
            this.approximateVelocity = velocity;

            Vector3 towardTarget = velocity * TimeManager.fixedDeltaTime;
            Vector3 newPosition = this.selfRigidbody.position + towardTarget;
            this.selfRigidbody.MovePosition(newPosition);
        }
        else if (this.movementType == MovementType.Homing) {
            //Head towards target
            if (homingMaxRotation > 0f && this.homingRotationGrowth != 0f) {
                // Growth applies only while the limit is above zero, so once a negative growth
                // drives it to 0 the bullet stops turning for good. For example, 0.15 with growth
                // -0.3 reaches 0 after 0.5 s.
                homingMaxRotation += homingRotationGrowth * Time.deltaTime;
                if (homingMaxRotation < 0f)
                {
                    homingMaxRotation = 0f;
                }
            }

            // delta rotation
            var positionDelta = homingTargetTransform.position - selfTransform.position;

            var oldVector = this.selfTransform.up; // normalized
            // The turn per step is homingMaxRotation degrees, scaled by the ratio of the actual
            // step to GameManager.FixedTimeStep, converted to radians and capped at one full turn
            // either way. With equal steps and a limit of 0.15, the bullet turns at most 0.15
            // degrees per step. Both inputs are unit vectors, so the infinite magnitude limit
            // leaves the result unit length.
            var newVector = Vector3.RotateTowards(oldVector, positionDelta.normalized,
                // Radians per iteration
                Mathf.Clamp(this.homingMaxRotation * TimeManager.fixedDeltaTime
                    / GameManager.FixedTimeStep * Mathf.Deg2Rad,
                -2f * Mathf.PI, 2f * Mathf.PI),
                float.PositiveInfinity);

            // Applied as a z-only rotation so the bullet keeps facing within the xy plane.
            this.selfTransform.Rotate(0f, 0f, Quaternion.FromToRotation(oldVector, newVector).eulerAngles.z);

            // Compute velocity
            var velocity = Vector3.up * (this.speed + this.accelerationBoost);
            // approximateVelocity uses the world up axis. velocity stays in local space because
            // Translate below defaults to the bullet's own space, so both point the same way.
            this.approximateVelocity = this.selfTransform.up * (this.speed + this.accelerationBoost);

            // Only x and y are passed to Translate, so the bullet's z stays fixed.
            var translateVector = velocity * TimeManager.fixedDeltaTime;

            // Move
            this.selfTransform.Translate(translateVector.x, translateVector.y, 0f);
        }

        // Spins the optional visual plane at rotation degrees per second; the bullet's own
        // transform is not rotated.
        if (rotationProperties.rotation > 0f && rotationProperties.rotationPlane != null) {
            rotationProperties.rotationPlane.transform.Rotate(new Vector3(0f, 0f, rotationProperties.rotation * TimeManager.fixedDeltaTime));
        }
    }

    /// <summary>
    /// Destroys itself when colliding with another object
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerEnter(Collider other)
    {
        // Water is recorded only during the first physics steps; a water area entered later is
        // treated as a normal hit.
        if (other.CompareTag("WaterTerrain") && this.justCreated)
            this.startWaterTerrainObject = other.gameObject;

        // Effects come first and run only on enter. A Stay bullet therefore shows one effect per
        // contact while damaging on every step.
        this.handleCollisionParticles(other);

        if (this.damageType == DamageType.Enter)
        {
            this.handleCollision(other);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // Stay damage pauses with the time scale, just like movement.
        if (this.damageType == DamageType.Stay && TimeManager.timeScaleActive)
        {
            this.handleCollision(other);
        }
    }

    /// <summary>
    /// Filters run in order: the shooter, contacts already hit, contacts ignored by the tracker,
    /// then the bullet's own or pass-through water. After that, the tag checks pick the absorbing
    /// ship branch, the damaging branch, or nothing for unlisted tags.
    /// </summary>
    private void handleCollision(Collider other)
    {
        // Check for source object
        if (other.gameObject == this.sourceObject)
            return;

        // Compound collision tracking
        if (this.compoundCollisionTracker != null)
        {
            bool alreadyHit;
            // RegisterTrigger reports through alreadyHit whether this contact was already counted,
            // and such contacts are skipped.
            this.compoundCollisionTracker.RegisterTrigger(other, out alreadyHit);
            if (alreadyHit)
                return;
        }

        // Bullet collision on compound object
        if (this.checkForCompoundTriggerBulletTracker)
        {
            if (other.attachedRigidbody != null)
            {
                CompoundTriggerBulletTracker compoundTriggerBulletTracker;
                // A tracker on the hit object's rigidbody can veto this bullet.
                if (other.attachedRigidbody.GetComponent<CompoundTriggerBulletTracker>(out compoundTriggerBulletTracker)
                    && compoundTriggerBulletTracker.ShouldIgnore(this.gameObject))
                    return;
            }
        }

        if (other.CompareTag("WaterTerrain"))
        {
            if (this.startWaterTerrainObject == other.gameObject || this.passThroughWater)
            {
                return;
            }
        }

        var passThrough = this.passThroughProperties;
        // This branch only absorbs the bullet: no damage, no CollisionEvent and no reflection.
        if (other.CompareTag("ShipHitSphere") && !passThrough.ship && this.dontDamageShipIfFriendly)
        {
            if (!this.dontImpactShipIfFriendly)
            {
                // Placing this here so if the player's stat changes, the bullet will update
                var health = other.GetAttachedHealthAndDamage();

                // Moving bullets push along their velocity; other bullets push along the line from
                // the bullet's position to the hit object's position.
                var impactVector = movementType == MovementType.Homing || movementType == MovementType.Straight ?
                    approximateVelocity : other.transform.position - this.selfTransform.position;

                health.Impact(this.impactForce, impactVector);
            }

            // A bullet survives an absorbed hit only when both destroy flags are false.
            if (this.destroyOnCollision || this.destroyIfCantKill)
            {
                this.DestroyBullet();
            }
        }
        else if (other.CompareTag("ShipHitSphere") && !passThrough.ship ||
            other.CompareTag("ShipExtension") && !passThrough.shipExtensions ||
            other.CompareTag("Enemy") && !passThrough.enemies ||
            other.CompareTag("Friend") && !passThrough.friends ||
            other.CompareTag("Shield") && !passThrough.shields ||
            other.CompareTag("Bullet") && (!passThrough.solidBullets && other.GetComponent<BulletController>().solid) ||
            other.CompareTag("PlanetProp") && !passThrough.props ||
            other.CompareTag("Asteroid") && !passThrough.asteroids ||
            other.CompareTag("Terrain") && !passThrough.terrain ||
            other.CompareTag("WaterTerrain"))
        {
            // Update
            if (other.CompareTag("ShipHitSphere") && this.cameraShakeOnStayDamage)
            {
                UnityEngine.GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(CameraShakeAnimationType.Crash);
            }

            // Won't call this for enemy collider
            // Could get it from source object, but, that wouldn't be particularly useful now would it?
            var health = other.GetAttachedHealthAndDamage();

            // Reaching here means one of three things: the hit object carried a listed tag whose
            // pass-through flag is off, it was a solid bullet while solidBullets is off, or it was
            // water that passed the filters above. Reflection needs a reflectable bullet, a
            // reflector target and a name not excluded; shields must also pass the shield
            // exclusion.
            if (this.reflectionProperties.reflectable && health.reflectionProperties.reflector
                && !excludedFromAllReflection() && (!other.CompareTag("Shield") || !excludedFromShieldReflection()))
            {
                // Raised before Reflect so listeners such as ChangeBulletDamageOnReflection can
                // change damage first. Reflect's minimum-damage check then sees the new value.
                if (this.CollisionEvent != null)
                {
                    // Needs to notify the object as well so the bullet effect can be cached
                    this.CollisionEvent(this.gameObject, new BulletCollisionEventArgs(other.gameObject, BulletCollisionEventArgs.CollisionType.Reflected));
                }

                // Perform reflection logic
                this.Reflect(other);
            }
            else if (health.isInvincible)
            {
                // DestroyBulletOnTerrainCollision listens for this Invincible event to remove
                // bullets that hit terrain.
                if (this.CollisionEvent != null)
                {
                    // Needs to notify the object as well so the bullet effect can be cached
                    this.CollisionEvent(this.gameObject, new BulletCollisionEventArgs(other.gameObject, BulletCollisionEventArgs.CollisionType.Invincible));
                }

                // Destroy bullets
                if (this.destroyOnCollision || this.destroyIfCantKill)
                {
                    this.DestroyBullet();
                }
            }
            else
            {
                // This stops the bullet from dealing all damage if it would destroy on damage
                bool destroyAfterDamage = false;

                if (this.CollisionEvent != null)
                {
                    // Needs to notify the object as well so the bullet effect can be cached
                    this.CollisionEvent(this.gameObject, new BulletCollisionEventArgs(other.gameObject, BulletCollisionEventArgs.CollisionType.Normal));
                }

                // Asteroids only take damage. They get no impact, no status effect and no
                // destroyIfCantKill check.
                if (other.CompareTag("Asteroid"))
                {
                    // Set health
                    health.Damage(this.damage, this.gameObject);
                }
                else
                {
                    // Determine if it will destroy
                    if (health.health > this.damage && this.destroyIfCantKill)
                    {
                        // Checked before Damage lowers health. Health 30 against damage 10 flags
                        // destruction, while health 5 is a kill and leaves the decision to
                        // destroyOnCollision.
                        destroyAfterDamage = true;
                    }

                    // Set health
                    health.Damage(this.damage, this.gameObject);

                    // Set impact
                    var impactVector = movementType == MovementType.Homing || movementType == MovementType.Straight ?
                        approximateVelocity : other.transform.position - this.selfTransform.position;

                    health.Impact(this.impactForce, impactVector);

                    // This is StatusEffect()
                    health.StatusEffect();
                }

                // Create the effect damage
                if (this.triggerObjects != null && this.triggerObjects.Length > 0)
                {
                    // triggerEffect destroys the bullet itself, so a bullet with triggerObjects
                    // ends here even when destroyOnCollision is false.
                    this.triggerEffect();
                }

                // Destroy bullets
                if (this.destroyOnCollision || destroyAfterDamage)
                {
                    this.DestroyBullet();
                }
            }
        }
    }

    /// <summary>
    /// Picks the hit effect using the same filters and tag list as handleCollision, without the
    /// compound hit tracker or the passThroughWater check. So it still runs for bullets that cross
    /// water.
    /// </summary>
    private void handleCollisionParticles(Collider other)
    {
        // Check for source object
        if (other.gameObject == this.sourceObject)
            return;

        // Bullet collision on compound object
        if (this.checkForCompoundTriggerBulletTracker)
        {
            if (other.attachedRigidbody != null)
            {
                CompoundTriggerBulletTracker compoundTriggerBulletTracker;
                if (other.attachedRigidbody.GetComponent<CompoundTriggerBulletTracker>(out compoundTriggerBulletTracker)
                    && compoundTriggerBulletTracker.ShouldIgnore(this.gameObject))
                    return;
            }
        }

        if (other.CompareTag("WaterTerrain"))
        {
            if (this.startWaterTerrainObject == other.gameObject)
            {
                return;
            }
        }

        var passThrough = this.passThroughProperties;
        if (other.CompareTag("ShipHitSphere") && !passThrough.ship && this.dontDamageShipIfFriendly)
        {
            // Absorbed ship hits prefer the shield effect and fall back to the invincible one;
            // showBulletHit ignores a null prefab.
            var bulletHitPrefab = this.visualProperties.bulletHitShield != null ?
                this.visualProperties.bulletHitShield : this.visualProperties.bulletHitInvincible;
            this.showBulletHit(bulletHitPrefab);
        }
        else if (other.CompareTag("ShipHitSphere") && !passThrough.ship ||
            other.CompareTag("ShipExtension") && !passThrough.shipExtensions ||
            other.CompareTag("Shield") && !passThrough.shields ||
            other.CompareTag("Enemy") && !passThrough.enemies ||
            other.CompareTag("Friend") && !passThrough.friends ||
            other.CompareTag("Bullet") && (!passThrough.solidBullets && other.GetComponent<BulletController>().solid) ||
            other.CompareTag("PlanetProp") && !passThrough.props ||
            other.CompareTag("Asteroid") && !passThrough.asteroids ||
            other.CompareTag("Terrain") && !passThrough.terrain ||
            other.CompareTag("WaterTerrain"))
        {
            // Won't call this for enemy collider
            // Could get it from source object, but, that wouldn't be particularly useful now would it?
            var health = other.GetAttachedHealthAndDamage();

            // Same reflection test as handleCollision, so the effect matches what the damage path
            // will do.
            if (this.reflectionProperties.reflectable && health.reflectionProperties.reflector
                && !excludedFromAllReflection() && (!other.CompareTag("Shield") || !excludedFromShieldReflection()))
            {
                // The shield effect is preferred over the invincible one. For a Shield with a
                // ShieldCollider on its rigidbody, the shield's own hit sound replaces the
                // effect's sound.
                if (this.visualProperties.bulletHitShield != null)
                {
                    if (other.CompareTag("Shield") && other.attachedRigidbody.GetComponent<ShieldCollider>() != null)
                    {
                        this.showBulletHit(visualProperties.bulletHitShield, health.GetComponent<ShieldCollider>().audioHitPrefab);
                    }
                    else
                    {
                        this.showBulletHit(visualProperties.bulletHitShield);
                    }
                }
                else if (this.visualProperties.bulletHitInvincible != null)
                {
                    if (other.CompareTag("Shield") && other.attachedRigidbody.GetComponent<ShieldCollider>() != null)
                    {
                        this.showBulletHit(visualProperties.bulletHitInvincible, health.GetComponent<ShieldCollider>().audioHitPrefab);
                    }
                    else
                    {
                        this.showBulletHit(visualProperties.bulletHitInvincible);
                    }
                }
            }
            else if (health.isInvincible)
            {
                IBulletHitProvider bulletHitProvider;
                // Water that provides its own hit effect creates it in place of the bullet's
                // prefabs.
                if (other.CompareTag("WaterTerrain") && other.GetInterface<IBulletHitProvider>(out bulletHitProvider))
                {
                    bulletHitProvider.CreateBulletHit(this, this.gameObject);
                }
                else
                {
                    // Shields and enemies use the shield effect when one is set and stop there.
                    // Otherwise, and for all other invincible targets, the invincible effect is
                    // used.
                    if (other.CompareTag("Shield") || other.CompareTag("Enemy"))
                    {
                        if (this.visualProperties.bulletHitShield != null)
                        {
                            if (other.CompareTag("Shield") && other.attachedRigidbody.GetComponent<ShieldCollider>() != null)
                            {
                                this.showBulletHit(visualProperties.bulletHitShield, health.GetComponent<ShieldCollider>().audioHitPrefab);
                            }
                            else
                            {
                                this.showBulletHit(visualProperties.bulletHitShield);
                            }
                            return;
                        }
                    }
                    if (this.visualProperties.bulletHitInvincible != null)
                    {
                        if (other.CompareTag("Shield") && other.attachedRigidbody.GetComponent<ShieldCollider>() != null)
                        {
                            this.showBulletHit(visualProperties.bulletHitInvincible, health.GetComponent<ShieldCollider>().audioHitPrefab);
                        }
                        else
                        {
                            this.showBulletHit(visualProperties.bulletHitInvincible);
                        }
                    }
                }
            }
            else
            {
                // A provider on the hit object overrides every prefab. Without one, tag-specific
                // effects are tried before the generic bulletHit.
                var bullethit = other.GetInterface<IBulletHitProvider>();
                if (bullethit != null)
                {
                    bullethit.CreateBulletHit(this, this.gameObject);
                }

                else if (other.CompareTag("Terrain") && this.visualProperties.bulletHitInvincible != null)
                {
                    this.showBulletHit(visualProperties.bulletHitInvincible);
                }
                else if (other.CompareTag("Asteroid") && visualProperties.bulletHitAsteroid != null)
                {
                    this.showBulletHit(visualProperties.bulletHitAsteroid);
                }
                else if (other.CompareTag("Friend") && this.visualProperties.bulletHitFriend != null)
                {
                    this.showBulletHit(visualProperties.bulletHitFriend);
                }
                // Everything else
                else if (this.visualProperties.bulletHit != null)
                {
                    this.showBulletHit(visualProperties.bulletHit);
                }
            }
        }
    }

    /// <summary>
    /// Applies any special objects that should be called when bullet is destroyed on impact
    /// </summary>
    private void triggerEffect()
    {
        // Each trigger object spawns unrotated at the bullet's position.
        foreach (var triggerObject in this.triggerObjects)
        {
            GameObject.Instantiate(triggerObject, this.selfTransform.position, Quaternion.identity);
        }

        this.DestroyBullet();
    }

    /// <summary>
    /// Called from handleCollision right after the Reflected event. It turns the bullet around and
    /// may change its side, damage and movement, duplicate it or replace it.
    /// </summary>
    public void Reflect(Collider reflectorCollider)
    {
        // Set reflection properties
        this.sourceObject = null;
        // Clearing the shooter lets the reflected bullet hit whoever fired it.
        this.accelerationBoost = this.reflectionProperties.reflectionBoost;

        // Set from reflector instead
        var reflector = reflectorCollider.GetAttachedHealthAndDamage();

        // Change origin of bullet on reflection
        if (this.reflectionProperties.changeOriginOnReflaction)
        {
            // Switch between friendly and enemy
            if (origin == BulletOrigin.Enemy && reflector.reflectionProperties.reflectedBulletType == BulletOrigin.Friendly)
            {
                // The origin changes only when the reflector names a different side. Enemy becomes
                // Friendly, Friendly becomes Enemy, and either neutral type is adopted from any
                // origin; every other combination keeps the origin.
                origin = BulletOrigin.Friendly;
            } 
            else if (origin == BulletOrigin.Friendly && reflector.reflectionProperties.reflectedBulletType == BulletOrigin.Enemy)
            {
                origin = BulletOrigin.Enemy;
            }
            // Move to TrueNeutral
            else if (reflector.reflectionProperties.reflectedBulletType == BulletOrigin.TrueNeutral)
            {
                origin = BulletOrigin.TrueNeutral;
            }
            // Move to ChaoticNeutral
            else if (reflector.reflectionProperties.reflectedBulletType == BulletOrigin.ChaoticNeutral)
            {
                origin = BulletOrigin.ChaoticNeutral;
            }
        }

        // Product of events - the bullet can no longer target an object
        if (movementType == MovementType.Homing)
        {
            // A reflected bullet no longer homes. movementType is set directly, so homingTarget
            // keeps its value.
            movementType = MovementType.Straight;
        }

        // Update damage if applicable. New damage should not be greater than the original bullet.
        if (this.damage > 0 && reflector.reflectionProperties.changeDamageOnReflection)
        {
            // Damage is only ever raised to the reflector's minimum, never lowered, and
            // zero-damage bullets are left alone. For example, damage 5 against a minimum of 10
            // takes the reflector's amount.
            var minDamage = reflector.reflectionProperties.reflectedBulletMinimumDamageAmount == DamageAmount.Custom ?
                reflector.reflectionProperties.reflectedBulletMinimumCustomDamage
                : HealthAndDamageNew.DamageForDamageAmount(reflector.reflectionProperties.reflectedBulletMinimumDamageAmount);

            if (this.damage < minDamage)
            {
                // Copy damage amounts
                this.damageAmount = reflector.reflectionProperties.reflectedBulletMinimumDamageAmount;
                this.customDamage = reflector.reflectionProperties.reflectedBulletMinimumCustomDamage;
            }
        }

        // Update angle =========================================

        var vectorToOldTarget = this.selfTransform.up;
        // Stays zero when no reflection type matches or the ship is missing or inactive, leaving
        // the direction unchanged.
        float rotationDelta = 0;

        if (reflector.reflectionProperties.reflectionType == ReflectionProperties.ReflectionType.AwayFromShip)
        {
            var ship = GameObject.FindWithTag("Ship");
            if (ship != null && ship.activeSelf) // Avoid a second explosion
            {
                var vectorToShip = this.selfTransform.position - ship.transform.position;
                // Signed angle from up to the desired direction. The sign of the 2D cross product
                // gives the turn direction, and Mathf.Sign returns 1 for 0. For example, up (0,1)
                // with a desired direction of (-1,0) gives 90 degrees and a cross product of 1, so
                // the bullet turns +90 about z and faces (-1,0).
                rotationDelta = Vector3.Angle(vectorToOldTarget, vectorToShip)
                    * Mathf.Sign(vectorToOldTarget.x * vectorToShip.y - vectorToOldTarget.y * vectorToShip.x);
            }
        }
        else if (reflector.reflectionProperties.reflectionType == ReflectionProperties.ReflectionType.ToShip)
        {
            var ship = GameObject.FindWithTag("Ship");
            if (ship != null && ship.activeSelf) // Avoid a second explosion
            {
                // Same computation, but pointing toward the ship instead of away.
                var vectorToShip = ship.transform.position - this.selfTransform.position;
                rotationDelta = Vector3.Angle(vectorToOldTarget, vectorToShip)
                    * Mathf.Sign(vectorToOldTarget.x * vectorToShip.y - vectorToOldTarget.y * vectorToShip.x);
            }
        }
        else if (reflector.reflectionProperties.reflectionType == ReflectionProperties.ReflectionType.AwayFromCollider)
        {
            // Points away from the center of the reflector collider's bounds.
            var vectorToObjectCenter = this.selfTransform.position - reflectorCollider.bounds.center;
            rotationDelta = Vector3.Angle(vectorToOldTarget, vectorToObjectCenter)
                * Mathf.Sign(vectorToOldTarget.x * vectorToObjectCenter.y - vectorToOldTarget.y * vectorToObjectCenter.x);
        }
        else if (reflector.reflectionProperties.reflectionType == ReflectionProperties.ReflectionType.AwayFromCustomObject)
        {
            var customCenter = reflector.reflectionProperties.customObjectTransform.position;
            customCenter.z = 0; // Force no z angle
            var vectorToObjectCenter = this.selfTransform.position - customCenter;

            // Vectors are in Unity (x right, y up, z away from you)
            // Opposite direction to point away from center of custom object

            float angle = Vector3.Angle(vectorToOldTarget, vectorToObjectCenter);
            // The sign of the 2D cross product tells which side the center lies on, so this turn
            // can go either way.
            if (vectorToOldTarget.x * vectorToObjectCenter.y < vectorToOldTarget.y * vectorToObjectCenter.x)
            {
                angle *= -1f;
            }

            // Use angle to rotate same as if there were a specific object
            rotationDelta = angle;
        }

        // A single z rotation applies whichever direction was chosen above.
        selfTransform.Rotate(0f, 0f, rotationDelta);

        // Check for duplicates of the bullet and spawn them at random angles
        if (reflector.reflectionProperties.numberOfDuplicates > 0 && this.reflectionProperties.allowDuplication)
        {
            // Each duplicate is cloned from this object as it stands now. It is then slowed, given
            // this origin, forced to Straight and barred from duplicating again.
            for (int i = 0; i < reflector.reflectionProperties.numberOfDuplicates; i ++)
            {
                var go = (GameObject.Instantiate(this.gameObject, selfTransform.position, selfTransform.rotation) as GameObject);
                go.transform.Translate(selfTransform.forward * BulletController.ReflectionCopyForwardOffset
                    + selfTransform.right * MathUtilities.RandomPositiveNegative() * BulletController.ReflectionCopySideOffset);

                // Speed adjust
                var script = go.GetComponent<BulletController>();
                script.speed = this.speed * BulletController.ReflectionCopySpeedFactor;
                script.origin = this.origin;
                script.movementType = MovementType.Straight;
                script.reflectionProperties.allowDuplication = false;
            }

            if (reflector.reflectionProperties.duplicationParticlesPrefab != null)
                GameObject.Instantiate(reflector.reflectionProperties.duplicationParticlesPrefab, selfTransform.position, Quaternion.identity);

            // Clearing the flag means this bullet can duplicate only once.
            this.reflectionProperties.allowDuplication = false;
        }

        // Check for a custom reflected bullet and just change this one to the custom one

        if (reflector.reflectionProperties.customReflectedBullet != null)
        {
            // The replacement inherits position, rotation and origin, and this bullet is then
            // destroyed.
            var go = (GameObject.Instantiate(reflector.reflectionProperties.customReflectedBullet
                , selfTransform.position, selfTransform.rotation) as GameObject);
            // Need some essential properties to be set
            go.GetComponent<BulletController>().origin = this.origin;

            this.DestroyBullet();
        }
    }

    /// <summary>
    /// Destroys itself if timer jumpstarts.
    /// </summary>
    private void lifeTimerFired()
    {
        // The life timer ends the bullet through the same path as every other destruction.
        this.DestroyBullet();
    }

    private void deathEventHandler(GameObject sender, DeathEventArgs eventArgs)
    {
        // A bullet destroyed by damage fires its triggerObjects, which also destroys it.
        if (this.triggerObjects != null && this.triggerObjects.Length > 0)
        {
            this.triggerEffect();
        }
    }

    /// <summary>
    /// The only place that raises BulletWillBeDestroyedEvent. Destroy takes effect at the end of
    /// the frame, so listeners still see a live object.
    /// </summary>
    public void DestroyBullet()
    {
        if (this.BulletWillBeDestroyedEvent != null)
        {
            this.BulletWillBeDestroyedEvent(this.gameObject);
        }

        GameObject.Destroy(gameObject);
    }

    private bool excludedFromAllReflection()
    {
        // Matched by substring, so clones whose names gain a suffix still match.
        if (this.gameObject.name.Contains("Yamato"))
            return true;

        return false;
    }

    private bool excludedFromShieldReflection()
    {
        // Substring match as above, but it only blocks reflection off shields.
        if (this.gameObject.name.Contains("Spikeball"))
            return true;

        return false;
    }

    private void showBulletHit(GameObject bulletHitPrefab)
    {
        this.showBulletHit(bulletHitPrefab, null);
    }

    private void showBulletHit(GameObject bulletHitPrefab, GameObject audioOverridePrefab)
    {
        // A missing prefab shows nothing, which lets callers pass unset visual slots.
        if (bulletHitPrefab == null)
            return;

        // Spawned 3 units further along z than the bullet, using the bullet's rotation.
        var go = (GameObject.Instantiate(bulletHitPrefab, this.selfTransform.position + Vector3.forward * 3f, this.selfTransform.rotation) as GameObject);
        // Extension
        if (audioOverridePrefab != null)
        {
            AudioSource source;
            // The prefab's own audio is stopped so that only the override plays. The override
            // spawns at the bullet's position without rotation.
            if (go.GetComponent(out source))
                source.Stop();

            GameObject.Instantiate(audioOverridePrefab, this.selfTransform.position, Quaternion.identity);
        }
    }


    /// <summary>
    /// Custom uses customDamage; every other level comes from HealthAndDamageNew's lookup.
    /// </summary>
    public float damage { get { return this.damageAmount == DamageAmount.Custom ? customDamage :
            HealthAndDamageNew.DamageForDamageAmount(this.damageAmount);
        } }

    private BulletPassThroughProperties passThroughProperties
    {
        get
        {
            if (this.origin == BulletOrigin.Friendly)
                return this.friendlyPassThroughProperties;

            if (this.origin == BulletOrigin.Enemy)
                return this.enemyPassThroughProperties;

            if (this.origin == BulletOrigin.ChaoticNeutral)
                return this.chaoticNeutralPassThroughProperties;

            // TrueNeutral, and any origin not matched above, gets a fresh instance built with true
            // on each call.
            return new BulletPassThroughProperties(true); // Last fallback
        }
    }


    public GameObject homingTarget
    {
        get { return _homingTarget; }
        // Assigning a target switches the bullet to Homing, and assigning null switches it to
        // Straight, even from None.
        set { if (value != null)
            {
                homingTargetTransform = value.transform;
                _homingTarget = value;
                movementType = BulletController.MovementType.Homing;
            }
            else
            {
                homingTargetTransform = null;
                _homingTarget = null;
                movementType = BulletController.MovementType.Straight;
            }
        }
    }
}
