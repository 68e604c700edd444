/*
 * Fires one shot: it restarts the muzzle particles and fire animation, then spawns the chosen
 * bullet prefab at the spawn point and returns it. Start looks up the object tagged "Ship" once,
 * and Fire parents the bullet to it only when parentBulletToShip is set.
 */
using UnityEngine;

public class CannonController : MonoBehaviour
{
    public GameObject[] bulletPrefabs;
    public GameObject bulletSpawnPoint;
    public Animation fireAnimation;
    public ParticleSystem muzzleParticleSystem;
    public bool parentBulletToShip;
    
    protected Transform shipTransform;

    private void Start()
    {
        // Start runs once, before this component's first frame, and the ship reference found here
        // is only used when parentBulletToShip is set.
        shipTransform = GameObject.FindWithTag("Ship").transform;
    }

    public virtual GameObject Fire(int bulletIndex = 0)
    {
        if (muzzleParticleSystem != null)
        {
            // Stopping before playing restarts the effect even when the previous shot's effect is
            // still running.
            muzzleParticleSystem.Stop();
            muzzleParticleSystem.Play();
        }
        if (fireAnimation != null)
        {
            fireAnimation.Stop();
            fireAnimation.Rewind();
            fireAnimation.Play();
        }
        GameObject singleBullet = null;
        // An index past the array or an empty slot spawns nothing, so Fire returns null even
        // though the effects have already played.
        if (bulletPrefabs.Length > bulletIndex && bulletPrefabs[bulletIndex] != null)
        {
            // The z coordinate is forced to 0, so the bullet stays on the play plane whatever the
            // spawn point's depth.
            singleBullet = (GameObject) Instantiate(this.bulletPrefabs[bulletIndex], new Vector3(this.bulletSpawnPoint.transform.position.x, this.bulletSpawnPoint.transform.position.y, 0f), this.bulletSpawnPoint.transform.rotation);
            if (parentBulletToShip)
            {
                singleBullet.transform.parent = shipTransform;
            }
        }
        return singleBullet;
    }
}
