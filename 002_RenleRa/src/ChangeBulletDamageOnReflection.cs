using UnityEngine;

/// <summary>
/// Changes the damage after reflection. no need for a bool since the script isn't being used if it's not wanted.
/// </summary>
public class ChangeBulletDamageOnReflection : MonoBehaviour
{
    /// <summary>
    /// Replaces the bullet's damage with this custom value on every reflection. BulletController
    /// may still raise it to the reflector's minimum afterwards.
    /// </summary>
    public float damageAfterReflection;

    private void OnEnable()
    {
        GetComponent<BulletController>().CollisionEvent += collisionEventHandler;
    }

    private void OnDisable()
    {
        GetComponent<BulletController>().CollisionEvent -= collisionEventHandler;
    }

    private void collisionEventHandler(GameObject sender, BulletCollisionEventArgs eventArgs)
    {
        if (eventArgs.impactType == BulletCollisionEventArgs.CollisionType.Reflected)
        {
            var bullet = GetComponent<BulletController>();
            bullet.damageAmount = DamageAmount.Custom;
            bullet.customDamage = damageAfterReflection;
        }
    }
}
