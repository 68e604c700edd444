using System;
using UnityEngine;

/// <summary>
/// Runs the upgrade store between levels. Its first view is the store screen; when the store
/// closes, the purchase is written to the save and the next level starts.
/// </summary>
public class StoreMenuController : MenuController
{
	private CampaignLaunchOptions launchOptions;
	private int nextLevelNumber;
	private CampaignLevelLoadProperties loadProperties;

	/// <summary>
	/// Called right after the store is created, before its first view appears.
	/// </summary>
	public void LaunchStore(CampaignLaunchOptions launchOptions, int nextLevelNumber, CampaignLevelLoadProperties loadProperties)
	{
		this.launchOptions = launchOptions;
		this.nextLevelNumber = nextLevelNumber;
		this.loadProperties = loadProperties;
	}

	protected override void menuEventHandler(GameObject sender, MenuEventArgs eventArgs)
	{
		if (eventArgs.menuEvent != MenuEventArgs.EventType.CloseMenuEvent)
			return;

		navigationController.MenuEvent -= menuEventHandler;

		// A failed write is logged and the next level still starts.
		SaveDataManager.SharedInstance.WriteUserSaveData(delegate(Exception exception) {
			if (exception != null)
				Debugger.Log("Error saving data: " + exception.Message);

			GameManager.SharedInstance.StartCampaignLevel(launchOptions, nextLevelNumber, loadProperties, null, true);
		});
	}
}
