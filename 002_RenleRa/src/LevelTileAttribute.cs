using System;

/// <summary>
/// What a level tile is for; a tile can be several at once.
/// </summary>
[Flags]
public enum LevelTileAttribute
{
	None = 0,
	Start = 1,
	Exit = 2,
	MacGuffin = 4
}
