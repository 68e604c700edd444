/*
 * Gives the engine a limited stock of sprints, each a timed push on the ship's rigidbody plus an
 * optional bullet spread and sound. Update treats fire as a press, not a hold: staleFire is set on
 * any frame fire is held and cleared only on release, so one press spends at most one sprint.
 * Spending a sprint restarts the recharge timer, whose callback increaseSprintCount adds back one
 * sprint up to initialCount, and both paths refresh the counter visuals. Each sprint runs its own
 * applySprint coroutine, so rapid presses overlap and their pushes add up.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SprintProperties {
	public float force;
	public float duration;
	public int initialCount;
	public ParticleSystem[] particles;
	public CoroutineTimer rechargeTimer;
	public AudioSource audioSprint;
	public GameObject engineReadyParticles;
	public float audioSprintPitchChange;
	public float audioRechargePitchChange;
	
	/// <summary>
	/// Set to initialCount in Awake and kept between 0 and initialCount by the spend and recharge
	/// paths.
	/// </summary>
	public int currentCount { get; set; }
	/// <summary>
	/// Raised by duration per sprint and lowered by frame time while applySprint runs, so it tracks
	/// the sprint time left across overlapping sprints.
	/// </summary>
	public float sprintTimer { get; set; }
}
				

public class EngineSprintController : MonoBehaviour {
	///////////////////
	/// Lifecycle
	///////////////////
	
	void Awake() {
		engineModuleController = GetComponent<EngineModuleController>();
		sprintProperties.currentCount = sprintProperties.initialCount;
	}
	
	void Start() {
		shipRigidbody = GameObject.FindWithTag("Ship").GetComponent<Rigidbody>();
	}
	
	void Update() {
		// Sprint - pressing button
		if (engineModuleController.inputFire && !staleFire && sprintProperties.currentCount > 0) {	
			// Actually sprint
			sprintProperties.currentCount--;
			updateSprintCounterVisuals();
			
			// No recharge for at least...for now...
			sprintProperties.rechargeTimer.Stop();
			sprintProperties.rechargeTimer.Start(gameObject, increaseSprintCount);
			
			// Staling charge
			staleFire = true;
					
			// Adjust existing sprintTimer
			sprintProperties.sprintTimer += sprintProperties.duration;
			
			// Apply sprint
			StartCoroutine(applySprint());
			
			if(bulletPrefab != null) {
				foreach (Transform bulletSpawnPoint in bulletSpawnPoints) {
					// Centres the spread on the spawn point's up axis. Example: 3 bullets 15
					// degrees apart give angles -15, 0 and 15; 4 bullets 10 apart give -15, -5, 5
					// and 15.
					float minShotAngle = -(((spreadProperties.bulletsPerSpread - 1) / 2.0f) * spreadProperties.angleBetweenShots);
				
					Vector3 currentShotAngleVector = bulletSpawnPoint.transform.up;
					for (int i = 0; i < spreadProperties.bulletsPerSpread; i++) {
						float shotAngle = minShotAngle + (i * spreadProperties.angleBetweenShots);
						// Z is forced to 0 and the spawn rotation is kept as is; the spread angle
						// reaches the bullet only through the offset and initialVector below.
						GameObject bullet = Instantiate(bulletPrefab, new Vector3(bulletSpawnPoint.transform.position.x, bulletSpawnPoint.transform.position.y, 0), bulletSpawnPoint.transform.rotation) as GameObject;
						BulletController bulletController = bullet.GetComponent<BulletController>();
						
						Vector3 vector = (shotAngle != 0.0f) ? Quaternion.Euler(0.0f, 0.0f, shotAngle) * currentShotAngleVector : currentShotAngleVector;
						bullet.transform.position += vector.normalized * spreadProperties.offsetFromSpawnPoint;
						if (bulletController != null) {
							bulletController.origin = BulletController.BulletOrigin.Friendly;
							bulletController.initialVector = vector;
						}
					}
				}
			}
				
			if(sprintProperties.audioSprint != null) {
				if(sprintProperties.audioSprint.isPlaying) {
					sprintProperties.audioSprint.Stop();
				}
				
				if(sprintProperties.audioSprint.GetComponent<PitchRandomizer>()) {
					sprintProperties.audioSprint.GetComponent<PitchRandomizer>().RandomizePitch();
				}
				
				// Pitch rises with the sprints already spent: with initialCount 3, the first
				// sprint leaves currentCount at 2 and adds one audioSprintPitchChange.
				sprintProperties.audioSprint.pitch += (sprintProperties.initialCount - sprintProperties.currentCount) * sprintProperties.audioSprintPitchChange;
				
				sprintProperties.audioSprint.Play();
			}
		}
		
		else if(engineModuleController.inputFire) {
			if(!staleFire) {
				staleFire = true;
			}
		}
		
		else if (!engineModuleController.inputFire && staleFire) {
			staleFire = false;
		}
	}
	
	///////////////////
	/// Sprinting
	///////////////////
	public SprintProperties sprintProperties;
	public GameObject[] sprintCounters;
	public GameObject enginePlane;
	
	public GameObject bulletPrefab;
	public Transform[] bulletSpawnPoints;
	public SpreadProperties spreadProperties;
	
	private bool staleFire;
	private EngineModuleController engineModuleController;

	private Rigidbody shipRigidbody;
	
	// Helper functions
	
	// Sprint-related
	void increaseSprintCount() {
		// Caps the count at initialCount, so a timer firing with a full stock changes nothing.
		if(sprintProperties.currentCount < sprintProperties.initialCount) {
			sprintProperties.currentCount += 1;
			
			updateSprintCounterVisuals();
		}
	}
	
	/// <summary>
	/// Counter i is shown when i is below currentCount. Only a counter switching from hidden to
	/// shown spawns engineReadyParticles, parented to that counter. The spawned object must have an
	/// AudioSource, and its pitch is raised once per missing sprint.
	/// </summary>
	void updateSprintCounterVisuals() {
		for(int i = 0; i < sprintCounters.Length; i++) {
			if(i < sprintProperties.currentCount) {
				if(sprintCounters[i].GetComponent<Renderer>().enabled == false) {
					sprintCounters[i].GetComponent<Renderer>().enabled = true;
					
					// One-shot particles go here
					
					if (sprintProperties.engineReadyParticles != null) {
						GameObject engineReadyParticles = Instantiate(sprintProperties.engineReadyParticles, sprintCounters[i].GetComponent<Transform>().position, Quaternion.identity) as GameObject;
						engineReadyParticles.GetComponent<AudioSource>().pitch += (sprintProperties.initialCount - sprintProperties.currentCount) * sprintProperties.audioRechargePitchChange;
						
						engineReadyParticles.GetComponent<Transform>().parent = sprintCounters[i].GetComponent<Transform>();
					}
				}
			}
			else {
				if(sprintCounters[i].GetComponent<Renderer>().enabled == true) {
					sprintCounters[i].GetComponent<Renderer>().enabled = false;
				}
			}
		}
	}
	
	IEnumerator applySprint()
    {
        float timeElapsed = 0.0f;
        
		while (timeElapsed < sprintProperties.duration)
        {
            // Yielding first means the first push lands on the next frame, and the loop ends once
            // the summed frame time reaches duration.
            yield return null;  // Just skip to the next frame
            timeElapsed += Time.deltaTime;
            
            // The push points opposite the engine plane's up axis, flattened to XY. It is read
            // every frame, so it follows the plane as it rotates.
            Vector3 sprintVector = -enginePlane.transform.up;
			sprintVector = new Vector3(sprintVector.x, sprintVector.y, 0);

            if(sprintProperties.particles.Length > 0) {
                foreach (ParticleSystem particle in sprintProperties.particles) {
                    // Emission is re-enabled every frame, so a sprint still running turns it back
                    // on after an overlapping earlier sprint has switched it off.
                    particle.enableEmission = true;
                }
            }
            
            // Force times frame time as a mass-independent velocity change adds about force ×
            // duration in total: force 20 and duration 0.5 add roughly 10 units per second of
            // speed.
            shipRigidbody.AddForce(sprintVector * sprintProperties.force * Time.deltaTime, ForceMode.VelocityChange);
            
            sprintProperties.sprintTimer -= Time.deltaTime;
        }
        
        if(sprintProperties.particles.Length > 0) {
            foreach (ParticleSystem particle in sprintProperties.particles) {
                particle.enableEmission = false;
            }  
        }
    }
}
