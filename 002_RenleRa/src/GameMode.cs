/// <summary>
/// Mode1P is one person with the CPU partner, Mode2P two people, Mode1PSavant one person driving
/// both characters from one pad.
/// </summary>
public enum GameMode
{
	Mode1P,
	Mode2P,
	Mode1PSavant
}
