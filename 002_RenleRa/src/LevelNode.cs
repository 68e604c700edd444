/// <summary>
/// Names of the level's well-known objects, used as tags and child names.
/// </summary>
public class LevelNode
{
	public enum Identifier
	{
		Ship,
		PlayerDusts,
		PlayerSpawnPoint
	}
}
