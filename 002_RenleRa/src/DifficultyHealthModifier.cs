using UnityEngine;

public class DifficultyHealthModifier : HealthModifier
{
	public float normalModeMultiplier;
	public float hardModeMultiplier;

	/// <summary>
	/// Returns 1 for Easy or when no CampaignLevel exists, which leaves the health it multiplies unchanged.
	/// </summary>
	public override float GetModifier()
	{
		var campaignLevel = GameObject.FindWithTag("CampaignLevel");
		if (campaignLevel != null)
		{
			var difficulty = campaignLevel.GetComponent<CampaignLevelController>().launchOptions.difficulty;
			switch (difficulty)
			{
			case GameDifficulty.Normal:
				return normalModeMultiplier;
			case GameDifficulty.Hard:
				return hardModeMultiplier;
			}
		}

		return 1;
	}
}
