/*
 * Marks a sphere, centred at offset rotated by this object's rotation, that BoulderController uses
 * to choose cave or terrain props. In themes other than NoCaves, Underground and Underwater, Start
 * also spawns the theme's reverb zone at that centre and sizes it from radius. OnDestroy removes
 * that zone.
 */
using UnityEngine;

public class CavePropSpawnArea : MonoBehaviour
{
	public float radius = 20;
	public Vector3 offset;
	
	private GameObject reverbZone;

	private void Start()
	{
		// An object tagged LevelDetails with a ThemeController must exist when Start runs.
		ThemeController theme = GameObject.FindWithTag("LevelDetails").GetComponent<ThemeController>();

		if(theme.themeType != ThemeType.NoCaves && theme.themeType != ThemeType.Underground && theme.themeType != ThemeType.Underwater)
		{
			reverbZone = Instantiate(theme.reverbZonePrefab, transform.position + Quaternion.Euler(transform.rotation.eulerAngles) * offset, Quaternion.identity) as GameObject;

			AudioReverbZone audioReverbZone = reverbZone.GetComponent<AudioReverbZone>();

			if(audioReverbZone != null)
			{
				// Reverb is at full strength within 90% of the radius and fades out by the full
				// radius. For example, radius 20 gives full effect to 18 and none beyond 20.
				audioReverbZone.maxDistance = radius;
				audioReverbZone.minDistance = radius * 0.9f;	
			}
			
			reverbZone.GetComponent<SphereCollider>().radius = radius * 0.9f;
		}
	}

	private void OnDestroy()
	{
		if(reverbZone != null)
		{
			Destroy(reverbZone);
		}
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.blue;

		// The gizmo uses the same centre and radius as the cave test in BoulderController.
		Vector3 rotatedOffset = Quaternion.Euler(transform.rotation.eulerAngles) * offset;

		Gizmos.DrawWireSphere(transform.position + rotatedOffset, radius);
	}
}
