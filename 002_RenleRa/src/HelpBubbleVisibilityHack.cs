/*
 * While the game is playing, casts a ray from the target toward the ship against the ScreenBox
 * layer. It writes one tenth of the hit distance, with one decimal place, into the help bubble
 * text. The bubble is hidden when the hit is within 5 units and shown otherwise. target is not
 * serialized, so code must assign it before Update runs.
 */
using UnityEngine;

public class HelpBubbleVisibilityHack : MonoBehaviour {
	[System.NonSerialized]
	public GameObject target;
	[System.NonSerialized]
	public bool useStaticIcon = true;

	private GameObject helpBubble;
	private GameObject ship;
	private HelpBubbleController helpBubbleController;

    void Start () {
		ship = GameObject.FindWithTag("Ship");
		helpBubbleController = GetComponent<HelpBubbleController> ();
	}
	
	void Update () {
		if (GameStateManager.SharedInstance.currentState == GameState.Playing) {
            Vector3 targetPosition = target.transform.position;
            Vector3 vectorToShip = ship.transform.position - target.transform.position;
			// NameToLayer returns the layer index, and shifting 1 by that index builds a mask that
			// hits only that layer.
			int layerMask = 1 << LayerMask.NameToLayer("ScreenBox");
			RaycastHit hit;
			if (Physics.Raycast(targetPosition, vectorToShip, out hit, Mathf.Infinity, layerMask)) {
                var hitDistance = hit.distance;
                var hitPoint = hit.point;
				Debug.DrawLine(targetPosition, hitPoint, Color.green);	
            	float distanceInCm = hitDistance;
				// For example, a hit distance of 37 is shown as "3.7".
				helpBubbleController.distanceTextMesh.text = (distanceInCm * 0.1f).ToString("0.0");
				if (distanceInCm <= 5.0f) {
					helpBubbleController.Disappear();
				} else {
					helpBubbleController.Appear();
				}
			}
		}
	}
}
