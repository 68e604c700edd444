/// <summary>
/// Holds a campaign's world, ship, difficulty and start level. The only constructor sets all four,
/// so the start level's default of 1 is always replaced.
/// </summary>
public class CampaignLaunchOptions
{
	public World world;
	public Ship ship;
	public GameDifficulty difficulty;
	public int startLevelNumber = 1;

	public CampaignLaunchOptions(World world, Ship ship, GameDifficulty difficulty, int startLevelNumber)
	{
		this.world = world;
		this.ship = ship;
		this.difficulty = difficulty;
		this.startLevelNumber = startLevelNumber;
	}
}
