/*
 * Turns the laser's enter and exit callbacks into a chain of timers. Entering starts a firing
 * delay, after which shots begin. Leaving starts a stop delay, after which shots end and a reset
 * delay begins that plays the reset sound. Checks on Running keep a timer that is already counting
 * from being restarted.
 */
using UnityEngine;

public class SecurityGunController : MonoBehaviour
{
	public GameObject bulletSpawnPoint;
	public GameObject bulletPrefab;
	public GameObject laserPlane;
	public GameObject laserParent;
	public ParticleSystem chargeParticles;
	public ParticleSystem muzzleParticles;
	public GameObject audioTriggered;
	public GameObject audioReset;
	public CoroutineTimer shotFrequencyTimer, delayBeforeFiring, delayBeforeStopping, delayBeforeResettingLaser;

	void OnEnable()
	{
		laserParent.GetComponent<SecurityGunLaser>().ObjectEnteredLaserTrigger += objectEnteredLaserTriggerHandler;
		laserParent.GetComponent<SecurityGunLaser>().ObjectExitedLaserTrigger += objectExitedLaserTriggerHandler;
	}

	void OnDisable()
	{
		laserParent.GetComponent<SecurityGunLaser>().ObjectEnteredLaserTrigger -= objectEnteredLaserTriggerHandler;
		laserParent.GetComponent<SecurityGunLaser>().ObjectExitedLaserTrigger -= objectExitedLaserTriggerHandler;
	}

	void startFiring()
	{
		if (!shotFrequencyTimer.Running)
		{
			shotFrequencyTimer.Start(gameObject, fireBullet);
		}
	}

	void stopFiring()
	{
		shotFrequencyTimer.Stop();

		if (!delayBeforeResettingLaser.Running)
		{
			delayBeforeResettingLaser.Start(gameObject, resetLaser);
		}
	}

	void fireBullet()
	{
		GameObject newBullet = Instantiate(bulletPrefab, bulletSpawnPoint.transform.position, bulletSpawnPoint.transform.rotation) as GameObject;

		BulletController controller = newBullet.GetComponent<BulletController>();
		
		// SoccerBallController and UrsaChildCollider handle ChaoticNeutral bullets like friendly
		// ones, so these shots can push the ball and be reflected.
		controller.origin = BulletController.BulletOrigin.ChaoticNeutral;
		controller.initialVector = bulletSpawnPoint.transform.up;
		controller.sourceObject = gameObject;
		
		if (muzzleParticles.isPlaying)
		{
			muzzleParticles.Stop();
			muzzleParticles.Clear();
		}
		
		muzzleParticles.Play();
	}

	void resetLaser()
	{
		audioReset.GetComponent<AudioSource>().Play();
	}

	void objectEnteredLaserTriggerHandler()
	{
		// While the firing delay is counting, a repeat entry is ignored entirely, sound included.
		if (!delayBeforeFiring.Running)
		{
			// A re-entry cancels any pending stop and reset, so a short exit never interrupts
			// firing.
			delayBeforeResettingLaser.Stop();
			delayBeforeStopping.Stop();

			delayBeforeFiring.Start(gameObject, startFiring);

			audioTriggered.GetComponent<AudioSource>().Play();

			chargeParticles.Stop();
			chargeParticles.Clear();
			chargeParticles.Play();
		}
	}

	void objectExitedLaserTriggerHandler()
	{
		// An exit during a stop delay that is already counting is ignored.
		if (!delayBeforeStopping.Running)
		{
			delayBeforeStopping.Start(gameObject, stopFiring);
		}
	}
}
