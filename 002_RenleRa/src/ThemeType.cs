/// <summary>
/// The kind of place a level's theme shows; decides caves, reverb and water behaviour.
/// </summary>
public enum ThemeType
{
	Normal,
	NoCaves,
	Underground,
	Underwater
}
