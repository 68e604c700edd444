using UnityEngine;

/// <summary>
/// Temporary bullet tester class to facilitate testing of bullet systems.
/// </summary>
public class BulletTester : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        // Awake runs before Start, so the target is set before the bullet's first frame.
        GetComponent<BulletController>().homingTarget = GameObject.FindWithTag("Ship");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
