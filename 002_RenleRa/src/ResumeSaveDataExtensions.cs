/// <summary>
/// Extension class methods for ResumeSaveData.cs
/// </summary>
public static class ResumeSaveDataExtensions
{
	/// <summary>
	/// Generates the required data for resume launch.
	/// </summary>
	/// <returns><c>true</c>, if generating is successful, <c>false</c> otherwise.</returns>
	/// <param name="resumeSaveData">Resume save data object.</param>
	/// <param name="launchOptions">Returned launch options.</param>
	/// <param name="levelNumber">Returned level number.</param>
	/// <param name="loadProperties">Returned campaign level load properties object.</param>
	public static bool GenerateRequiredResumeData(this ResumeSaveData resumeSaveData,
	                                              out CampaignLaunchOptions launchOptions,
	                                              out int levelNumber,
	                                              out CampaignLevelLoadProperties loadProperties)
	{		
		// The world or ship lookup may fail if the saved prefix or ID is no longer known. The
		// check below catches that.
		World world = GameManager.SharedInstance.worldManager.GetWorldByPrefix(resumeSaveData.worldPrefix);
		Ship ship = GameManager.SharedInstance.shipManager.GetShipByID(resumeSaveData.shipID);

		// Both level numbers use 1-based indexing, so valid values run from 1 to
		// world.levels.Length. For example, with 5 levels, 0 and 6 are rejected.
		if (world == null ||
		    ship == null ||
		    resumeSaveData.startLevelNumber < 1 ||
		    resumeSaveData.startLevelNumber > world.levels.Length ||
		    resumeSaveData.currentLevelNumber < 1 ||
		    resumeSaveData.currentLevelNumber > world.levels.Length ||
		    resumeSaveData.campaignLevelLoadProperties == null)
		{
			/// This resume data is invalid
			launchOptions = null;
			// These out values are sentinels. Callers must check the return value before using
			// them.
			levelNumber = -1;
			loadProperties = null;
			return false;
		}
		
		/// The resume data is valid...
		launchOptions = new CampaignLaunchOptions(world, ship, resumeSaveData.difficulty, resumeSaveData.startLevelNumber);
		
		levelNumber = resumeSaveData.currentLevelNumber;
		
		// The stored object is passed on directly, not copied.
		loadProperties = resumeSaveData.campaignLevelLoadProperties;
		
		return true;
	}
}
