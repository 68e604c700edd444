/*
 * Reparents this object under the Ship-tagged object at Start, if one exists.
 */
using UnityEngine;

public class ParentToShip : MonoBehaviour {
	
	
	void Start() {

	    GameObject ship = GameObject.FindWithTag("Ship");
	    if (ship != null) {
	        transform.parent = ship.GetComponent<Transform>();
	    }

	}

}
