/*
 * Chains tutorial events on a map tile. When a placeholder is replaced, the controller listens for
 * the replacement pod being triggered, and then for the spawned powerup poofing. The poof unhides
 * the minimap. Then, each after 1.5 seconds, a persistent control bubble appears on the ship's
 * first Map station and the map dialog starts.
 */
using UnityEngine;
using System.Collections;

public class TutorialMapTileController : MonoBehaviour, IPlaceholderReplacementNotificationHandler
{
	private static readonly float WaitTimeBeforeShowingControlBubble = 1.5f;
	
	private static readonly float WaitTimeBeforeShowingMapDialog			= 1.5f;
	
	/* placeholders */
	public void PlaceholderReplaced(GameObject placeholder, GameObject replacement)
	{
		replacement.GetComponent<PowerupPodCaseButtonController>().PowerupPodCaseTriggeredEvent += powerupPodCaseTriggeredEventHandler;
	}
	
	private void powerupPodCaseTriggeredEventHandler(GameObject powerupPodCase, GameObject spawnedPowerup)
	{
		spawnedPowerup.GetComponent<PowerupController>().PoofEvent += poofEventHandler;
	}
	
	private void poofEventHandler(GameObject powerup)
	{
		SceneSingleton<MinimapController>.SharedSceneInstance.hidden = false;
		
		CoroutineTimer.RunTimer(WaitTimeBeforeShowingControlBubble, gameObject, delegate() {
			System.Collections.Generic.IList<GameObject> controlStations	= GameObject.FindWithTag("Ship").GetComponent<ShipController>().GetControlStations(ControlID.Map);
			// Expects the ship to have at least one Map station; the station at index 0 gets the
			// bubble.
			controlStations[0].GetComponent<ControlStation>().ShowPersistentControlBubble();
		});
		
		CoroutineTimer.RunTimer(WaitTimeBeforeShowingMapDialog, gameObject, delegate() {
			// Single-player mode gets its own dialog text key, and every other mode uses the
			// shared one.
			if (GameStateManager.SharedInstance.currentGameMode == GameMode.Mode1P)
			{
				SceneSingleton<DialogBox>.SharedSceneInstance.StartTextSequence(Localizer.SharedInstance.GetStringValue("Dialog.Tutorial.GetMap1Player"), true, null);
			}
			else
			{
				SceneSingleton<DialogBox>.SharedSceneInstance.StartTextSequence(Localizer.SharedInstance.GetStringValue("Dialog.Tutorial.GetMap"), true, null);
			}
		});
	}
}
