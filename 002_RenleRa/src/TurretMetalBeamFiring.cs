/*
 * Turns a hold-and-release input into a charged beam shot: holding plays charge particles until
 * chargeTime has passed, then swaps to charged particles and spawns a ready burst. Releasing after
 * that spawns a bullet at every spawn point, with optional visual copies, and plays the fire
 * sound. Releasing early only cancels the charge.
 */
using UnityEngine;

public class TurretMetalBeamFiring : MonoBehaviour {
	
	public Transform[] bulletSpawnPoints;
	public GameObject bulletPrefab;
	public GameObject visualBulletPrefab;
	public float chargeTime;
	public ParticleSystem[] chargeParticles;
	public ParticleSystem[] chargedParticles;
	public GameObject readyParticlesPrefab;
	public Transform readyParticlesSpawnPoint;
	public bool parentBulletToSpawnPoint;
	public AudioSource audioFire;
	
	
	
	
	// private
	
	private bool fireButtonIsDown;
	
	private float currentCharge;
	private bool charged;
	private TurretCannonInputModuleController inputController;
	
	
	void Start () {
		inputController = gameObject.GetComponent<TurretCannonInputModuleController>();
	}
	
	
	void Update () {
		// fireButtonIsDown latches the press so the charge particles start once per hold.
		if(inputController.CanFireRaw() && !fireButtonIsDown) { // button down
			fireButtonIsDown = true;
			
			// start charge particles
			foreach(ParticleSystem chargeParticle in chargeParticles) {
				chargeParticle.Play();
			}
		}
		
		if(fireButtonIsDown) { // charge
			if(currentCharge < chargeTime) {
				currentCharge += Time.deltaTime;
			}
			else if(!charged) { // just charged
				charged = true;
				
				// stop charge particles
				foreach(ParticleSystem chargeParticle in chargeParticles) {
					chargeParticle.Stop();
					chargeParticle.Clear();
				}
				
				// start charged particles
				foreach(ParticleSystem chargedParticle in chargedParticles) {
					chargedParticle.Play();
				}
				
				// particle explosion, parent to wings to be shipspace
				var particleObj = (GameObject)Instantiate(readyParticlesPrefab, readyParticlesSpawnPoint.position, Quaternion.identity);
				particleObj.GetComponent<Transform>().parent = readyParticlesSpawnPoint.GetComponent<Transform>();
			}
		}
		
		// Runs on every frame without input, not only on the release frame, so while idle the
		// reset branch repeats each frame.
		if(!inputController.CanFireRaw()) { // button up
			if(currentCharge > chargeTime) { // fire beam weapon			
				foreach(Transform bulletSpawnPoint in bulletSpawnPoints) {
					var testVar = bulletSpawnPoint.transform.position;
					testVar.z = 0;
					var obj = (GameObject)Instantiate(bulletPrefab, bulletSpawnPoint.position, bulletSpawnPoint.rotation);
					
					if(parentBulletToSpawnPoint) {
						obj.GetComponent<Transform>().parent = bulletSpawnPoint;
					}
					
					if(visualBulletPrefab != null) {
						var visualObj = (GameObject)Instantiate(visualBulletPrefab, bulletSpawnPoint.position, bulletSpawnPoint.rotation);
						
						// parent visual bullet to wings to be shipspace
						visualObj.transform.parent = GameObject.FindWithTag("Ship").GetComponent<Transform>();
						
						var viewmodelController = visualObj.GetComponent<RailgunBulletVisualController>();
						// Setup receives the gameplay bullet, linking the visual copy to it.
						viewmodelController.Setup(obj);
					}
				}
				
				// The pitch is randomized before Play only when a PitchRandomizer sits on the
				// audio object.
				if(audioFire.GetComponent<PitchRandomizer>() != null) {
					audioFire.GetComponent<PitchRandomizer>().RandomizePitch();
				}
				audioFire.Play();
				
				fireButtonIsDown = false;
				currentCharge = 0;
				
				// stop charged particles
				foreach(ParticleSystem chargedParticle in chargedParticles) {
					chargedParticle.Stop();
					chargedParticle.Clear();
				}
				
				charged = false;
			}
			else { // reset beam weapon
				currentCharge = 0;
				
				// stop charge particles
				foreach(ParticleSystem chargeParticle in chargeParticles) {
					chargeParticle.Stop();
					chargeParticle.Clear();
				}
				
				fireButtonIsDown = false;
			}
		}
	}
}
