/*
 * When this object leaves a WaterTerrain or UnderwaterWaterTerrain trigger, detaches its particle
 * systems and destroys the object.
 */
using UnityEngine;

public class TriggerDetachParticleSystemsOnWaterTerrainExit : MonoBehaviour
{
	private void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("WaterTerrain") || other.CompareTag("UnderwaterWaterTerrain"))
		{
			GetComponent<DetachParticleSystems>().Detach(true);
		}
	}
}
