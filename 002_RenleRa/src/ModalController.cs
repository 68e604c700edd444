using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// A modal box: a message and up to two buttons. Confirm and cancel close it and tell the
/// listeners of DismissModalEvent which one was chosen.
/// </summary>
public class ModalController : MonoBehaviour
{
	public delegate void DismissModalEventHandler(GameObject sender, DismissModalEventArgs eventArgs);
	public event DismissModalEventHandler DismissModalEvent;

	public Text messageText;
	public Button confirmButton;
	public Button cancelButton;

	private GameObject buttonSender;

	/// <summary>
	/// Empty texts leave the prefab's own texts. With cancelDismisses, a cancel input on either
	/// button closes the modal as Cancel.
	/// </summary>
	public void Setup(GameObject buttonSender, string message, string confirmText, string cancelText, bool cancelDismisses)
	{
		this.buttonSender = buttonSender;
		setText(messageText, message);

		if (confirmButton != null)
		{
			setupButton(confirmButton, confirmText, ButtonCallback.Confirm, cancelDismisses);
		}
		if (cancelButton != null)
		{
			setupButton(cancelButton, cancelText, ButtonCallback.Cancel, cancelDismisses);
		}
	}

	/// <summary>
	/// Listeners are told before the modal's object is destroyed.
	/// </summary>
	public void DismissModal(ButtonCallback buttonCallback)
	{
		if (DismissModalEvent != null)
		{
			DismissModalEvent(gameObject, new DismissModalEventArgs(buttonCallback, buttonSender));
		}
		Destroy(gameObject);
	}

	private void setupButton(Button button, string text, ButtonCallback buttonCallback, bool cancelDismisses)
	{
		setText(button.GetComponentInChildren<Text>(), text);
		button.onClick.AddListener(delegate { DismissModal(buttonCallback); });

		if (cancelDismisses)
		{
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.Cancel;
			entry.callback = new EventTrigger.TriggerEvent();
			entry.callback.AddListener(delegate(BaseEventData eventData) { DismissModal(ButtonCallback.Cancel); });

			EventTrigger trigger = button.gameObject.AddComponent<EventTrigger>();
			trigger.delegates = new List<EventTrigger.Entry>();
			trigger.delegates.Add(entry);
		}
	}

	private void setText(Text textObject, string text)
	{
		if (!string.IsNullOrEmpty(text))
		{
			textObject.text = text;
		}
	}
}
