/*
 * Every physics step, moves this object to the mean position of the listed transforms. The result
 * can be flattened onto the XY plane and then pushed a fixed distance toward the Ship-tagged
 * object while that object is active.
 */
using UnityEngine;

public class AveragePositionBetweenObjects : MonoBehaviour {
	
	public Transform[] objectTransformsToAverage;
	public bool zeroZPosition;
	public float offsetTowardsShip;
	
	private Transform selfTransform;
	private GameObject ship;
	
	void Awake() {
		selfTransform = GetComponent<Transform>();
	}
	
	void Start() {
		ship = GameObject.FindWithTag("Ship");
	}
	
	void FixedUpdate() {
		Vector3 averagePosition = Vector3.zero;
		
		foreach(Transform objectTransform in objectTransformsToAverage) {
			averagePosition += objectTransform.position;
		}
		
		// At least one transform is needed, because with an empty array the sum is divided by
		// zero.
		averagePosition /= (float) objectTransformsToAverage.Length;
		
		if(zeroZPosition) {
			averagePosition = averagePosition.XY();
		}
		
		if(offsetTowardsShip > 0f && ship.activeSelf) {
			averagePosition += (ship.transform.position - averagePosition).normalized * offsetTowardsShip;
		}
		
		selfTransform.position = averagePosition;
	}
}
