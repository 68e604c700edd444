/// <summary>
/// The store platforms the game is built for.
/// </summary>
public enum Platforms
{
	Standalone,
	Steam
}
