/*
 * Removes this bullet when it hits Terrain or WaterTerrain that counts as invincible, by listening
 * to its BulletController's CollisionEvent. Each flag switches off one of the two cases.
 */
using UnityEngine;

public class DestroyBulletOnTerrainCollision : MonoBehaviour 
{
    public bool collideWithTerrain = true;
    public bool collideWithWaterTerrain = true;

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
        // Just handle all on-screen terrain collisions. The object will pass through transparently otherwise.
        if (eventArgs.impactType == BulletCollisionEventArgs.CollisionType.Invincible)
        {
            // Only Invincible hits get this far, so terrain that takes damage or reflects the
            // bullet doesn't trigger removal.
            if (collideWithTerrain && eventArgs.other.CompareTag("Terrain"))
            {
                sender.GetComponent<BulletController>().DestroyBullet();
            }
            else if (collideWithWaterTerrain && eventArgs.other.CompareTag("WaterTerrain"))
            {
                sender.GetComponent<BulletController>().DestroyBullet();
            }
        }
    }
}
