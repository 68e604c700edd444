/// <summary>
/// Something that spawns enemies and announces each batch it creates.
/// </summary>
public interface IEnemySpawner
{
	event EnemySpawnerTriggeredEventHandler EnemySpawnerTriggeredEvent;
}
