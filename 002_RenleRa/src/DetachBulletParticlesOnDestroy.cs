/*
 * When BulletController raises BulletWillBeDestroyedEvent, calls Detach(false) so the particle
 * systems outlive the bullet; the bullet object is not destroyed here.
 */
using UnityEngine;

public class DetachBulletParticlesOnDestroy : MonoBehaviour
{
	void OnEnable()
	{
		GetComponent<BulletController>().BulletWillBeDestroyedEvent += bulletWillBeDestroyedEventHandler;
	}

	void OnDisable()
	{
		GetComponent<BulletController>().BulletWillBeDestroyedEvent -= bulletWillBeDestroyedEventHandler;
	}

	void bulletWillBeDestroyedEventHandler(GameObject bullet)
	{
		GetComponent<DetachParticleSystems>().Detach(false);
	}
}
