/*
 * Pushes enemies away from this trigger's centre on every physics step. OnTriggerEnter records an
 * enemy-tagged collider with its health component, but only if its enemy controller exists and
 * none of its ignore flags match this pusher. The ship and asteroid flags are checked only when
 * isShip or isAsteroid is set. OnTriggerExit forgets the collider, and FixedUpdate applies an
 * acceleration-mode impact to each tracked collider. Subclasses can change the strength by
 * overriding internalPushForce.
 */
using System.Collections.Generic;
using UnityEngine;

// Script added to trigger to push nearby enemies away.
public class EnemyPusher : MonoBehaviour {
    private static readonly string EnemyTag = "Enemy";
    private static readonly float DefaultPushForce = 30;

    public bool isShip;
    public bool isAsteroid;

    /// <summary>
    /// Maps each tracked enemy collider to the health component whose Impact receives the push.
    /// </summary>
    private Dictionary<Collider, HealthAndDamageNew> colliders;
    /// <summary>
    /// Holds destroyed colliders found during iteration, because the dictionary cannot be changed
    /// while its keys are being enumerated.
    /// </summary>
    private Queue<Collider> collidersToRemove;

    void Awake() {
        colliders = new Dictionary<Collider, HealthAndDamageNew>();
        collidersToRemove = new Queue<Collider>();
    }

    void OnTriggerEnter(Collider other) {
        if (other.CompareTag(EnemyTag)) {
            EnemyController enemyController = other.GetAttachedEnemyController();
            if (enemyController != null && !enemyController.ignoreEnemyPusher) {
                if (!isShip || !enemyController.ignoreShipEnemyPusher) {
                    if (!isAsteroid || !enemyController.ignoreAsteroidEnemyPusher) {
                        HealthAndDamageNew healthAndDamage = other.GetAttachedHealthAndDamage();
                        colliders.Add(other, healthAndDamage);
                    }
                }
            }
        }
    }

    void OnTriggerExit(Collider other) {
        if (colliders.ContainsKey(other)) {
            colliders.Remove(other);
        }
    }

    void FixedUpdate() {
        if (colliders.Count > 0) {
            foreach (Collider currentCollider in colliders.Keys) {
                // Unity reports a destroyed collider as equal to null, so enemies destroyed inside
                // the trigger, which never raise OnTriggerExit, are cleaned up here.
                if (currentCollider == null) {
                    collidersToRemove.Enqueue(currentCollider);
                }
                else {
                    // The direction runs from this object's position to the enemy's, so the enemy
                    // is pushed outward.
                    colliders[currentCollider].Impact(internalPushForce,
                                                      currentCollider.transform.position - transform.position,
                                                      false,
                                                      ForceMode.Acceleration,
                                                      gameObject,
                                                      null);
                }
            }
            // Removal happens only after the foreach ends, which avoids modifying the collection
            // it is enumerating.
            while (collidersToRemove.Count > 0) {
                colliders.Remove(collidersToRemove.Dequeue());
            }
        }
    }
    
    protected virtual float internalPushForce {
        get { return DefaultPushForce; }
    }
}
