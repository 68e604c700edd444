/// <summary>
/// A map icon that shows a border while it is pinned to the edge of the map.
/// </summary>
public interface IBorderControl
{
	bool bordered { get; set; }
}
