/// <summary>
/// Whether a floor button is pressed.
/// </summary>
public enum ButtonState
{
	NotTriggered,
	Triggered
}
