using System.Collections;
using UnityEngine;

/// <summary>
/// Causes bullets to grow in size. Currently used by the bubble bullets used by the angler fish. Needs to be
/// applied to a GameObject with both a <see cref="SphereCollider"/>, and a <see cref="BulletController"/>, both of which
/// must be the bubble bullet prefab that is assigned to <see cref="AnglerFishController"/>.
/// </summary>
[RequireComponent(typeof(SphereCollider))]
public class BubbleBulletGrower : MonoBehaviour
{
    /// <summary>In order to catch inconsistencies between Frame Updates and Physics Updates, the bubble shader needs to
    /// be updated less frequently. This constant controls that.</summary>
    private static readonly int NumberOfFixedUpdatesToWait = 3;

    /// <summary>
    /// If the dot product of the player's position and the bullet's position is less than this number, the player is facing the bullet (not the
    /// back of his head).
    /// </summary>
    public float dotProductThresholdToRemoveBullet;

    public float growthSpeed;

    public float particleRadiusAddition;

    /// <summary>
    /// Need to keep track of the particles since we are going to be altering the size of this object.
    /// </summary>
    public ParticleSystem[] particles;

    private SphereCollider sphereCollider;


    #region Unity Event Functions

    private void Awake()
    {
        sphereCollider = GetComponent<SphereCollider>();
    }

    private void Start()
    {
        GameObject ship = GameObject.FindWithTag("Ship");

        if (GameObjectUtilities.NotNullAndActive(ship))
        {
            // A dot below the threshold means the ship is not within the allowed cone in front of
            // the bullet, so it is removed at spawn.
            if (Vector3.Dot((ship.transform.position - transform.position).normalized, transform.up) < dotProductThresholdToRemoveBullet)
            {
                GetComponent<BulletController>().DestroyBullet();
            }
        }
        // The random delay of 0 to 2 fixed updates staggers bullets so they do not all grow on the
        // same step.
        StartCoroutine(CoroutineUtilities.WaitForFixedUpdates(UnityEngine.Random.Range(0, NumberOfFixedUpdatesToWait), delegate()
        {
            StartCoroutine(grow());
        } ));
    }

    #endregion


    #region Class Functions

    private IEnumerator grow()
    {
        while (true)
        {
            int count = 0;
            while (count < NumberOfFixedUpdatesToWait)
            {
                yield return new WaitForFixedUpdate();
                count++;
            }

            // Growth is applied every third fixed step, so the increment is three steps' worth;
            // with growthSpeed 1 and step 0.02, radius grows 0.06 per update.
            sphereCollider.radius += growthSpeed * TimeManager.fixedDeltaTime * NumberOfFixedUpdatesToWait;

            for (int i = 0; i < particles.Length; i++)
            {
                ParticleSystem particleSystem = particles[i];
                particleSystem.transform.localScale = Vector3.one * (sphereCollider.radius + particleRadiusAddition);
                // Emission rises at the same rate as radius, and the loop never ends, so growth
                // continues until the bullet is destroyed.
                particleSystem.emissionRate += growthSpeed * TimeManager.fixedDeltaTime * NumberOfFixedUpdatesToWait;
            }
        }
    }

    #endregion

}
