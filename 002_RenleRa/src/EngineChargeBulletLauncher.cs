/*
 * Charges while the engine module fires and releases volleys of bullets spread around each spawn
 * point. Holding fire builds charge time. At chargeDuration the launcher is marked charged, the
 * charging particles give way to the charged particles, and audio plays. From there, either
 * releasing fire queues one volley of bulletShots shots, or, with fireContinuouslyWhileCharged, a
 * volley is queued every timeBetweenContinuousShots while fire is held. The tail of Update spaces
 * queued shots by timeBetweenShots and calls fireBullet. fireBullet pushes the ship and calls the
 * overridable BulletFired hook once per bullet.
 */
using UnityEngine;

public class EngineChargeBulletLauncher : MonoBehaviour {

    public GameObject bulletPrefab;
    public int bulletShots = 1;
    public float timeBetweenShots;
    public GameObject[] bulletSpawnPoints;
    public float chargeDuration;
    public float speedBoostFromFiring;
    public bool fireContinuouslyWhileCharged;
    public ParticleSystem[] chargingParticles;
    public ParticleSystem[] chargedParticles;
    public GameObject engineReadyParticles;
    public bool fireOnButtonRelease = true;
    /// <summary>
    /// Public but kept out of serialization, so charged starts false when loaded.
    /// </summary>
    [System.NonSerialized]
    public bool charged;
    public float timeBetweenContinuousShots = 0.2f;
    /// <summary>
    /// firingBullets and shotsRemaining form the shot queue that the end of Update drains.
    /// shotTimer counts down between shots in that queue.
    /// </summary>
    private bool firingBullets;
    private float chargeTimer;
    private float shotTimer;
    private int shotsRemaining;
    private float continuousShotTimer;
    private EngineModuleController engineModuleController;
    public SpreadProperties spreadProperties;
    public float bulletRigidbodyForceBoostPerShot;
    public bool shakeScreenOnCharge;

    public AudioSource audioChargedInitial;
    public AudioSource audioChargedLoop;
    public AudioSource audioChargedRelease;

    /// <summary>
    /// Protected so subclasses can parent effects to the ship.
    /// </summary>
    protected Transform shipTransform;
    private Rigidbody shipRigidbody;

    void Start() 
    {
        // Needs an object tagged Ship with a Rigidbody, because fireBullet pushes it.
        var ship = GameObject.FindWithTag("Ship");
        shipTransform = ship.GetComponent<Transform>();
        shipRigidbody = ship.GetComponent<Rigidbody>();

        engineModuleController = GetComponent<EngineModuleController>();

        // Emission starts off, so particles show only while charging or charged.
        foreach (ParticleSystem particleSystem in chargingParticles)
        {
            particleSystem.enableEmission = false;
        }
        foreach (ParticleSystem particleSystem in chargedParticles)
        {
            particleSystem.enableEmission = false;
        }
    }

	void Update () 
    {
        //Engine module is firing
        if(engineModuleController.isFiring)
        {
            //Charging that shot
            if(!charged)
            {
                chargeTimer += Time.deltaTime;
                // Only the first charging system is checked as a flag for the whole array, so the
                // array must not be empty.
                if(!chargingParticles[0].enableEmission)
                {
                    foreach(ParticleSystem particleSystem in chargingParticles)
                    {
                        particleSystem.enableEmission = true;
                    }
                }
                if(chargeTimer >= chargeDuration)
                {
                    charged = true;
                    foreach(ParticleSystem particleSystem in chargingParticles)
                    {
                        particleSystem.enableEmission = false;
                    }
                    foreach(ParticleSystem particleSystem in chargedParticles)
                    {
                        particleSystem.enableEmission = true;
                    }
                    // Ready markers spawn only in release-to-fire mode. They are parented to this
                    // engine so they move with it.
                    if (!fireContinuouslyWhileCharged)
                    {
                        foreach (GameObject spawnPoint in bulletSpawnPoints)
                        {
                            GameObject spawnAnimation = Instantiate(engineReadyParticles, spawnPoint.transform.position, Quaternion.identity) as GameObject;
                            spawnAnimation.transform.parent = gameObject.transform;
                        }
                    }
                    if (shakeScreenOnCharge)
                    {
                        GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(CameraShakeAnimationType.Minor);
                    }

                    if (audioChargedInitial)
                    {
                        audioChargedInitial.Play();
                    }
                    if (audioChargedLoop)
                    {
                        audioChargedLoop.Play();
                    }
                }

            }
            //Firing continuously;
            else if (charged && fireContinuouslyWhileCharged)
            {
                // Each interval queues a full volley again and resets the count, even if the
                // previous volley has not finished.
                continuousShotTimer += Time.deltaTime;
                if(continuousShotTimer > timeBetweenContinuousShots)
                {
                    firingBullets = true;
                    shotsRemaining = bulletShots;
                    continuousShotTimer = 0;
                }
            }
        }

        //Engine module isn't firing
        else
        {
            //Clear out the charging animation if the button is let go
            if(chargingParticles[0].enableEmission == true)
            {
                // The charging particles are cleared even when fire is released partway through a
                // charge.
                foreach(ParticleSystem particleSystem in chargingParticles)
                {
                    particleSystem.enableEmission = false;
                }
            }
            //Instantiate a bullet if we had charged it and let go.
            if (charged)
            {
                // Releasing after a full charge queues the volley. Zeroing shotTimer makes the
                // first shot go out this same frame.
                firingBullets = true;
                shotsRemaining = bulletShots;
                shotTimer = 0f;
                if (audioChargedLoop)
                {
                    audioChargedLoop.Stop();
                }
                if (audioChargedRelease)
                {
                    if (audioChargedRelease.GetComponent<PitchRandomizer>() != null)
                    {
                        audioChargedRelease.GetComponent<PitchRandomizer>().RandomizePitch();
                    }
                    audioChargedRelease.Play();
                }
            }
            //Reset the charge
            chargeTimer = 0;
            // This reset runs on every frame that fire is not held, so each new press charges from
            // zero.
            charged = false;
            foreach(ParticleSystem particleSystem in chargedParticles)
            {
                particleSystem.enableEmission = false;
            }
            
        }

        //Bullet firing code to make sure we get enough time between shots
        //Shoot out the first bullet immediately and then use cooldowns
        if (firingBullets && shotsRemaining > 0)
        {
            // Example with bulletShots 3 and timeBetweenShots 0.1: the first shot fires at once.
            // shotTimer is then 0.1 minus the frame time, and each later shot fires once the timer
            // reaches zero or below, roughly 0.1 s apart.
            if (shotTimer <= 0)
            {
                fireBullet();
                shotTimer = timeBetweenShots;
                shotsRemaining--;
            }
            shotTimer -= Time.deltaTime;
        }
        else if (firingBullets && shotsRemaining <= 0)
        {
            // The queue clears one frame after the last shot.
            firingBullets = false;
        }
	}

    void fireBullet()
    {
        //Instantiate the bullet prefab at the bulletSpawnPoint in the level
        foreach (GameObject spawnPoint in bulletSpawnPoints)
        {
            // Centres the spread on the spawn direction. For 3 bullets 10 degrees apart the start
            // is -10, so the bullets go out at -10, 0 and 10.
            float totalAnglechange = -((spreadProperties.bulletsPerSpread - 1) / 2f) * spreadProperties.angleBetweenShots;
            Vector3 initialDirection = spawnPoint.transform.up;
            for (int i = 0; i < spreadProperties.bulletsPerSpread; i++)
            {
                float angle = totalAnglechange + (i * spreadProperties.angleBetweenShots);
                GameObject newBullet = Instantiate(bulletPrefab, new Vector3(spawnPoint.transform.position.x, spawnPoint.transform.position.y, 0f), spawnPoint.transform.rotation) as GameObject;
                BulletController bulletController = newBullet.GetComponent<BulletController>();
                // The centre bullet skips the rotation about Z and uses the spawn point's up as it
                // is.
                Vector3 bulletDirection = angle == 0 ? initialDirection : Quaternion.Euler(0f, 0f, angle) * initialDirection;
                // Each bullet starts offsetFromSpawnPoint out along its own direction, so the
                // spread fans out from the spawn point.
                newBullet.transform.position += (bulletDirection.normalized * spreadProperties.offsetFromSpawnPoint);
                if (bulletController != null)
                {
                    bulletController.origin = BulletController.BulletOrigin.Friendly;
                    bulletController.initialVector = bulletDirection;
                }
                if (bulletRigidbodyForceBoostPerShot != 0)
                {
                    // shotsRemaining is read before Update decrements it, so earlier shots get the
                    // larger boost. With 3 shots, the boosts are 3, 2 and 1 times the value.
                    newBullet.GetComponent<Rigidbody>().AddForce(newBullet.GetComponent<Transform>().up * bulletRigidbodyForceBoostPerShot * shotsRemaining, ForceMode.VelocityChange);
                }
                BulletFired(newBullet);
            }
        }


        //hacky fix to ship slowdown
        shipRigidbody.AddForce(-transform.up * speedBoostFromFiring, ForceMode.VelocityChange);

        //If we're not firing continuously while charged we need to manually reset the charge after we shoot the bullets
        if (!fireContinuouslyWhileCharged)
        {
            // In release mode the charge ends with the first shot of the volley. Continuous mode
            // stays charged until fire is released.
            foreach (ParticleSystem particleSystem in chargedParticles)
            {
                particleSystem.enableEmission = false;
            }
            charged = false;
        }
    }

    /// <summary>
    /// Called once for each bullet instantiated, after its direction and boost are set, so
    /// subclasses can attach extras to it.
    /// </summary>
    protected virtual void BulletFired(GameObject bullet){}
}
