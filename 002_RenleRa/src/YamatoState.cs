/// <summary>
/// Phases of a Yamato super weapon module; None before it starts and once it is gone.
/// </summary>
public enum YamatoState
{
	None,
	Ready,
	Firing,
	Cooldown,
}
