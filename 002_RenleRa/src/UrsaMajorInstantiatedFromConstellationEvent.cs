/// <summary>
/// Marker event with no data. It is raised when the constellation intro instantiates the Ursa Major
/// boss.
/// </summary>
public class UrsaMajorInstantiatedFromConstellationEvent : GameEvent
{
}
