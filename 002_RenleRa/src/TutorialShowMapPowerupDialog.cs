/*
 * Starts the map-marker tutorial dialog one second after a point-of-interest powerup hits the
 * ship. It listens only while the component is enabled, since the listener is added in OnEnable
 * and removed in OnDisable.
 */
using UnityEngine;

public class TutorialShowMapPowerupDialog : MonoBehaviour
{
	private static readonly float DelayBeforeMapMarkerText		= 1f;
	
	private void OnEnable()
	{
		EventManager.SharedInstance.AddListener<PowerupHitShipEvent>(powerupHitShipEventHandler);
	}
	
	private void OnDisable()
	{
		EventManager.SharedInstance.RemoveListener<PowerupHitShipEvent>(powerupHitShipEventHandler);
	}
	
	private void powerupHitShipEventHandler(PowerupHitShipEvent e)
	{
		// Any other powerup type is ignored.
		if(e.powerup.GetComponent<PowerupController>().type == PowerupController.PowerupType.PointOfInterest)
		{
			CoroutineTimer.RunTimer(DelayBeforeMapMarkerText, gameObject, delegate() {
				SceneSingleton<DialogBox>.SharedSceneInstance.StartTextSequence(Localizer.SharedInstance.GetStringValue("Dialog.Tutorial.MapMarker"), true, null);
			});
		}
	}
}
