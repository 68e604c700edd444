/*
 * Returns the ship health factor for the campaign difficulty from DifficultyConstants, and 0 when
 * no object is tagged CampaignLevel or the difficulty matches none of the three cases.
 */
using UnityEngine;

public class ShipDifficultyHealthModifier : HealthModifier
{

	public override float GetModifier()
	{
		var campaignLevel = GameObject.FindWithTag("CampaignLevel");
		if (campaignLevel != null)
		{
			var difficulty = campaignLevel.GetComponent<CampaignLevelController>().launchOptions.difficulty;
			switch (difficulty)
			{
			case GameDifficulty.Easy:
				return DifficultyConstants.ShipHealthModifierEasyMode;
			case GameDifficulty.Normal:
				return DifficultyConstants.ShipHealthModifierNormalMode;
			case GameDifficulty.Hard:
				return DifficultyConstants.ShipHealthModifierHardMode;
			}
		}

		return 0;
	}
}
