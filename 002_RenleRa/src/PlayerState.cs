/// <summary>
/// What a player is doing aboard the ship; PlayerInputController routes input by it.
/// </summary>
public enum PlayerState
{
	Move,
	Ladder,
	Controls,
}
