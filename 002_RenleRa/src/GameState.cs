/// <summary>
/// Where the current level is in its life, from the title screen to game over.
/// </summary>
public enum GameState
{
	Start,
	WaitingToStart,
	Starting,
	Playing,
	GameOver
}
