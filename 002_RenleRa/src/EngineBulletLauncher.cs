/*
 * Fires bullets from every spawn point while the sibling engine module reports firing, at most
 * once per bulletFrequency seconds, each turned by a random angle about Z. With chargeBeforeFiring
 * set, holding fire first builds charge time with particles on, and firing starts only after
 * chargeDuration. Releasing fire resets the charge.
 */
using UnityEngine;

public class EngineBulletLauncher : MonoBehaviour {

    public GameObject bulletPrefab;
    public GameObject[] bulletSpawnPoints;

    public float bulletAngleRandomization;
    public float bulletFrequency;

    public bool chargeBeforeFiring;
    public float chargeDuration;
    public ParticleSystem chargeParticles;



    private float shootTimer;
    private float chargeTimer;
    private bool charged;
    private EngineModuleController engineModuleController;

    // Use this for initialization
    void Start() {
	    engineModuleController = GetComponent<EngineModuleController>();
    }
	
	// Update is called once per frame
	void Update () 
    {
        // The timer keeps counting while idle, so the first volley after a pause fires as soon as
        // any charge phase is done.
        shootTimer += Time.deltaTime;
        if(engineModuleController.isFiring)
        {
            if(chargeBeforeFiring && !charged)
            {
                if(!chargeParticles.enableEmission)
                {
                    chargeParticles.enableEmission = true;
                }
                chargeTimer += Time.deltaTime;
                if(chargeTimer >= chargeDuration)
                {
                    charged = true;
                    chargeParticles.enableEmission = false;
                }
            }
            else if (shootTimer > bulletFrequency)
            {
                for(int spawnPointsIndex = 0; spawnPointsIndex < bulletSpawnPoints.Length; spawnPointsIndex++)
                {
                    Vector3 tmpSpawnPosition = bulletSpawnPoints[spawnPointsIndex].transform.position;
                    // Spawn positions are flattened onto z = 0.
                    tmpSpawnPosition.z = 0;
                    Instantiate(bulletPrefab, tmpSpawnPosition,
                        Quaternion.Euler(bulletSpawnPoints[spawnPointsIndex].transform.eulerAngles + new Vector3(0, 0, Random.Range(-bulletAngleRandomization, bulletAngleRandomization))));
                    // The reset sits inside the loop, but every spawn point still fires this frame
                    // because the loop condition never checks the timer.
                    shootTimer = 0;
                }
            }
        }
        else if(chargeBeforeFiring)
        {
            charged = false;
            chargeTimer = 0;
            chargeParticles.enableEmission = false;
        }
	}
}
