using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Opens modals under its own object and keeps the one shown last, which DismissCurrentModal
/// closes. A shown modal takes the selection: its first button, or nothing for a message alone.
/// </summary>
public class ModalManager : Singleton<ModalManager>
{
	private ModalController currentModal;

	public ModalController ShowModalMessage(GameObject buttonSender, string messageText)
	{
		return show(createModal(false, false), buttonSender, messageText, null, null, false);
	}

	public ModalController ShowModalOneButton(GameObject buttonSender, string messageText, string confirmText)
	{
		return show(createModal(true, false), buttonSender, messageText, confirmText, null, true);
	}

	public ModalController ShowModalTwoButton(GameObject buttonSender, string messageText, string confirmText, string cancelText)
	{
		return show(createModal(true, true), buttonSender, messageText, confirmText, cancelText, true);
	}

	/// <summary>
	/// Shows a copy of modalPrefab, which carries a ModalController (or a subclass) with its own
	/// buttons; empty texts keep the prefab's.
	/// </summary>
	public ModalController ShowCustomModal(GameObject modalPrefab, GameObject buttonSender, string messageText, string confirmText, string cancelText, bool cancelDismisses)
	{
		return show(Instantiate(modalPrefab), buttonSender, messageText, confirmText, cancelText, cancelDismisses);
	}

	public void DismissCurrentModal(ButtonCallback buttonCallback = ButtonCallback.None)
	{
		if (currentModal != null)
		{
			currentModal.DismissModal(buttonCallback);
		}
	}

	private ModalController show(GameObject modalGo, GameObject buttonSender, string messageText, string confirmText, string cancelText, bool cancelDismisses)
	{
		modalGo.transform.SetParent(transform, false);

		currentModal = modalGo.GetComponent<ModalController>();
		currentModal.Setup(buttonSender, messageText, confirmText, cancelText, cancelDismisses);
		// Subscribed before the caller's handler, so the modal is no longer current when a handler
		// opens the next one.
		currentModal.DismissModalEvent += dismissModalEventHandler;

		EventSystem.current.SetSelectedGameObject(UIController.FindFirstEnabledSelectable(modalGo));
		return currentModal;
	}

	private void dismissModalEventHandler(GameObject sender, DismissModalEventArgs eventArgs)
	{
		sender.GetComponent<ModalController>().DismissModalEvent -= dismissModalEventHandler;
		if (currentModal != null && currentModal.gameObject == sender)
		{
			currentModal = null;
		}
	}

	/// <summary>
	/// A plain modal: a message Text, then the buttons side by side, each with a Text label.
	/// </summary>
	private GameObject createModal(bool withConfirmButton, bool withCancelButton)
	{
		GameObject modalGo = new GameObject("Modal");
		ModalController modal = modalGo.AddComponent<ModalController>();
		modal.messageText = createChild(modalGo, "Message").AddComponent<Text>();
		if (withConfirmButton)
		{
			modal.confirmButton = createButton(modalGo, "ConfirmButton", Vector3.left);
		}
		if (withCancelButton)
		{
			modal.cancelButton = createButton(modalGo, "CancelButton", Vector3.right);
		}
		return modalGo;
	}

	private Button createButton(GameObject modalGo, string name, Vector3 localPosition)
	{
		GameObject buttonGo = createChild(modalGo, name);
		buttonGo.transform.localPosition = localPosition;
		createChild(buttonGo, "Text").AddComponent<Text>();
		return buttonGo.AddComponent<Button>();
	}

	private GameObject createChild(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		return child;
	}
}
