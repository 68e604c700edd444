/*
 * Keeps a homing bullet supplied with a target. Whenever BulletController has no target, or an
 * inactive one, Update starts a search coroutine; the searching flag stops searches from
 * overlapping. A search collects colliders on the EnemyShip, Bullet and AsteroidCollider layers
 * inside a sphere and picks the one nearest the bullet that no rule excludes. A found target is
 * assigned at once and may get a reticule after a random delay. A failed search waits
 * waitTimeBetweenSearches before another can start.
 */
using UnityEngine;
using System.Collections;

public class HomingBulletEnemyTargeter : MonoBehaviour

    {
        public float waitTimeBetweenSearches;

        public float searchSphereRadius;

        public bool searchSphereInFrontOfBullet = true;

        public GameObject[] ignoredObjects;

        public GameObject targetAcquiredReticulePrefab;

        public Rangef targetAcquiredReticuleDelayRange;

        private BulletController bulletController;

        private bool searching;

        private void Awake()
        {
            bulletController = GetComponent<BulletController>();
        }

        private void Update()
        {
            if ( !searching )
            {
                var target = bulletController.homingTarget;
                if (!target || !target.activeSelf)
                {
                    StartCoroutine(searchForNewTarget());
                }
            }
        }

        private IEnumerator searchForNewTarget()
        {
            searching = true;

            // One bit per named layer, ORed together so that OverlapSphere returns colliders on
            // any of the three layers.
            int layerMask =
                (1 << LayerMask.NameToLayer("EnemyShip")) |
                (1 << LayerMask.NameToLayer("Bullet")) |
                (1 << LayerMask.NameToLayer("AsteroidCollider"));

            // The sphere can be centred one radius ahead along transform.up so its back edge
            // touches the bullet; for example, radius 5 at the origin covers 0 to 10 along up.
            var sphereCenter = searchSphereInFrontOfBullet ? transform.position + transform.up * searchSphereRadius : transform.position;
            var bulletPosition = transform.position;
            // Starting at infinity means the first collider that passes the ignore checks is
            // always taken.
            float lowestSqrDistance = float.PositiveInfinity;
            GameObject newTarget = null;

            foreach (var collider in Physics.OverlapSphere(sphereCenter, searchSphereRadius, layerMask))
            {
                // The distance is measured from the bullet, not from the sphere centre.
                var sqrDistance = (bulletPosition - collider.transform.position).sqrMagnitude;
                // Only a collider nearer than the best so far is checked against the ignore rules.
                if (sqrDistance < lowestSqrDistance)
                {
                    // Ignore any ships or shields that we don't like.
                    bool ignore = false;
                    foreach (var ignoredObject in ignoredObjects)
                    {
                        // Names are compared, not references, so any collider whose GetCleanName
                        // equals a listed object's name is skipped.
                        var colliderName = collider.GetCleanName();
                        var ignoredObjectName = ignoredObject.name;
                        if (colliderName == ignoredObjectName)
                        {
                            ignore = true;
                            break;
                        }
                    }
                            
                    BulletController otherBulletController;
                    if (collider.CompareTag("Bullet") && collider.GetComponent(out otherBulletController))
                    {
                        // Friendly bullets are never targeted; enemy bullets are targeted only
                        // when solid.
                        if ( otherBulletController.origin == BulletController.BulletOrigin.Friendly || !otherBulletController.solid)
                        {
                            ignore = true;
                        }
                    }
                            
                    AIIgnore aiIgnore = collider.GetComponent<AIIgnore>();
                    // This honours the flag that ButtonController sets on triggered buttons.
                    if (aiIgnore != null && aiIgnore.turretShouldIgnore)
                    {
                        ignore = true;
                    }

                    if (!ignore)
                    {
                        newTarget = collider.gameObject;
                        lowestSqrDistance = sqrDistance;
                    }
                }
            }

            if (newTarget != null)
            {
                bulletController.homingTarget = newTarget;

                if (targetAcquiredReticulePrefab != null)
                {
                    var delay = targetAcquiredReticuleDelayRange.RandomValue();
                    // A zero delay shows the reticule at once instead of starting a timer.
                    if (delay == 0)
                    {
                        showTargetAcquiredReticule(newTarget);
                    }
                    else
                    {
                        var delayTimer = new CoroutineTimer(delay);
                        // The lambda captures newTarget, and showTargetAcquiredReticule checks
                        // again that it still exists when the delay ends.
                        delayTimer.Start(gameObject, () => { showTargetAcquiredReticule(newTarget); });
                    }
                }
            }
            else
            {
                // Only a failed search waits. After a success, searching clears in the same frame,
                // and Update does not search again until the target is gone or inactive.
                yield return new WaitForSeconds(waitTimeBetweenSearches);
            }
            searching = false;
        }

        private void showTargetAcquiredReticule(GameObject target)
        {
            if ( target != null && target.activeSelf )  // Double check in case target was destroyed
            {
                var reticuleInstance = Instantiate(targetAcquiredReticulePrefab, target.transform.position, Quaternion.identity) as GameObject;
                // Parented to the target so the reticule follows it.
                reticuleInstance.transform.parent = target.transform;
            }
        }
    }
