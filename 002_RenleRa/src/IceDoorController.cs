/*
 * Melts when any collider carrying ElementalFire enters: it spawns thaw particles, hands remains
 * to the Misc folder, and destroys the door. A bullet that causes the melt is also destroyed, but
 * only if its speed is above zero.
 */
using UnityEngine;

public class IceDoorController : MonoBehaviour
{
	public GameObject thawParticlesPrefab;
	public GameObject remains;
	
	private void OnTriggerEnter(Collider other)
	{
		if (other.GetComponent<ElementalFire>() != null)
		{
			thaw();
			
			BulletController bullet;
			
			//deal with bullets
			if (other.GetComponent(out bullet) && bullet.speed > 0) 
			{
				bullet.DestroyBullet();
			}
		}
	}
	
	private void thaw()
	{
		Instantiate(thawParticlesPrefab, GetComponent<Transform>().position, GetComponent<Transform>().rotation);
		
		FolderManager.SharedInstance.PutInFolder(remains, Folder.Misc);
		
		Destroy(gameObject);
	}
}
