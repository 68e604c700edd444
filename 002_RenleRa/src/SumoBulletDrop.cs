/*
 * On each tick of bulletSpawnTimer, drops a bullet at the spawn point, flattened to z = 0, and
 * plays a sound with randomized pitch. The bullet is aimed in the XY plane at the current target
 * of the EnemyController's attack behaviour. Homing bullets are also given that target to follow.
 */
using UnityEngine;

public class SumoBulletDrop : MonoBehaviour
{
	public CoroutineTimer bulletSpawnTimer;
	public Transform bulletSpawnPointTransform;
	public AudioSource audioBulletDrop;
	public GameObject bulletPrefab;

	Transform selfTransform;
	PitchRandomizer pitchRandomizer;

	void Awake()
	{
		selfTransform = GetComponent<Transform>();
		pitchRandomizer = audioBulletDrop.GetComponent<PitchRandomizer>();
	}

	void Start()
	{
		bulletSpawnTimer.Start(gameObject, spawnBullet);
	}

	void spawnBullet()
	{
		// The target is read on every shot, so the aim follows whatever the attack behaviour is
		// targeting at that moment.
		GameObject target = GetComponent<EnemyController>().attackBehaviour.target;
		
		Vector3 vectorToShip = target.GetComponent<Transform>().position - selfTransform.position;
		// Dropping z keeps the aim in the play plane.
		vectorToShip = new Vector3(vectorToShip.x, vectorToShip.y, 0);
		
		GameObject newBullet = Instantiate(bulletPrefab, new Vector3(bulletSpawnPointTransform.position.x, bulletSpawnPointTransform.position.y, 0), Quaternion.identity) as GameObject;
		
		pitchRandomizer.RandomizePitch();
		
		audioBulletDrop.Play();
		
		BulletController controller = newBullet.GetComponent<BulletController>();
		
		// A prefab without BulletController is still spawned with its sound, but it is not given
		// an origin or an aim.
		if (controller != null)
		{
			controller.origin = BulletController.BulletOrigin.Enemy;
			controller.initialVector = vectorToShip;
			
			if (controller.movementType == BulletController.MovementType.Homing)
			{
				controller.homingTarget = target;
			}
		}
	}
}
