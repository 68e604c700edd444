/*
 * Fires the base bullet and adds a visual beam that is parented to the ship and tied to that
 * bullet through Setup. bulletIndex picks only the visual prefab.
 */
using UnityEngine;

public class RailgunCannonController : CannonController
{
    public GameObject[] visualBulletPrefabs;
    
    public override GameObject Fire(int bulletIndex = 0)
    {
        // The real bullet is always taken from slot 0, and the requested index only chooses the
        // visual.
        GameObject singleBullet = base.Fire(0);
        if (visualBulletPrefabs.Length > bulletIndex && visualBulletPrefabs[bulletIndex] != null)
        {
            var visualBulletGameObject = (GameObject) Instantiate(this.visualBulletPrefabs[bulletIndex],
                this.bulletSpawnPoint.transform.position, this.bulletSpawnPoint.transform.rotation);
            visualBulletGameObject.transform.parent = shipTransform;
            // Setup gets the bullet that was just spawned, so the beam can track it and react to
            // its events.
            visualBulletGameObject.GetComponent<RailgunBulletVisualController>().Setup(singleBullet);
        }
        return singleBullet;
    }
}
