using System;
using UnityEngine;

/// <summary>
/// Tells a modal's listeners how it was closed and which object opened it.
/// </summary>
public class DismissModalEventArgs : EventArgs
{
	public ButtonCallback buttonCallback;
	public GameObject buttonSender;

	public DismissModalEventArgs(ButtonCallback buttonCallback, GameObject buttonSender)
	{
		this.buttonCallback = buttonCallback;
		this.buttonSender = buttonSender;
	}
}
