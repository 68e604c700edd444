using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tile positions of one placed tile or tile group in a LevelTileMap.
/// </summary>
public class LevelTileMetadata
{
	public List<Vector2> positions;

	public LevelTileMetadata(Vector2 position)
	{
		positions = new List<Vector2>();
		positions.Add(position);
	}

	public LevelTileMetadata(List<Vector2> positions)
	{
		this.positions = positions;
	}
}
