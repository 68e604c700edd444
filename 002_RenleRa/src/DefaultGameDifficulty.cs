/// <summary>
/// Holds two static index bounds: MinIndex is -1, and MaxIndex keeps the int default of 0.
/// </summary>
public static class DefaultGameDifficulty
{
	public static readonly int MaxIndex;
	public static readonly int MinIndex = -1;
}
