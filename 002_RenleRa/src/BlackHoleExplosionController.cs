/*
 * Drives the black hole's explosion: a trigger sphere whose radius grows every physics step until
 * it reaches maximumScale, then destroys its object. While growing it pushes away the ship once,
 * and enemies and asteroids on every entry, and sends enemy or neutral bullets flying outward as
 * neutral bullets. Hitting the ship enlarges both the radius and the limit, so the explosion lasts
 * longer.
 */
using UnityEngine;
using System.Collections;

public class BlackHoleExplosionController : MonoBehaviour
{
    #region Exposed Properties

    public float growthSpeed;
    public float maximumScale;
    public float shipImpactForce;
    public float enemyImpactForce;
    public float asteroidImpactForce;
    public float bulletImpactSpeed;
    public float shipImpactRadiusExpansion;
    /// <summary>
    /// Keeps the ship from being pushed more than once by one explosion.
    /// </summary>
    private bool impactedShip = false;

    #endregion
    #region MonoBehaviour Messages

    private void Awake()
    {
        selfTransform = GetComponent<Transform>();
        sphereCollider = GetComponent<SphereCollider>();
    }

    private void Start()
    {
        ship = GameObject.FindWithTag("Ship");
        if (ship.NotNullAndActive())
        {
            shipTransform = ship.GetComponent<Transform>();
        }
        StartCoroutine(grow());
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("ShipHitSphere") && !impactedShip)
        {
            if (ship.NotNullAndActive())
            {
                other.GetAttachedHealthAndDamage().Impact(shipImpactForce, shipTransform.position - selfTransform.position, true, ForceMode.VelocityChange);
                sphereCollider.radius += shipImpactRadiusExpansion;
                // Raising the limit as well as the radius keeps the gap between them, so the
                // explosion does not stop early.
                maximumScale += shipImpactRadiusExpansion;
                impactedShip = true;
            }
        }
        if (other.CompareTag("Enemy"))
        {
            other.GetAttachedHealthAndDamage().Impact(enemyImpactForce, other.transform.position - selfTransform.position, true, ForceMode.VelocityChange);
            EnemyController ec = other.GetComponent<EnemyController>();
            if (ec != null)
            {
                ec.Wobble();
            }
        }
        if (other.CompareTag("Asteroid"))
        {
            other.GetAttachedHealthAndDamage().Impact(asteroidImpactForce, other.transform.position - selfTransform.position, true, ForceMode.VelocityChange);
        }
        if (other.CompareTag("Bullet"))
        {
            BulletController bc = other.GetComponent<BulletController>();
            if (bc != null)
            {
                if (bc.origin == BulletController.BulletOrigin.Enemy || bc.origin == BulletController.BulletOrigin.ChaoticNeutral)
                {
                    Vector3 direction = other.transform.position - transform.position;
                    // Turns the bullet about z by the angle that brings its up axis onto the
                    // outward direction from the centre.
                    other.transform.Rotate(0f, 0f, Quaternion.FromToRotation(other.transform.up, direction).eulerAngles.z);
                    bc.maxSpeed = bulletImpactSpeed;
                    bc.speed = bulletImpactSpeed;
                    // Marking it neutral means it counts as neither the player's nor an enemy's
                    // bullet afterwards.
                    bc.origin = BulletController.BulletOrigin.ChaoticNeutral;
                }
            }
        }
    }

    #endregion
    #region Private

    private Transform selfTransform;
    private GameObject ship;
    private Transform shipTransform;
    private SphereCollider sphereCollider;

    #endregion

    #region Private Methods

    /// <summary>
    /// Grows after each fixed step by growthSpeed times the fixed step time: at speed 10 and a step
    /// of 0.02 the radius gains 0.2 per step, so going from 1 to 5 takes 20 steps.
    /// </summary>
    private IEnumerator grow()
    {
        while (sphereCollider.radius < maximumScale)
        {
            yield return new WaitForFixedUpdate();
            sphereCollider.radius += growthSpeed * TimeManager.fixedDeltaTime;
        }
        Destroy(gameObject);
    }

    #endregion
}
