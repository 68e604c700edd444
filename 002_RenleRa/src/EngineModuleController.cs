/*
 * Drives one engine module. While the inherited inputFire is held, it pushes the ship tagged Ship
 * along the negative up of the module's parent every physics step, shows jet particles, jitters
 * the engine plane's scale and plays audio. The first frame of a press can also trigger a speed
 * boost: an instant velocity change with an optional cap, burst particles and an optional bullet,
 * after which the boost is disabled. enableBoost brings the boost back, either when
 * chargeTimerWhileFiring ends or after chargeTime seconds without firing. The launcher components
 * read isFiring.
 */
using UnityEngine;

/// <summary>
/// Groups the boost tuning set in the inspector with runtime state. The fields marked NonSerialized
/// are not loaded, so canBoost starts true.
/// </summary>
[System.Serializable]
public class SpeedBoostProperties
{
    public float force;
    public float maxVelocity;
    public float chargeTime;
    public CoroutineTimer chargeTimerWhileFiring;
    public ParticleSystem[] burstParticles;
    public GameObject chargedParticles;
    public Material deadMaterial;
    public GameObject bullet;

    /// <summary>
    /// currentCharge counts seconds spent not firing. readyMaterial stores the plane's starting
    /// material so enableBoost can restore it.
    /// </summary>
    [System.NonSerialized]
    public float currentCharge;
    [System.NonSerialized]
    public Material readyMaterial;
    [System.NonSerialized]
    public bool canBoost = true;
}

public class EngineModuleController : ModuleController {

    public GameObject enginePlane;
    public ParticleSystem[] jetStreams;
    public bool orientJetStreamsToShip;
    public SpeedBoostProperties speedBoostProperties;
    public AudioSource audioLoop;
    public AudioSource audioInitial;
    public AudioSource audioRelease;
    /// <summary>
    /// Base force per physics step before extraPowerFactor. With a factor of 1.5 the push is 30.
    /// </summary>
    public static readonly float BaseShipSpeed = 20f;

    protected GameObject ship;
    protected Rigidbody shipRigidbody;
    protected Rotater rotator;
    public float extraPowerFactor = 1;

    /// <summary>
    /// Fraction by which the plane's scale jitters while firing: 0.05 picks a scale between 95% and
    /// 105% of the initial X.
    /// </summary>
    public float activeSizeScalingFactor = 0.05f;
    private Vector3 initialScale;

    protected virtual void Start()
    {
        ship = GameObject.FindWithTag("Ship");
        shipRigidbody = ship.GetComponent<Rigidbody>();
        // The Rotater on the parent supplies the angle used to orient the jet particles.
        rotator = transform.parent.GetComponent<Rotater>();
        initialScale = enginePlane.transform.localScale;
        // Captured only when a boost is configured, since the material swaps that use it happen
        // only on the boost path.
        if (speedBoostProperties.force > 0)
        {
            speedBoostProperties.readyMaterial = enginePlane.GetComponent<Renderer>().material;
        }
    }

    protected virtual void Update()
    {
        //If you're inputing that you want to use the module
        if (inputFire)
        {
            //If you weren't firing last frame
            if (!isFiring)
            {
                // isFiring turns true on the first frame of a press, so this block runs once per
                // press.
                isFiring = true;
                
                //Extra science goes and acctivates speed boost when you first start engines
                if (speedBoostProperties.force > 0 && speedBoostProperties.canBoost)
                {
                    //Boost force
                    Vector3 boostedVelocity = shipRigidbody.velocity - transform.parent.up * speedBoostProperties.force;
                    // boostedVelocity predicts the velocity after this change, because Unity
                    // applies AddForce only at the next physics step.
                    shipRigidbody.AddForce(-transform.parent.up * speedBoostProperties.force, ForceMode.VelocityChange);

                    //Cap velocity if above threshold
                    if (speedBoostProperties.maxVelocity != 0)
                    {
                        if (boostedVelocity.magnitude > speedBoostProperties.maxVelocity)
                        {
                                // Removes the excess along the predicted direction. A predicted
                                // speed of 30 with a cap of 25 adds a change of 5 against it,
                                // leaving 25.
                                shipRigidbody.AddForce(boostedVelocity.normalized * (speedBoostProperties.maxVelocity - boostedVelocity.magnitude), ForceMode.VelocityChange);
                        }
                    }

                    enginePlane.GetComponent<Renderer>().material = speedBoostProperties.deadMaterial;
                    if (speedBoostProperties.burstParticles.Length > 0)
                    {
                        foreach (ParticleSystem particleSystem in speedBoostProperties.burstParticles)
                        {
                            // Stop then Play restarts bursts that are still playing.
                            particleSystem.Stop();
                            particleSystem.Play();
                        }
                    }

                    // Restarting the timer makes each boost start its recharge from zero.
                    speedBoostProperties.chargeTimerWhileFiring.Stop();
                    speedBoostProperties.chargeTimerWhileFiring.Start(gameObject, enableBoost);
                    speedBoostProperties.canBoost = false;

                    if (speedBoostProperties.bullet != null)
                    {
                        GameObject newBullet = Instantiate(speedBoostProperties.bullet, new Vector3(enginePlane.transform.position.x, enginePlane.transform.position.y, 0f), Quaternion.identity) as GameObject;
                        BulletController bulletController = newBullet.GetComponent<BulletController>();
                        bulletController.origin = BulletController.BulletOrigin.Friendly;
                        bulletController.initialVector = enginePlane.transform.up;
                    }
                }

                if (audioInitial)
                {
                    audioInitial.Play();
                }
            }

            // The idle recharge starts over whenever fire is held, even for one frame.
            speedBoostProperties.currentCharge = 0;

            //Turn on particles.
            if (jetStreams.Length > 0 && !jetStreams[0].enableEmission)
            {
                foreach (ParticleSystem particleSystem in jetStreams)
                {
                    particleSystem.Play();
                    particleSystem.enableEmission = true;
                }
            }

            if (orientJetStreamsToShip)
            {
                foreach (ParticleSystem particleSystem in jetStreams)
                {
                    // currentAngle is divided by 20400 and scaled by 360, so an angle of 10200
                    // gives 180.
                    particleSystem.startRotation = (rotator.currentAngle / 20400) * 360;
                }

                if (speedBoostProperties.burstParticles.Length > 0)
                {
                    foreach (ParticleSystem particleSystem in speedBoostProperties.burstParticles)
                    {
                        particleSystem.startRotation = (rotator.currentAngle / 20400) * 360;
                    }
                }
            }

            if (audioLoop && !audioLoop.isPlaying)
            {
                audioLoop.Play();
            }

            //Scale the engines
            float engineScale = UnityEngine.Random.Range((1 - activeSizeScalingFactor) * initialScale.x, (1 + activeSizeScalingFactor) * initialScale.x);
            // X is used for all three axes, so a non-uniform initial scale becomes uniform while
            // firing.
            enginePlane.transform.localScale = new Vector3(engineScale, engineScale, engineScale);
        }
        //Engines are off
        else
        {
            //If you were firing last frame, do appropriate audio stuff
            if(isFiring)
            {
                if(audioLoop && audioLoop.isPlaying)
                {
                    audioLoop.Stop();
                }

                if(audioRelease)
                {
                    audioRelease.Play();
                }

                isFiring = false;
            }

            //Turn off jetstream particles
            if (jetStreams.Length > 0 && jetStreams[0].enableEmission)
            {
                foreach (ParticleSystem particleSystem in jetStreams)
                {
                    particleSystem.enableEmission = false;
                }
            }
            // Restores the exact starting scale on every idle frame.
            enginePlane.transform.localScale = initialScale;

            speedBoostProperties.currentCharge += Time.deltaTime;
            //Science done charging
            if (speedBoostProperties.currentCharge > speedBoostProperties.chargeTime)
            {
                // Called on every idle frame after chargeTime, but enableBoost does nothing once
                // canBoost is already true.
                enableBoost();
            }
        }
    }

    protected virtual void FixedUpdate()
    {
        //If you're using this module, provide linear acceleration along the direction of the module
        if (isFiring)
        {
            // The normalized parent up is scaled by BaseShipSpeed and extraPowerFactor, then
            // flattened to z = 0, and applied as a continuous force each physics step.
            Vector3 force = -transform.parent.up.normalized * (BaseShipSpeed * extraPowerFactor);
            force.z = 0;
            shipRigidbody.AddForce(force);
        }
    }

    /// <summary>
    /// Shared by the timer callback and the idle recharge. The canBoost guard makes the material
    /// swap and the charged particles happen once per recharge.
    /// </summary>
    private void enableBoost()
    {
        if (!speedBoostProperties.canBoost)
        {
            speedBoostProperties.canBoost = true;
            enginePlane.GetComponent<Renderer>().material = speedBoostProperties.readyMaterial;

            if (speedBoostProperties.chargedParticles)
            {
                GameObject chargedParticleInstance = Instantiate(speedBoostProperties.chargedParticles, enginePlane.transform.position, Quaternion.identity) as GameObject;
                chargedParticleInstance.transform.parent = enginePlane.transform;
            }
        }
    }

    /// <summary>
    /// The setter is private, so only this class's Update changes it.
    /// </summary>
    public bool isFiring
    {
        get;
        private set;
    }
}
