using UnityEngine;

/// <summary>
/// The campaign select scene's menu (tagged CampaignSelectMenu). GameManager sets the defaults
/// once the scene has loaded, before Start; the first view is the resume view when allowed and the
/// slot's resume data is valid, else the world select view. Both share the hub stage.
/// </summary>
public class CampaignSelectMenuController : MenuController
{
	public GameObject stage;
	public GameObject campaignResumeViewControllerPrefab;

	public int defaultCampaignIndex { get; set; }
	public GameDifficulty defaultDifficulty { get; set; }
	public bool canShowResume { get; set; }
	public bool showUnlockAnimation { get; set; }

	protected override GameObject pushFirstViewController()
	{
		CampaignLaunchOptions launchOptions;
		int levelNumber;
		CampaignLevelLoadProperties loadProperties;
		ResumeSaveData resumeData = SaveDataManager.SharedInstance.currentSaveSlot.globalData.resumeData;

		if (canShowResume && resumeData != null && resumeData.GenerateRequiredResumeData(out launchOptions, out levelNumber, out loadProperties))
		{
			navigationController = navigationControllerGo.GetComponent<NavigationController>();
			navigationController.MenuEvent += new NavigationController.MenuEventHandler(menuEventHandler);
			GameObject viewControllerGo = navigationController.Push(campaignResumeViewControllerPrefab);

			CampaignResumeViewController resumeViewController = viewControllerGo.GetComponent<CampaignResumeViewController>();
			resumeViewController.resumeLaunchOptions = launchOptions;
			resumeViewController.resumeLevelNumber = levelNumber;
			resumeViewController.resumeLoadProperties = loadProperties;
			resumeViewController.defaultDifficulty = launchOptions.difficulty;
			resumeViewController.stage = stage;
			return viewControllerGo;
		}
		return setupWorldSelect(base.pushFirstViewController());
	}

	/// <summary>
	/// The resume view's New Destination closes the menu; the world select view then follows.
	/// </summary>
	protected override void menuEventHandler(GameObject sender, MenuEventArgs eventArgs)
	{
		if (eventArgs.menuEvent == MenuEventArgs.EventType.CloseMenuEvent)
		{
			setupWorldSelect(navigationController.Push(firstViewControllerPrefab));
		}
	}

	private GameObject setupWorldSelect(GameObject viewControllerGo)
	{
		CampaignWorldSelectViewController worldSelectViewController = viewControllerGo.GetComponent<CampaignWorldSelectViewController>();
		worldSelectViewController.stage = stage;
		worldSelectViewController.defaultCampaignIndex = defaultCampaignIndex;
		worldSelectViewController.defaultDifficulty = defaultDifficulty;
		worldSelectViewController.showUnlockAnimation = showUnlockAnimation;
		return viewControllerGo;
	}
}
