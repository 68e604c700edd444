/*
 * A placeholder that, in Awake unless cancelled, replaces itself with buttonPrefab at the same
 * position, rotation, parent and scale. It notifies each handler of the swap and then destroys
 * itself.
 */
using UnityEngine;

public class ButtonSpawner : MonoBehaviour, ICancellablePlaceholder
{
	public float timerLength;
	public ButtonState startState;
	public ButtonColor buttonColor;
	public GameObject buttonPrefab;
	public MonoBehaviour[] notificationHandlers;
	
	public bool cancelled { get; set; }
	
	private void Awake()
	{
		if (cancelled)
		{
			return;
		}

		ConvertToButton();
	}

	public void ConvertToButton()
	{
		GameObject newObject = Instantiate(buttonPrefab, transform.position, transform.rotation) as GameObject;
		newObject.transform.parent = transform.parent;
		newObject.transform.localScale = transform.localScale;

		ButtonController buttonController = newObject.GetComponent<ButtonController>();
		// These values are set after Instantiate but before the new button's Start runs setup, so
		// setup applies this colour and start state.
		buttonController.triggeredTimer.TimerDuration = timerLength;
		buttonController.startState = startState;
		buttonController.buttonColor = buttonColor;

		foreach (var behavior in notificationHandlers)
		{
			(behavior as IPlaceholderReplacementNotificationHandler).PlaceholderReplaced(gameObject, newObject);
		}

		Destroy(gameObject);
	}
}
