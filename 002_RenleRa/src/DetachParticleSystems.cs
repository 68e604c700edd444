/*
 * Passes each listed particle object to FolderManager's Misc folder, stops its emission and gives
 * it a SelfDestruct with a lifespan of keepTime. With destroyObject true, it then destroys this
 * GameObject.
 */
using UnityEngine;

public class DetachParticleSystems : MonoBehaviour
{
	public GameObject[] particleSystemObjects;
	public float keepTime = 2f;

	public void Detach(bool destroyObject)
	{
		foreach (var particleSystemObject in particleSystemObjects)
		{
			FolderManager.SharedInstance.PutInFolder(particleSystemObject, Folder.Misc);
			ParticleSystem particleSystem = particleSystemObject.GetComponent<ParticleSystem>();
			particleSystem.enableEmission = false;
			
			SelfDestruct selfDestruct = particleSystemObject.AddComponent<SelfDestruct>();
			selfDestruct.lifespan = keepTime;
			selfDestruct.dontPutInFolder = true;
		}

		if (destroyObject)
		{
			Destroy(gameObject);
		}
	}
}
