/*
 * Turns enemy and ChaoticNeutral bullets into new shield pieces. When such a bullet enters the
 * trigger, cannot pass through shields, and is set to be destroyed on collision or when it can't
 * kill, a shield extender prefab is spawned where it hit. The spawn point is kept within 4 units
 * of the nearest pointer target, or of this object when no targets are set. The new extender is
 * parented here, gets the same ExtendedShieldController, is aimed and reported to this object's
 * own extender controller. The bullet is then destroyed. Every spawned extender has its own
 * creator, so extenders can grow further extenders.
 */
using UnityEngine;

public class ShieldExtenderCreator : MonoBehaviour
{
    /// <summary>
    /// This is the largest distance, in world units, between a spawned extender and its anchor
    /// point.
    /// </summary>
    private static readonly float MaximumDistanceOfSpawnedExtenders = 4f;
    
    /// <summary>
    /// Sets how many seconds a new creator waits before it may spawn children. A value of 0 or less
    /// allows spawning at once.
    /// </summary>
    public float startIgnoreCollisionDuration;
    public GameObject shieldExtenderPrefabContainer;
    public Transform[] shieldExtenderPointerTargets;
    
    private bool canCreateChildren;
    private Transform selfTransform;
    private ShieldExtenderController shieldExtenderController;
    
    /// <summary>
    /// A creator that spawns an extender sets this on the new one. Any other creator finds it on
    /// its parent in Start.
    /// </summary>
    public ExtendedShieldController extendedShieldController { get; set; }

    private void Awake()
    {
        this.selfTransform = GetComponent<Transform>();
        this.shieldExtenderController = GetComponent<ShieldExtenderController>();
        if (this.startIgnoreCollisionDuration > 0f)
        {
            CoroutineTimer coroutineTimer = new CoroutineTimer(this.startIgnoreCollisionDuration);
            // When the timer ends, spawning is switched on. Until then, qualifying bullets are
            // still destroyed through the else branch.
            coroutineTimer.Start(gameObject, () =>
            {
                canCreateChildren = true;
            });
        }
        else
        {
            this.canCreateChildren = true;
        }
    }

    private void Start()
    {
        if (extendedShieldController == null) {
           // The spawning creator sets this property as soon as Instantiate returns, which is
           // before the new object's Start runs, so this lookup only happens on creators that
           // nobody set up.
           extendedShieldController = selfTransform.parent.GetComponent<ExtendedShieldController>();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        BulletController collidedWithBullet1 = other.GetComponent<BulletController>();
        if (other.CompareTag("Bullet") && collidedWithBullet1 != null)
        {
            if (collidedWithBullet1.origin == BulletController.BulletOrigin.Enemy
                || collidedWithBullet1.origin == BulletController.BulletOrigin.ChaoticNeutral)
            {
                if (!collidedWithBullet1.enemyPassThroughProperties.shields)
                {
                    if (collidedWithBullet1.destroyOnCollision || collidedWithBullet1.destroyIfCantKill)
                    {
                        // Bullets that carry DontCreateShieldExtender are neither turned into
                        // extenders nor destroyed here.
                        if (other.GetComponent<DontCreateShieldExtender>() == null)
                        {
                            if (canCreateChildren && extendedShieldController.canCreateExtenders)
                            {
                                Transform otherTransform = other.GetComponent<Transform>();
                                Vector3 spawnPosition = otherTransform.position;
                                // Example of the clamp: with the nearest target at (0,0,0) and a
                                // hit at (6,8,0), the distance is 10, which is more than 4, so the
                                // spawn point becomes (2.4,3.2,0).
                                if (shieldExtenderPointerTargets.Length > 0)
                                {
                                    Transform shieldExtenderPointerTargetTransform =  closestPointerTargetTransform(spawnPosition);
                                    if (Vector3.Magnitude(spawnPosition - shieldExtenderPointerTargetTransform.position) > MaximumDistanceOfSpawnedExtenders)
                                    {
                                        spawnPosition = shieldExtenderPointerTargetTransform.position + Vector3.Normalize(spawnPosition - shieldExtenderPointerTargetTransform.position) * MaximumDistanceOfSpawnedExtenders;
                                    }                                    
                                }
                                else if (Vector3.Magnitude(spawnPosition - selfTransform.position) > MaximumDistanceOfSpawnedExtenders) {
                                    spawnPosition = selfTransform.position + Vector3.Normalize(spawnPosition - selfTransform.position) * MaximumDistanceOfSpawnedExtenders;
                                }
                                GameObject gameObject1 = Instantiate(shieldExtenderPrefabContainer.GetComponent<PrefabContainer>().prefab, spawnPosition, otherTransform.rotation) as GameObject;
                                gameObject1.GetComponent<Transform>().parent = selfTransform;
                                ShieldExtenderController newExtenderController = gameObject1.GetComponent<ShieldExtenderController>();
                                // This chained assignment gives the same shared controller to both
                                // the new creator and the new extender controller.
                                gameObject1.GetComponent<ShieldExtenderCreator>().extendedShieldController = 
                                    newExtenderController.extendedShieldController = extendedShieldController;
                                Transform aimMeWhereTransform = null;
                                if (shieldExtenderPointerTargets.Length > 0)
                                {
                                    // The nearest target is looked up again for the clamped
                                    // position, because it may differ from the one used for
                                    // clamping.
                                    aimMeWhereTransform = closestPointerTargetTransform(spawnPosition);
                                }
                                else {
                                    aimMeWhereTransform = selfTransform;
                                }
                                newExtenderController.AimPointer(aimMeWhereTransform.position);
                                collidedWithBullet1.DestroyBullet();
                                // Only an object that has its own ShieldExtenderController is told
                                // that a child was added.
                                if (shieldExtenderController != null)
                                {
                                    shieldExtenderController.ChildExtenderAdded();
                                }
                            }
                            else
                            {
                                // When spawning is not allowed, the bullet is still used up
                                // against the shield.
                                collidedWithBullet1.DestroyBullet();
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the pointer target nearest to the point by comparing squared distances, which needs
    /// no square root. On a tie the earlier entry wins. An empty array gives null, so callers check
    /// Length first.
    /// </summary>
    private Transform closestPointerTargetTransform(Vector3 spawnPosition) {
        Transform closestTargetTransform = null;
        float closestSurfaceDistance = float.PositiveInfinity;
        foreach (Transform shieldExtenderPointerTargetTransform in shieldExtenderPointerTargets)
        {
            var distanceSquared = Vector3.SqrMagnitude(shieldExtenderPointerTargetTransform.position - spawnPosition);
            if (distanceSquared < closestSurfaceDistance)
            {
                closestSurfaceDistance = distanceSquared;
                closestTargetTransform = shieldExtenderPointerTargetTransform;
            }
        }
        return closestTargetTransform;
    }

}
