/// <summary>
/// The colour group a button belongs to; buttons of one colour change state together.
/// </summary>
public enum ButtonColor
{
	None,
	Red,
	Green,
	Blue
}
