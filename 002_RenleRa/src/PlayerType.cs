/// <summary>
/// Who drives a player: a person at a controller or the CPU partner.
/// </summary>
public enum PlayerType
{
	User,
	CPU
}
