/*
 * On Start, finds the ship by tag and hides every control station registered under each listed
 * ControlID by calling Hide on its HideStation component.
 */
using UnityEngine;
using System.Collections.Generic;


public class HideStationsOnStart : MonoBehaviour
{
    public ControlID[] stationsToHide;

    void Start()
    {
        ShipController shipController = GameObject.FindWithTag("Ship").GetComponent<ShipController>();
        
        foreach (ControlID controlID in stationsToHide)
        {
            IList<GameObject> stations = shipController.GetControlStations(controlID);
            foreach (GameObject station in stations)
            {
                station.GetComponent<HideStation>().Hide();
            }
        }
    }
}
