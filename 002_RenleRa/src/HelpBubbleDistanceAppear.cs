/*
 * Each frame asks the sibling HelpBubbleController to disappear when its displayDistance is at or
 * below disappearDistance, and to appear otherwise.
 */
using UnityEngine;

public class HelpBubbleDistanceAppear : MonoBehaviour
{
	public float disappearDistance;
	
	private HelpBubbleController helpBubbleController;
	
	private void Awake()
	{
		helpBubbleController = GetComponent<HelpBubbleController>();
	}
	
	private void Update()
	{
		// Appear or Disappear is called on every frame, not only when the distance crosses the
		// threshold.
		if (helpBubbleController.displayDistance <= disappearDistance)
		{
			helpBubbleController.Disappear();
		}
		else
		{
			helpBubbleController.Appear();
		}
	}
}
