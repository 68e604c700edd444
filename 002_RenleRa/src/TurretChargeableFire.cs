/*
 * A held fire button drives the turret's cannons: pressing fires the next fireOrder entry, holding
 * builds charge, and releasing above chargeThreshold1 fires the next entry again at a level chosen
 * from the charge. A positive wait after a shot blocks further press shots until fireTimer calls
 * fireTimerFired. The charge particles show and scale with the charge.
 */
using UnityEngine;

public class TurretChargeableFire : MonoBehaviour {
	
	[System.Serializable]
	public class FireOrderObject {
		public GameObject cannon;
		public float waitTimeAfterFiring;
	}
	
	public FireOrderObject[] fireOrder;
	
	public GameObject chargeParticles; // assumes particle scale is 2x effect size
	public float chargeThreshold1;
	public float chargeThreshold2;
	public float chargeThresholdMax;
	
	
	
	// private
	
	private float cannonFireTimer;
	private int currentCannonIndex;
	private bool fireButtonIsDown;
	private bool canFire = true;
	
	private float currentCharge;
	private int chainedShots;
	
	private CoroutineTimer fireTimer;
	private TurretCannonInputModuleController inputController;
	
	
	private void Start () {
		fireTimer = new CoroutineTimer();
		inputController = gameObject.GetComponent<TurretCannonInputModuleController>();
	}
	
	
	private void Update () {
		cannonFireTimer += Time.deltaTime;

		if(inputController.CanFireRaw() && canFire && !fireButtonIsDown) { // button down
			fireNextCannon();
			fireButtonIsDown = true;
		}
		
		if(fireButtonIsDown) {
			// Charge stops rising at the first frame it reaches chargeThresholdMax, so it can end
			// up to one frame's deltaTime past it, which is what level 3 tests for.
			if(currentCharge < chargeThresholdMax) {
				currentCharge += Time.deltaTime;
			}
		}
		
		if(!inputController.CanFireRaw()) { // button up
			// This release shot does not check canFire, and the block runs on every frame the
			// button is up, resetting the charge each time.
			if(currentCharge > chargeThreshold1) {
				fireNextCannon(currentCharge);
				chargeParticles.GetComponent<ParticleSystem>().Clear();
			}
			
			fireButtonIsDown = false;
			currentCharge = 0;
		}
		
		if(currentCharge > chargeThreshold1) {
			if(!chargeParticles.activeSelf) {
				chargeParticles.SetActive(true);
			}
			// Example: 0.5 seconds of charge gives an emission rate of 50.
			chargeParticles.GetComponent<ParticleSystem>().emissionRate = currentCharge * 100;
		}
		else {
			chargeParticles.SetActive(false);
		}
	}
	
	
	private void fireNextCannon (float charge=0) {
		var currentFireDevice = fireOrder[currentCannonIndex];
		
		// determine charge level
		int chargeLevel = 0;
		// Reads the currentCharge field, not the charge parameter, so chained recursive calls
		// share one level; a press shot gets level 0 because the last release reset the charge.
		if(currentCharge > chargeThresholdMax) {
			chargeLevel = 3;
		}
		else if(currentCharge > chargeThreshold2) {
			chargeLevel = 2;
		}
		else if(currentCharge > chargeThreshold1) {
			chargeLevel = 1;
		}
		
		currentFireDevice.cannon.GetComponent<CannonController>().Fire(chargeLevel);
		
		currentCannonIndex++;
		if(currentCannonIndex >= fireOrder.Length) {
			currentCannonIndex = 0;
		}
		
		
		// A wait of zero fires the next cannon in the same call, chaining through every zero-wait
		// entry in a row, at most once around fireOrder.
		if(currentFireDevice.waitTimeAfterFiring > 0) {
			// Example with waits 0, 0, 0.5 from index 0: cannons 0 and 1 chain into cannon 2,
			// whose wait lands here, resetting the chain count and blocking press shots for 0.5
			// seconds.
			chainedShots = 0;
			canFire = false;
			fireTimer.TimerDuration = currentFireDevice.waitTimeAfterFiring;
	        fireTimer.Start(gameObject, fireTimerFired);
		}
		else if(++chainedShots < fireOrder.Length) {
			fireNextCannon();
		}
		else {
			chainedShots = 0;
		}
	}


    private void fireTimerFired() {
		canFire = true;
	}
}
