/*
 * Spins a child object every physics step. When HealthAndDamageNew on the same object reports
 * death, it spawns one bullet per spawn point and an explosion sound prefab, then destroys itself,
 * either at once or after bulletSpawnLength seconds. The death handler is attached only while the
 * component is enabled.
 */
using System;
using UnityEngine;

/// <summary>
/// Mine that rotates in place and, when it dies, fires a bullet out of each of its spawn points before
/// destroying itself.
/// </summary>
public class BulletMineController : MonoBehaviour
{
    [Serializable]
    public class RotationProperties
    {
        public GameObject rotationObject;

        public float rotationSpeed;
    }

    public RotationProperties rotationProperties;

    public Transform[] bulletSpawnPoints;

    public GameObject bulletPrefab;

    public float bulletSpawnLength;

    public float speed;

    public bool randomStartRotation;

    public GameObject audioExplosionPrefab;

    #region Unity Event Functions

    private void Start()
    {
        if (randomStartRotation)
        {
            // Random.Range with int arguments excludes the maximum, so the starting tilt is a
            // whole number of degrees from 0 to 359.
            transform.Rotate(0, 0, UnityEngine.Random.Range(0, 360));
        }
    }

    private void OnEnable()
    {
        GetComponent<HealthAndDamageNew>().DeathEvent += deathEventHandler;
    }

    private void OnDisable()
    {
        GetComponent<HealthAndDamageNew>().DeathEvent -= deathEventHandler;
    }

    private void FixedUpdate()
    {
        if (rotationProperties.rotationObject != null)
        {
            // Speed is scaled by the fixed step. At rotationSpeed 90 and a 0.02 step, the object
            // turns 1.8 degrees each physics update.
            rotationProperties.rotationObject.transform.Rotate(0, 0, rotationProperties.rotationSpeed * TimeManager.fixedDeltaTime);
        }
    }

    #endregion


    #region Class Functions

    private void deathEventHandler(GameObject sender, DeathEventArgs eventArgs)
    {
        foreach (var spawnPoint in bulletSpawnPoints)
        {
            // Z is forced to 0, so bullets spawn on the z = 0 plane whatever the spawn point's
            // depth.
            GameObject spawnedObject = Instantiate(bulletPrefab, new Vector3(spawnPoint.transform.position.x, spawnPoint.transform.position.y, 0), spawnPoint.rotation) as GameObject;

            BulletController bullet = spawnedObject.GetComponent<BulletController>();
            bullet.origin = BulletController.BulletOrigin.ChaoticNeutral;
            bullet.initialVector = spawnPoint.up;
            bullet.sourceObject = gameObject;
        }

        Instantiate(audioExplosionPrefab, transform.position, Quaternion.identity);

        // A zero or negative bulletSpawnLength destroys the mine in the same call.
        if (bulletSpawnLength > 0)
        {
            CoroutineTimer timer = new CoroutineTimer(bulletSpawnLength);
            timer.Start(gameObject, () => { Destroy(gameObject); });
        }
        else
        {
            Destroy(gameObject);
        }
    }

    #endregion

}
