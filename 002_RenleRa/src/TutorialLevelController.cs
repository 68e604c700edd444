/*
 * Hides tutorial ship stations inside the delegate given to CoroutineUtilities.WaitForNextFrame.
 * Map and Yamato stations are always hidden. Engine and Shield stations are also hidden, unless
 * the campaign level has additionalLevelOptions with restartAfterDeath set.
 */
using UnityEngine;
using System.Collections;

public class TutorialLevelController : MonoBehaviour
{
	void Start ()
	{
		StartCoroutine(CoroutineUtilities.WaitForNextFrame(delegate() {
			ShipController shipController	= GameObject.FindWithTag("Ship").GetComponent<ShipController>();
			hideStations(shipController, ControlID.Map);
			hideStations(shipController, ControlID.Yamato);
			
			CampaignLevelController campaignLevelController	= GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();
			if(campaignLevelController.additionalLevelOptions == null || campaignLevelController.additionalLevelOptions.restartAfterDeath == false)
			{
				hideStations(shipController, ControlID.Engine);
				hideStations(shipController, ControlID.Shield);
			}
		}));
	}
	
	private void hideStations(ShipController shipController, ControlID controlID)
	{
		// Every station the ship lists for the control ID must carry a HideStation component.
		System.Collections.Generic.IList<GameObject> controlStations	= shipController.GetControlStations(controlID);
		foreach(GameObject station in controlStations)
		{
			station.GetComponent<HideStation>().Hide();
		}
	}
}
