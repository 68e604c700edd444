/*
 * Emits bullets from one spawn point while the engine module fires, and their lifespans grow the
 * longer fire is held. firingTimer climbs to timeToMaxGrowth, and each bullet's life timer is set
 * by interpolating between bulletMinLifespan and bulletMaxLifespan. An optional charge phase must
 * pass before any bullets fire. Releasing fire resets both the charge and the growth.
 */
using UnityEngine;

public class EngineLightsabreBulletLauncher : MonoBehaviour {

    public GameObject bulletPrefab;
    public GameObject bulletSpawnPoint;

    public float bulletAngleRandomization;
    public float bulletFrequency;


    public bool chargeBeforeFiring;
    public float chargeDuration;
    public ParticleSystem chargeParticles;

    public float bulletMinLifespan;
    public float bulletMaxLifespan;
    public float timeToMaxGrowth;


    private float shootTimer;
    private float chargeTimer;
    private bool charged;
    private EngineModuleController engineModuleController;

    private float firingTimer;

	// Use this for initialization
	void Start () {
        engineModuleController = GetComponent<EngineModuleController>();
	}
	
	// Update is called once per frame
	void Update()
    {
        shootTimer += Time.deltaTime;
        if(engineModuleController.isFiring)
        {
            // Clamped so the computed lifespan never goes past bulletMaxLifespan.
            if (firingTimer < timeToMaxGrowth)
            {
                firingTimer += Time.deltaTime;
                if (firingTimer > timeToMaxGrowth)
                {
                    firingTimer = timeToMaxGrowth;
                }
            }

            if (chargeBeforeFiring && !charged)
            {
                if (!chargeParticles.enableEmission)
                {
                    chargeParticles.enableEmission = true;
                }
                chargeTimer += Time.deltaTime;
                if (chargeTimer >= chargeDuration)
                {
                    charged = true;
                    chargeParticles.enableEmission = false;
                }
            }
            else
            {
                // The spawn point is re-aimed every frame around this object's rotation with
                // random jitter, including frames that do not fire.
                bulletSpawnPoint.transform.eulerAngles = transform.eulerAngles + new Vector3(0, 0, Random.Range(-bulletAngleRandomization, bulletAngleRandomization));

                if (shootTimer > bulletFrequency)
                {

                    Vector3 tmpSpawnPosition = bulletSpawnPoint.transform.position;
                    tmpSpawnPosition.z = 0;
                    GameObject newBullet = Instantiate(bulletPrefab, tmpSpawnPosition, bulletSpawnPoint.transform.rotation) as GameObject;
                    BulletController bulletController = newBullet.GetComponent<BulletController>();
                    // Example with min 0.5, max 2, timeToMaxGrowth 1 and fire held 0.5 s: the
                    // lifespan is 1.5 × 0.5 + 0.5 = 1.25 s. The prefab needs a BulletController.
                    bulletController.lifeTimer.TimerDuration = ((bulletMaxLifespan - bulletMinLifespan) * (firingTimer / timeToMaxGrowth)) + bulletMinLifespan;
                    shootTimer = 0;
                }
            }
            
        }
        else
        {
            if(chargeBeforeFiring)
            {
                charged = false;
                chargeTimer = 0;
                chargeParticles.enableEmission = false;
            }
            // Growth restarts from zero on each new press.
            firingTimer = 0;
        }
	}
}
