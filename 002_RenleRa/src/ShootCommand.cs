/*
 * Plays an enemy attack as a coroutine. An optional pre-shoot phase plays particles and sound,
 * followed by burstNumber rounds. Each round fires bullets from every spawn point, replays the
 * shoot particles, applies recoil and waits through the shoot and post-shoot clip lengths. Entered
 * and exited events bracket each phase with the round index, and BulletInstantiatedEvent fires for
 * every bullet. Begin sets the EnemyController shooting flag and End clears it. Cancel stops the
 * coroutine, the particles and the animator bools, then ends unless told not to.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class AttackProperties {
	/// <summary>
	/// Number of rounds; with 0, no bullets fire, but the pre-shoot phase still plays and End is
	/// still called.
	/// </summary>
	public int burstNumber = 1;
	/// <summary>
	/// Clip lengths are wait times in seconds; a zero skips that phase's wait and its animation
	/// bool.
	/// </summary>
	public float preShootClipLength;
	public float shootClipLength;
	public float postShootClipLength;

	public bool usePreShootAnimation = true;
	public bool useShootAnimation = true;
	public bool usePostShootAnimation = true;

	public ParticleSystem[] preshootParticleSystems;
	public ParticleSystem[] shootParticleSystems;

	public GameObject bullet;
	public GameObject bulletSpawnPoint;
	public GameObject[] additionalBulletSpawnPoints;
	/// <summary>
	/// When set, aim follows the spawn point's up axis instead of the target, and bullets without a
	/// BulletController copy the spawn point's rotation.
	/// </summary>
	public bool copySpawnPointOrientation;

	/// <summary>
	/// Measures aim from each spawn point instead of the shooter's position.
	/// </summary>
	public bool useSpawnPointToCalculateAngleToShip;

	/// <summary>
	/// Impulse applied away from the target after each round; 0 or less disables it.
	/// </summary>
	public float postShootRecoilForce;
}

[Serializable]
public class SpreadProperties {
	/// <summary>
	/// Degrees between neighbouring bullets, fanned symmetrically around the aim.
	/// </summary>
	public float angleBetweenShots;
	/// <summary>
	/// Distance each bullet is moved from its spawn point along its fire direction.
	/// </summary>
	public float offsetFromSpawnPoint;
	public int bulletsPerSpread = 1;
}

public class ShootCommand : BehaviourCommand {
	public AttackProperties shootProperties;

	public SpreadProperties spreadProperties;

	private CoroutineWrapper shootCoroutine;

	protected Animator selfAnimator;

	protected virtual void Awake() {
		selfAnimator = GetComponent<Animator>();
	}

	private void Start() {
		//Make sure to stop any Pre-Shoot particle systems, since its possible the particle systems didn't get stopped if the Command was canceled
		foreach (ParticleSystem particle in shootProperties.preshootParticleSystems) {
			particle.Stop();

			if (particle.GetComponent<AudioSource>() != null) {
				particle.GetComponent<AudioSource>().Stop();
			}
		}
	}

	public enum ShootState { PreShoot, Shoot, PostShoot }

	public delegate void ShootStateEventHandler(GameObject sender, ShootState state, int? currentBurstIndex, int? totalBurstCount);

	public event ShootStateEventHandler EnteredShootStateEvent;

	public event ShootStateEventHandler ExitedShootStateEvent;

	public delegate void BulletInstantiatedEventHandler(GameObject sender, GameObject instantiatedBullet);

	public event BulletInstantiatedEventHandler BulletInstantiatedEvent;

	public override void Begin(GameObject targetObject, BehaviourCommandFinishedDelegate finishedDelegate) {
		base.Begin(targetObject, finishedDelegate);

		// Requires an EnemyController on the same object; End clears this flag again.
		GetComponent<EnemyController>().shooting = true;

		shootCoroutine = this.StartCoroutineWrapper(shoot());
	}

	protected override void BehaviourCommandUpdate() {
		base.BehaviourCommandUpdate();

		// Reads the state being transitioned into on layer 0, and once a phase's state is entered,
		// resets the bool that started that transition.
		AnimatorStateInfo animatorState = selfAnimator.GetNextAnimatorStateInfo(0);

		if (animatorState.nameHash == Animator.StringToHash("Base Layer.PreShoot")) {
			selfAnimator.SetBool(AnimationProperties.PreShooting, false);
		} else if (animatorState.nameHash == Animator.StringToHash("Base Layer.Shoot")) {
			selfAnimator.SetBool(AnimationProperties.Shooting, false);
		} else if (animatorState.nameHash == Animator.StringToHash("Base Layer.PostShoot")) {
			selfAnimator.SetBool(AnimationProperties.PostShooting, false);
		}
	}

	public override void Cancel() {
		Cancel(true);
	}

	/// <summary>
	/// Passing false stops the attack without reporting completion, leaving the command's end to
	/// the caller.
	/// </summary>
	public void Cancel(bool callEnd) {
		if (shootCoroutine != null) {
			shootCoroutine.Cancel();
			shootCoroutine = null;
		}

		foreach (ParticleSystem particle in shootProperties.preshootParticleSystems) {
			particle.Stop();

			if (particle.GetComponent<AudioSource>() != null) {
				particle.GetComponent<AudioSource>().Stop();
			}
		}

		// Shoot particles are also cleared, so particles already emitted vanish immediately.
		foreach (ParticleSystem particle in shootProperties.shootParticleSystems) {
			particle.Stop();
			particle.Clear();
		}

		// Only bools for phases with a nonzero clip length are reset, matching the phases the
		// coroutine waits through.
		if (shootProperties.preShootClipLength != 0) {
			selfAnimator.SetBool(AnimationProperties.PreShooting, false);
		}

		if (shootProperties.shootClipLength != 0) {
			selfAnimator.SetBool(AnimationProperties.Shooting, false);
		}

		if (shootProperties.postShootClipLength != 0) {
			selfAnimator.SetBool(AnimationProperties.PostShooting, false);
		}

		if (callEnd) {
			End();
		}
	}

	public override void End() {
		base.End();

		// Clears the reference after base.End, so a later Cancel won't try to cancel a finished
		// coroutine.
		shootCoroutine = null;

		GetComponent<EnemyController>().shooting = false;
	}

	IEnumerator shoot() {
		selfAnimator.speed = 1;

		// With a zero preShootClipLength, this bool is cleared only by the check in
		// BehaviourCommandUpdate.
		if (shootProperties.usePreShootAnimation) {
			selfAnimator.SetBool(AnimationProperties.PreShooting, true);
		}

		selfAnimator.SetBool(AnimationProperties.PostShooting, false);
		selfAnimator.SetBool(AnimationProperties.Shooting, false);

		if (EnteredShootStateEvent != null) {
			EnteredShootStateEvent(gameObject, ShootState.PreShoot, null, null);
		}

		if (shootProperties.preShootClipLength != 0) {
			if (shootProperties.usePreShootAnimation) {
				selfAnimator.SetBool(AnimationProperties.PreShooting, true);
			}

			foreach (ParticleSystem particle in shootProperties.preshootParticleSystems) {
				particle.Play();

				AudioSource preshootAudio;
				if (particle.GetComponent<AudioSource>(out preshootAudio)) {
					preshootAudio.Play();
				}
			}
			
			// If the command is cancelled during this wait, the particles keep running, and Cancel
			// stops them.
			yield return new WaitForSeconds(shootProperties.preShootClipLength);

			selfAnimator.SetBool(AnimationProperties.PreShooting, false);

			foreach (ParticleSystem particle in shootProperties.preshootParticleSystems) {
				particle.Stop();

				AudioSource preshootAudio;
				if (particle.GetComponent<AudioSource>(out preshootAudio)) {
					preshootAudio.Stop();
				}
			}
		}

		if (ExitedShootStateEvent != null) {
			ExitedShootStateEvent.Invoke(gameObject, ShootState.PreShoot, null, null);
		}

		// Example: burstNumber 3 with one extra spawn point fires 6 spread groups over 3 rounds,
		// with each round separated by the shoot and post-shoot waits.
		for (int i = 0; i < shootProperties.burstNumber; i++) {
			fireBullet(shootProperties.bulletSpawnPoint);

			foreach (GameObject spawnPoint in shootProperties.additionalBulletSpawnPoints) {
				fireBullet(spawnPoint);
			}

			foreach (ParticleSystem particle in shootProperties.shootParticleSystems) {
				particle.Clear();
				particle.Play();
			}

			if (shootProperties.postShootRecoilForce > 0) {
				// Recoil uses the shooter-to-target direction, including z, and needs a Rigidbody.
				Vector3 vectorToTarget = (targetObject.transform.position - transform.position).normalized;
				GetComponent<Rigidbody>().AddForce(-vectorToTarget*shootProperties.postShootRecoilForce, ForceMode.Impulse);
			}

			if (EnteredShootStateEvent != null) {
				EnteredShootStateEvent(gameObject, ShootState.Shoot, i, shootProperties.burstNumber);
			}

			if (shootProperties.shootClipLength != 0) {
				if (shootProperties.useShootAnimation) {
					selfAnimator.SetBool(AnimationProperties.Shooting, true);
				}

				yield return new WaitForSeconds(shootProperties.shootClipLength);

				selfAnimator.SetBool(AnimationProperties.Shooting, false);
			}

			if (ExitedShootStateEvent != null) {
				ExitedShootStateEvent.Invoke(gameObject, ShootState.Shoot, i, shootProperties.burstNumber);
			}

			if (EnteredShootStateEvent != null) {
				EnteredShootStateEvent.Invoke(gameObject, ShootState.PostShoot, i, shootProperties.burstNumber);
			}

			if (shootProperties.postShootClipLength != 0) {
				if (shootProperties.usePostShootAnimation) {
					selfAnimator.SetBool(AnimationProperties.PostShooting, true);
				}

				yield return new WaitForSeconds(shootProperties.postShootClipLength);

				selfAnimator.SetBool(AnimationProperties.PostShooting, false);
			}

			if (ExitedShootStateEvent != null) {
				ExitedShootStateEvent.Invoke(gameObject, ShootState.PostShoot, i, shootProperties.burstNumber);
			}
		}

		// Reached only after every round completes, so End reports a normal finish.
		End();
	}

	private void fireBullet(GameObject spawnPoint) {
		// Centres the fan on the aim: 3 bullets 10 degrees apart start at -10 and give -10, 0 and
		// 10, while a single bullet gives 0.
		float startingAngle = -((spreadProperties.bulletsPerSpread - 1)/2f)*spreadProperties.angleBetweenShots;

		Vector3 vectorToTarget = Vector3.zero;

		if (shootProperties.useSpawnPointToCalculateAngleToShip) {
			vectorToTarget = targetObject.transform.position - spawnPoint.transform.position;
		} else {
			vectorToTarget = targetObject.transform.position - transform.position;
		}

		// Flattens aim to the xy plane; bullets also spawn at z 0.
		vectorToTarget = new Vector3(vectorToTarget.x, vectorToTarget.y, 0);

		if (shootProperties.copySpawnPointOrientation) {
			// Overrides the computed aim, so useSpawnPointToCalculateAngleToShip has no effect
			// when this is set.
			vectorToTarget = spawnPoint.transform.up;
		}

		for (int i = 0; i < spreadProperties.bulletsPerSpread; i++) {
			float spreadAngle = startingAngle + i*spreadProperties.angleBetweenShots;

			GameObject bullet = Instantiate(shootProperties.bullet, new Vector3(spawnPoint.transform.position.x,
																				spawnPoint.transform.position.y,
																				0),
																	Quaternion.identity) as GameObject;

			if (BulletInstantiatedEvent != null) {
				BulletInstantiatedEvent.Invoke(gameObject, bullet);
			}

			// Rotates the aim about z by the spread angle, and skips the rotation for a zero
			// angle.
			Vector3 fireVector = spreadAngle != 0f ? Quaternion.Euler(0, 0, spreadAngle) * vectorToTarget : vectorToTarget;

			// Translate works in the bullet's local space, which matches world space here because
			// the bullet spawns with identity rotation.
			bullet.transform.Translate(fireVector.normalized * spreadProperties.offsetFromSpawnPoint);

			BulletController bulletController;
			// A bullet with a BulletController gets an enemy origin and the fire vector, and a
			// homing bullet also gets the target.
			if (bullet.GetComponent(out bulletController)) {
				bulletController.origin = BulletController.BulletOrigin.Enemy;
				bulletController.initialVector = fireVector;

				if (bulletController.movementType == BulletController.MovementType.Homing) {
					bulletController.homingTarget = targetObject;
				}
			} else if (shootProperties.copySpawnPointOrientation) {
				bullet.transform.rotation = spawnPoint.transform.rotation;
			}
		}
	}
}
