/// <summary>
/// The values are the difficulty indices the menus step through: -1 Easy, 0 Normal, 1 Hard.
/// </summary>
public enum GameDifficulty
{
	Easy = -1,
	Normal = 0,
	Hard = 1
}
