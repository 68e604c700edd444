/*
 * Builds the level's pause menu as a scene object and the prefabs it pushes. PauseMenu gives a
 * PauseMenuController the navigation object from hubNavigation and the pause view. pauseMenuView
 * wires three of that view's buttons by handler name and attaches the options view and the
 * change-difficulty view, which changeDifficultyView builds with the difficulty controls. Each
 * builder calls Views.Column last, so the column holds every child that exists at that point.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's pause menu: a PauseMenuController over its navigation controller, whose view is
/// the pause menu with a button a handler, pushing the options and the change difficulty views.
/// </summary>
public static partial class SceneTable
{
	public static void PauseMenu()
	{
		GameObject navigation = hubNavigation();
		// The setup runs while the object is still inactive, so these fields are set before
		// PauseMenuController wakes.
		Prefabs.SceneObject("PauseMenu", delegate(GameObject gameObject)
		{
			PauseMenuController menu = gameObject.GetComponent<PauseMenuController>();
			menu.navigationControllerGo = navigation;
			// Fill has already put a plain placeholder prefab in this field, because it runs
			// before setup; null clears it.
			menu.firstViewControllerPrefab = null;
			menu.pauseMenuViewControllerPrefab = pauseMenuView();
		}, typeof(PauseMenuController));
	}

	private static GameObject pauseMenuView()
	{
		GameObject view = Views.Make(typeof(PauseMenuViewController), "ResumeButtonPressed", "RestartLevelButtonPressed", "ChangeDifficultyButtonPressed", "OptionButtonPressed", "AchievementsButtonPressed", "SkipTutorialButtonPressed", "QuitToCampaignButtonPressed", "QuitToTitleButtonPressed");
		PauseMenuViewController pause = view.GetComponent<PauseMenuViewController>();
		// Views.Make names each button after its handler, so Find with the handler string returns
		// that button.
		pause.restartLevelButton = view.transform.Find("RestartLevelButtonPressed").GetComponent<Button>();
		pause.tutorialButton = view.transform.Find("SkipTutorialButtonPressed").GetComponent<Button>();
		pause.quitToCampaignButton = view.transform.Find("QuitToCampaignButtonPressed").GetComponent<Button>();
		pause.optionsMenuViewControllerPrefab = OptionsMenu();
		pause.changeDifficultyViewControllerPrefab = changeDifficultyView();
		Views.Column(view);
		return view;
	}

	private static GameObject changeDifficultyView()
	{
		GameObject view = Views.Make(typeof(ChangeDifficultyViewController), "ApplyButtonPressed");
		ChangeDifficultyViewController changeDifficulty = view.GetComponent<ChangeDifficultyViewController>();
		changeDifficulty.applyButton = view.transform.Find("ApplyButtonPressed").GetComponent<Button>();
		difficultyControls(view, changeDifficulty);
		Views.Column(view);
		return view;
	}
}
