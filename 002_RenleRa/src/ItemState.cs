/// <summary>
/// Where an item is: loose in the ship (falling or lying), in a player's hands, or in a station
/// socket. Loose is the default, so a freshly spawned item falls.
/// </summary>
public enum ItemState
{
	Dropped,
	Held,
	Socketed,
	// Other names the callers use for a loose item.
	Idle = Dropped,
	Loose = Dropped,
	Spawned = Dropped,
}
