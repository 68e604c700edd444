/*
 * Moves a camera focus object between two boss halves, top and bottom, based on the ship's
 * distance to each. Begin caches each half's camera focus transform, registers the focus object
 * with the camera target, and turns updating on; End undoes this. Update does nothing until Begin
 * has run. The ship is looked up only once, in Start.
 */
using UnityEngine;

public class OrionTopBottomFocusController : MonoBehaviour
{
	public GameObject focusObject;
	public float topExitDistance, bottomExitDistance;
	
	bool running = false;
	
	GameObject ship;
	Transform shipTransform;
	Transform focusObjectTransform;
	Transform topTransform;
	Transform bottomTransform;
	
	void Start()
	{
		ship = GameObject.FindWithTag("Ship");
		// If no active ship exists at Start, shipTransform stays unset, and the same check in
		// Update keeps it from being read.
		if (GameObjectUtilities.NotNullAndActive(ship))
		{
			shipTransform = ship.transform;
		}
	}

	void Update()
	{
		if (running && GameObjectUtilities.NotNullAndActive(ship))
		{
			// Squared distances are compared against squared exit distances, which avoids square
			// roots.
			float distanceSqrToTop = (shipTransform.position - topTransform.position).sqrMagnitude;
			float distanceSqrToBottom = (shipTransform.position - bottomTransform.position).sqrMagnitude;
			
			// The ship is outside both exit radii, so the focus snaps to the nearer half.
			if (distanceSqrToTop > topExitDistance * topExitDistance && distanceSqrToBottom > bottomExitDistance * bottomExitDistance)
			{
				focusObjectTransform.position = distanceSqrToTop < distanceSqrToBottom ? topTransform.position : bottomTransform.position;
			}
			else if (distanceSqrToTop <= topExitDistance * topExitDistance && distanceSqrToBottom > bottomExitDistance * bottomExitDistance)
			{
				// The ship is inside only the top radius.
				focusObjectTransform.position = topTransform.position;
			}
			else if (distanceSqrToBottom <= bottomExitDistance * bottomExitDistance && distanceSqrToTop > topExitDistance * topExitDistance)
			{
				// The ship is inside only the bottom radius.
				focusObjectTransform.position = bottomTransform.position;
			}
			else
			{
				// The ship is inside both radii, so the focus uses the midpoint. For example, top
				// at (0,10) and bottom at (0,0) give (0,5).
				focusObjectTransform.position = (topTransform.position + bottomTransform.position) * 0.5f;
			}
		}
	}

	public void Begin(GameObject orionTop, GameObject orionBottom)
	{
		focusObjectTransform = focusObject.transform;
		
		topTransform = orionTop.GetComponent<FocusObjectIdentifier>().cameraFocusObject.transform;
		bottomTransform = orionBottom.GetComponent<FocusObjectIdentifier>().cameraFocusObject.transform;
		
		GameObject.FindWithTag("CameraTarget").GetComponent<CameraTarget>().RegisterCameraFocusTarget(focusObject);

		running = true;
	}

	public void End()
	{
		running = false;

		GameObject.FindWithTag("CameraTarget").GetComponent<CameraTarget>().UnregisterCameraFocusTarget(focusObject);

		// The cleared transforms are safe only because running is already false, and Update checks
		// it first.
		topTransform = bottomTransform = null;
	}
}
