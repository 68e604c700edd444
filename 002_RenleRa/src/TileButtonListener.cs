/*
 * Base class for objects that react to a TileButtonHandler's colour events. Start looks for the
 * handler on the parent, then on the grandparent, and subscribes unless listeningColor is None.
 * OnDestroy unsubscribes. The virtual handler receives events for every colour and does nothing
 * here.
 */
using UnityEngine;

public class TileButtonListener : MonoBehaviour
{
	public ButtonColor listeningColor;

	private TileButtonHandler tileButtonHandler;

	protected virtual void Start()
	{
		tileButtonHandler = transform.parent.GetComponent<TileButtonHandler>();
		if (tileButtonHandler == null)
		{
			tileButtonHandler = transform.parent.parent.GetComponent<TileButtonHandler>();
		}

		if (listeningColor != ButtonColor.None)
		{
			tileButtonHandler.ButtonStateChangedEvent += ButtonStateChangedEventHandler;
		}
	}

	private void OnDestroy()
	{
		if (listeningColor != ButtonColor.None && tileButtonHandler)
		{
			tileButtonHandler.ButtonStateChangedEvent -= ButtonStateChangedEventHandler;
		}
	}

	protected virtual void ButtonStateChangedEventHandler(ButtonColor buttonColor, ButtonState newState) { }
}
