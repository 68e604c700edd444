/// <summary>
/// Options holder with one flag, restartAfterDeath, which starts as false.
/// </summary>
public class AdditionalLevelOptions
{
	public bool restartAfterDeath = false;
}
