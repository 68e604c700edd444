/// <summary>
/// Which way a modal was closed: by code (None), its confirm button, or its cancel button or input.
/// </summary>
public enum ButtonCallback
{
	None,
	Confirm,
	Cancel
}
