/// <summary>
/// Something round that reports its radius, such as a planet, sun or the ship.
/// </summary>
public interface IRadiusProvider
{
	float radius { get; }
}
