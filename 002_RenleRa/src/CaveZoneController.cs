/*
 * Treats this trigger as shelter from the snowstorm, telling the storm when the ship's hit sphere
 * enters or leaves. If no Snowstorm-tagged object exists at Start, this component removes itself
 * and the GameObject remains.
 */
using UnityEngine;

public class CaveZoneController : MonoBehaviour
{
	private SnowstormController snowstormController;
	
	private void Start()
	{
		GameObject snowstorm = GameObject.FindWithTag("Snowstorm");
		
		if (snowstorm != null)
		{
			snowstormController = snowstorm.GetComponent<SnowstormController>();
		}
		else
		{
			Destroy(this);
		}
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if (snowstormController != null && other.CompareTag("ShipHitSphere"))
		{
			snowstormController.EnterShelter();
		}
	}
	
	private void OnTriggerExit(Collider other)
	{
		if (snowstormController != null && other.CompareTag("ShipHitSphere"))
		{
			snowstormController.ExitShelter();
		}
	}
}
