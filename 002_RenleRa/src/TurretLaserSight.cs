/*
 * Shows a laser sight while the turret's TurretCannonFire reports it can fire, and otherwise
 * slides two reload graphics to count down either the ammo reload or the current cannon's wait.
 * Station enter and exit events, filtered to this module, switch the renderers on and off, while
 * Update switches the objects active; both must be on for anything to draw.
 */
using UnityEngine;

public class TurretLaserSight : MonoBehaviour {
	
	public GameObject laserSight;
	public GameObject optionalLaserSight2;
	public GameObject reloadGraphicL;
	public GameObject reloadGraphicR;
	public GameObject reloadGraphicLPlane;
	public GameObject reloadGraphicRPlane;
	public float reloadGraphicOffsetAmount;
	
	public bool laserBasedOnAmmo; // false == based off of firing rate, which has two cannons
	public GameObject audioReady;
	
	
	// private
	
	private TurretCannonFire turretCannonFire;
	private bool laserSightOn;
	private float reloadDuration;
	private float reloadTimer;
	
	
	void Start () {		
		turretCannonFire = gameObject.GetComponent<TurretCannonFire>();
	}
	
	
    void OnEnable() {
		EventManager.SharedInstance.AddListener<PlayerEnteredStationEvent>(playerEnteredStationEventHandler);
		EventManager.SharedInstance.AddListener<PlayerExitedStationEvent>(playerExitedStationEventHandler);
	}
	
	
    void OnDisable() {
		EventManager.SharedInstance.RemoveListener<PlayerEnteredStationEvent>(playerEnteredStationEventHandler);
		EventManager.SharedInstance.RemoveListener<PlayerExitedStationEvent>(playerExitedStationEventHandler);
	}
	
	
	private void playerEnteredStationEventHandler (PlayerEnteredStationEvent e) {
		// make sure this is actually our control station
		if(e.controlStation.GetComponent<ControlStation>().currentModule == gameObject) {
			
			laserSight.GetComponent<Renderer>().enabled = true;
			if(optionalLaserSight2 != null) {
				optionalLaserSight2.GetComponent<Renderer>().enabled = true;
			}
			reloadGraphicLPlane.GetComponent<Renderer>().enabled = true;
			reloadGraphicRPlane.GetComponent<Renderer>().enabled = true;
		}
	}
	
	
	private void playerExitedStationEventHandler (PlayerExitedStationEvent e) {
		// make sure this is actually our control station
		if(e.controlStation.GetComponent<ControlStation>().currentModule == gameObject) {
			
			laserSight.GetComponent<Renderer>().enabled = false;
			if(optionalLaserSight2 != null) {
				optionalLaserSight2.GetComponent<Renderer>().enabled = false;
			}
			reloadGraphicLPlane.GetComponent<Renderer>().enabled = false;
			reloadGraphicRPlane.GetComponent<Renderer>().enabled = false;
		}
	}
	
	
	void Update () {
		if(turretCannonFire.canFire) {
			// Runs once per return to ready, playing the ready animation and sound and restarting
			// the reload timer.
			if(!laserSightOn ) {
				turnLaserOn();
			}
		}
		else if(laserBasedOnAmmo && turretCannonFire.ammoProperties.ammo == 1) {
			if(optionalLaserSight2 != null) {
				optionalLaserSight2.SetActive(false);
			}
		}
		else if(laserBasedOnAmmo && turretCannonFire.ammoProperties.ammo <= 0) {
			if(laserSightOn) {
				turnLaserOff();
			}
			
			// The timer counts from 0 up to reloadDuration and wraps to 0, so the graphics loop if
			// firing stays blocked longer than one duration.
			reloadDuration = turretCannonFire.ammoProperties.reloadDuration;
			reloadTimer += Time.deltaTime;
			
			positionReloadGraphics();
			
			if(reloadTimer > reloadDuration) {
				reloadTimer = 0;
			}
		}
		else if(!laserBasedOnAmmo) { // firing rate
			if(laserSightOn) {
				turnLaserOff();
			}
			
			// Uses the wait of the cannon at currentCannonIndex, read from TurretCannonFire each
			// frame.
			reloadDuration = turretCannonFire.fireOrder[turretCannonFire.currentCannonIndex].waitTimeAfterFiring;
			reloadTimer += Time.deltaTime;
			
			positionReloadGraphics();
			
			if(reloadTimer > reloadDuration) {
				reloadTimer = 0;
			}
		}
	}
	
	
	void positionReloadGraphics () {
		// Example: offset amount 2, duration 1 and timer 0.25 give 1.5, so L sits at x -1.5 and R
		// at 1.5; both close in to 0 as the timer reaches the duration. Only x changes.
		float offsetAmount = (1-(reloadTimer/reloadDuration)) * reloadGraphicOffsetAmount;
		reloadGraphicL.transform.localPosition = new Vector3(-offsetAmount, reloadGraphicL.transform.localPosition.y, reloadGraphicL.transform.localPosition.z);
		reloadGraphicR.transform.localPosition = new Vector3(offsetAmount, reloadGraphicR.transform.localPosition.y, reloadGraphicR.transform.localPosition.z);
	}
	
	
	void turnLaserOn () {
		laserSightOn = true;
		
		if(optionalLaserSight2 != null) {
			optionalLaserSight2.SetActive(true);
		}
		
		reloadGraphicL.SetActive(false);
		reloadGraphicR.SetActive(false);
		laserSight.SetActive(true);
		laserSight.GetComponent<Animation>().Play("LaserSightReady");
		
		if(audioReady) {
			audioReady.GetComponent<AudioSource>().Play();
		}
		
		reloadTimer = 0;
	}
	
	
	void turnLaserOff () {
		laserSightOn = false;
		reloadGraphicL.SetActive(true);
		reloadGraphicR.SetActive(true);
		laserSight.SetActive(false);
	}
}
