/*
 * Stretches this visual along its local y axis so it always reaches the bullet it was set up with.
 * Setup subscribes to that bullet's events. When the bullet is about to be destroyed, the visual
 * takes one last length and then stops following, keeping that length. A Reflected collision
 * destroys the visual. OnDestroy unsubscribes from a bullet that is still linked.
 */
using UnityEngine;

public class RailgunBulletVisualController : MonoBehaviour
{
    private GameObject parentBullet;
    private Transform selfTransform;
    private Transform parentBulletTransform;

    private void Awake()
    {
        this.selfTransform = GetComponent<Transform>();
    }

    public void Setup(GameObject parentBullet)
    {
        this.parentBullet = parentBullet;
        // The transform is cached so that updateLength can read the bullet's position every frame.
        this.parentBulletTransform = parentBullet.GetComponent<Transform>();
        var parentBulletController = parentBullet.GetComponent<BulletController>();
        parentBulletController.BulletWillBeDestroyedEvent += bulletWillBeDestroyedEventHandler;
        parentBulletController.CollisionEvent += bulletCollisionEventHandler;
    }
    
    private void OnDestroy()
    {
        // parentBullet is null once the destroyed handler has run, and that handler has already
        // removed itself.
        if (parentBullet != null)
        {
            var parentBulletController = parentBullet.GetComponent<BulletController>();
            parentBulletController.BulletWillBeDestroyedEvent -= bulletWillBeDestroyedEventHandler;
            parentBulletController.CollisionEvent -= bulletCollisionEventHandler;
        }
    }

    private void Update()
    {
        updateLength();
    }

    private void updateLength()
    {
        if (parentBullet != null)
        {
            var localScale = selfTransform.localScale;
            // The y scale is set to the world distance. For example, with this object at (0,0,0)
            // and the bullet at (0,5,0), localScale.y becomes 5.
            localScale.y = Vector3.Distance(selfTransform.position, parentBulletTransform.position);
            selfTransform.localScale = localScale;
        }
    }

    private void bulletWillBeDestroyedEventHandler(GameObject bullet)
    {
        if (bullet == parentBullet)
        {
            parentBullet.GetComponent<BulletController>().BulletWillBeDestroyedEvent -= bulletWillBeDestroyedEventHandler;
            // The length is measured before the reference is cleared, so the visual ends exactly
            // where the bullet was last.
            updateLength();
            parentBullet = null;
            parentBulletTransform = null;
        }
    }

    private void bulletCollisionEventHandler(GameObject sender, BulletCollisionEventArgs eventArgs)
    {
        if (sender == parentBullet && eventArgs.impactType == BulletCollisionEventArgs.CollisionType.Reflected)
        {
            parentBullet.GetComponent<BulletController>().CollisionEvent -= bulletCollisionEventHandler;
            Destroy(gameObject);
        }
    }
}
