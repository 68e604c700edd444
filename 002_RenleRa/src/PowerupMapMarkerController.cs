/*
 * When PerformActions runs, the ship is found by tag. If it is active and has a Map control
 * station, the first such station shows sparkles at once and a persistent control bubble after
 * ControlPopupDelay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PowerupMapMarkerController : MonoBehaviour
{
	public GameObject controlSparklesPrefab;

	public void PerformActions()
	{
		GameObject ship = GameObject.FindWithTag("Ship");

		if (ship != null && ship.activeSelf)
		{
			IList<GameObject> controlStations = ship.GetComponent<ShipController>().GetControlStations(ControlID.Map);
			if (controlStations.Count > 0)
			{
				GameObject controlStation = controlStations.First();
				controlStation.GetComponent<ControlStation>().ShowControlSparklesOnPlane(controlSparklesPrefab);
				controlStation.GetComponent<ControlStation>().ShowPersistentControlBubbleDelayed(ControlPopupDelay);
			}
		}
	}

	/// <summary>
	/// Delay in seconds passed to the bubble call above.
	/// </summary>
	private static readonly float ControlPopupDelay = 1.5f;
}
