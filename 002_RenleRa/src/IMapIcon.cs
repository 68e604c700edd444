using UnityEngine;

/// <summary>
/// An icon shown on the minimap and world map: the object to place, and whether it is hidden.
/// </summary>
public interface IMapIcon
{
	bool hidden { set; }
	GameObject displayObject { get; }
}
