/*
 * Shatter plays the shudder animation on the plane. Its completion callback hides the sparks and
 * the plane and spawns the shatter effect at the door's position, while the GameObject itself
 * stays.
 */
using UnityEngine;

public class CrystalDoorController : MonoBehaviour
{
	private static readonly string ShudderAnimationName = "CrystalDoorShudder";
	
	public GameObject plane;
	public GameObject sparksParticles;
	public GameObject shatterPrefab;
	
	public void Shatter()
	{
		plane.GetComponent<TimeScaleIndependentAnimation>().Play(ShudderAnimationName, 
				() =>
				{
					sparksParticles.SetActive(false);
					plane.SetActive(false);
			
					Instantiate(shatterPrefab, transform.position, Quaternion.identity);
				});
	}
}
