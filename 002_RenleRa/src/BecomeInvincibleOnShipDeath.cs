/*
 * Makes this object's HealthAndDamageNew invincible when a ShipWillDestroyEvent is raised. It
 * listens on the shared EventManager only while enabled, and never turns invincibility off.
 */
using UnityEngine;

public class BecomeInvincibleOnShipDeath : MonoBehaviour
{
	#region MonoBehaviour Methods
	
	void OnEnable ()
	{
		EventManager.SharedInstance.AddListener<ShipWillDestroyEvent>( shipWillDestroyEventHandler );
	}	
	
	void OnDisable ()
	{
		EventManager.SharedInstance.RemoveListener<ShipWillDestroyEvent>( shipWillDestroyEventHandler );
	}
	
	#endregion
	#region Event Handlers
	
	private void shipWillDestroyEventHandler ( ShipWillDestroyEvent e )
	{
		GetComponent<HealthAndDamageNew>().isInvincible = true;
	}

	#endregion
}
