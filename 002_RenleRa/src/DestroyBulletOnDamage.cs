/*
 * Destroys bullets of chosen kinds when they damage this object. Awake caches the clean names of
 * the listed prefabs, and the handler subscribed to this object's DamageEvent compares each
 * damaging bullet's clean name against that set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class DestroyBulletOnDamage : MonoBehaviour 
{
    public GameObject[] bulletPrefabs;
    private HashSet<string> cachedBulletNames;

    private void OnEnable()
    {
        GetComponent<HealthAndDamageNew>().DamageEvent += damageEventHandler;
    }

    private void OnDisable()
    {
        GetComponent<HealthAndDamageNew>().DamageEvent -= damageEventHandler;
    }

    private void Awake()
    {
        // The set is built once, so each damage event needs only a name lookup.
        this.cachedBulletNames = new HashSet<string>(bulletPrefabs.ProcessedCopy(original => original.GetCleanName()));
    }

    private void damageEventHandler(GameObject sender, DamageEventArgs eventArgs)
    {
        // Check for and remove bullet
        BulletController bullet;
        // Only a Bullet-tagged source that has a BulletController and a cached name is destroyed;
        // any other damage source is ignored.
        if (eventArgs.other != null
            && eventArgs.other.CompareTag("Bullet")
            && eventArgs.other.GetComponent(out bullet)
            && this.cachedBulletNames.Contains(eventArgs.other.GetCleanName()))
        {
            bullet.DestroyBullet();
        }
    }
}
