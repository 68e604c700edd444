/*
 * Applies electrocution feedback while the ship's hit sphere is inside this trigger. On entry, if
 * the ship exists and is active, it spawns sparks parented to the ship, starts the sustained red
 * damage vignette and shakes the camera. On exit it destroys the most recently spawned sparks and
 * ends the vignette.
 */
using UnityEngine;

public class MakeSustainedShipSparks : MonoBehaviour
{
	#region Editor
	
	public GameObject shipElectrocutionSparksPrefab;
	
	#endregion
	#region Private

	private GameObject currentShipElectrocutionSparks;

	#endregion
	#region Unity Methods
	
	private void OnTriggerEnter ( Collider other )
	{
		if ( other.CompareTag( "ShipHitSphere" ) )
		{
			// Get ship object
			GameObject ship = GameObject.FindWithTag( "Ship" );
			if ( ship.NotNullAndActive() )
			{
				currentShipElectrocutionSparks = Instantiate( shipElectrocutionSparksPrefab, ship.transform.position, Quaternion.identity ) as GameObject;
				currentShipElectrocutionSparks.transform.parent = ship.transform;
				
				// Red damage vignette while ship is in field
				SceneSingleton<ScreenEffects>.SharedSceneInstance.BeginRedVignetteStayDamage();
				
				GameObject.FindWithTag( "CameraShaker" ).GetComponent<CameraShakerController>().ShakeCameraAnimation( CameraShakeAnimationType.Medium );
			}
		}
	}
	
	private void OnTriggerExit ( Collider other )
	{
		if ( other.CompareTag( "ShipHitSphere" ) )
		{
			// Null when the ship was missing on entry, because no sparks were spawned then.
			if ( currentShipElectrocutionSparks != null )
			{	
				Destroy( currentShipElectrocutionSparks );
			}
			
			// Stop red damage vignette while ship is in field
			SceneSingleton<ScreenEffects>.SharedSceneInstance.EndRedVignetteStayDamage();
		}
	}

	#endregion
}
