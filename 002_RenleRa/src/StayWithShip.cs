using UnityEngine;

public class StayWithShip : MonoBehaviour {
	
    private GameObject ship;

	// Use this for initialization
	void Start () {
	    ship = GameObject.FindWithTag("Ship");
	}
	
	// Update is called once per frame
	void Update () {
	    // Follows only while the ship is active; the position is left as it was when the ship is
	    // hidden or destroyed.
	    if (ship && ship.activeSelf)
	        transform.position = ship.transform.position;
	}
}
