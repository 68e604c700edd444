/*
 * Makes this enemy vulnerable only while it shoots, through every ShootCommand on the object.
 * Entering PreShoot or Shoot drops invincibility and reflection and plays the suction particles.
 * Leaving PostShoot restores both and stops the particles. ThreePartAudio begins at PreShoot and
 * ends after the last burst's PostShoot.
 */
using UnityEngine;

public class SumoShootEventHandler : MonoBehaviour {
	public ParticleSystem suctionParticles;

	private HealthAndDamageNew healthAndDamage;
	private ThreePartAudio threePartAudio;
	
	void Awake() {
		healthAndDamage = GetComponent<HealthAndDamageNew>();
		threePartAudio = GetComponent<ThreePartAudio>();
	}

	void Start() {
		becomeInvulnerable();
	}
	
	void OnEnable() {
		ShootCommand[] shootCommands = GetComponents<ShootCommand>();
		
		foreach (ShootCommand eachShootCommand in shootCommands) {
			eachShootCommand.EnteredShootStateEvent += enteredShootStateEventHandler;
			eachShootCommand.ExitedShootStateEvent += exitedShootStateEventHandler;
		}
	}
	
	void OnDisable() {
		ShootCommand[] shootCommands = GetComponents<ShootCommand>();
		
		foreach (ShootCommand eachShootCommand in shootCommands) {
			eachShootCommand.EnteredShootStateEvent -= enteredShootStateEventHandler;
			eachShootCommand.ExitedShootStateEvent -= exitedShootStateEventHandler;
		}
	}

	void enteredShootStateEventHandler(GameObject go, ShootCommand.ShootState state, int? currentBurstIndex, int? totalBurstCount) {
		if (state == ShootCommand.ShootState.PreShoot) {
			becomeVulnerable();
			
			threePartAudio.Begin();
		}
		else if (state == ShootCommand.ShootState.Shoot) {
			becomeVulnerable();
		}
	}
	
	void exitedShootStateEventHandler(GameObject sender, ShootCommand.ShootState state, int? currentBurstIndex, int? totalBurstCount) {
		if (state == ShootCommand.ShootState.PostShoot) {
			becomeInvulnerable();
			
			// The burst index is zero-based, so with 3 bursts only index 2 ends the audio. Both
			// values are read with .Value, so each must be non-null for PostShoot.
			if (currentBurstIndex.Value == (totalBurstCount.Value - 1)) {
				threePartAudio.End();
			}
		}
	}
	
	void becomeVulnerable() {
		// This guard restarts the particles only when leaving invincibility, so the Shoot state
		// after PreShoot changes nothing.
		if (healthAndDamage.isInvincible) {
			healthAndDamage.isInvincible = false;
			healthAndDamage.reflectionProperties.reflector = false;
            suctionParticles.Play();
        }
	}
	
	void becomeInvulnerable() {
		if (!healthAndDamage.isInvincible) {
			healthAndDamage.isInvincible = true;
		}
		
		// Reflection is set and the particles stopped on every call, including the call from
		// Start.
		healthAndDamage.reflectionProperties.reflector = true;
        suctionParticles.Stop();
    }
}
