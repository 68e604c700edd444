/// <summary>
/// The kind of ship system a control station operates.
/// </summary>
public enum ControlID
{
	Turret,
	Yamato,
	Shield,
	Engine,
	Map
}
