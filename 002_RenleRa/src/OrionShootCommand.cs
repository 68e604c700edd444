/*
 * Before each shot, moves Orion's bullet spawn point and its first pre-shoot and shoot particle
 * systems onto whichever side spawn parent is nearer the target. It then runs the base
 * ShootCommand.
 */
using UnityEngine;

public class OrionShootCommand : ShootCommand {

	enum side {
		left,
		right
	};

	public Transform rSpawnPointParentTransform;
	public Transform lSpawnPointParentTransform;

	Transform bulletSpawnPointTransform;
	Transform selfTransform;
	Transform preShootParticlesTransform;
	Transform shootParticlesTransform;

	public override void Begin (GameObject targetObject, BehaviourCommandFinishedDelegate finishedDelegate) {

		// These must be cached before whichSideCloser runs, since it reads selfTransform.
		selfTransform = GetComponent<Transform>();
		bulletSpawnPointTransform = shootProperties.bulletSpawnPoint.GetComponent<Transform>();
		// Only index 0 of each particle array is moved; any further systems stay where they are.
		preShootParticlesTransform = shootProperties.preshootParticleSystems[0].GetComponent<Transform>();
		shootParticlesTransform = shootProperties.shootParticleSystems[0].GetComponent<Transform>();

		side sideOfOrion = whichSideCloser(targetObject.GetComponent<Transform>());
		if (sideOfOrion == side.right) {
			prepareGameObjects(rSpawnPointParentTransform);
		} else {
			prepareGameObjects(lSpawnPointParentTransform);
		}

		base.Begin(targetObject, finishedDelegate);

	}

	side whichSideCloser(Transform targetObjectTransform) {
		// Probes points 5 units along -right and +right of Orion. A tie returns right because the
		// comparison is strict.
		float distanceLeft = Vector3.Distance(selfTransform.position - selfTransform.right * 5, targetObjectTransform.position);
		float distanceRight = Vector3.Distance(selfTransform.position + selfTransform.right * 5, targetObjectTransform.position);
		if (distanceLeft < distanceRight) {
			return side.left;
		} else {
			return side.right;
		}
	}

	void prepareGameObjects(Transform spawnPointParentTransform) {
		// Each object is attached to the chosen parent and moved to its position, so the base
		// command's bullet and particles come from that side.
		bulletSpawnPointTransform.parent = spawnPointParentTransform;
		bulletSpawnPointTransform.position = spawnPointParentTransform.position;
		bulletSpawnPointTransform.localRotation = Quaternion.identity;
		preShootParticlesTransform.position = spawnPointParentTransform.position;
		preShootParticlesTransform.localRotation = Quaternion.identity;
		preShootParticlesTransform.parent = spawnPointParentTransform;
		shootParticlesTransform.parent = spawnPointParentTransform;
		shootParticlesTransform.position = spawnPointParentTransform.position;
		shootParticlesTransform.localRotation = Quaternion.identity;
	}

	public override void End () {
		base.End();
	}

}
