using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The title screen: a MenuController whose first view is press to play, over the menus it pushes.
/// </summary>
public static partial class SceneTable
{
	private static void buildTitleScreen()
	{
		GameObject container = Prefabs.SceneObject("ViewControllerContainer", null, typeof(RectTransform), typeof(ViewControllerContainer));
		GameObject navigation = Prefabs.SceneObject("NavigationController", delegate(GameObject gameObject)
		{
			gameObject.GetComponent<NavigationController>().viewControllerContainer = container;
		}, typeof(NavigationController));
		Prefabs.SceneObject("MenuController", delegate(GameObject gameObject)
		{
			MenuController menuController = gameObject.GetComponent<MenuController>();
			menuController.navigationControllerGo = navigation;
			menuController.firstViewControllerPrefab = pressToPlay();
		}, typeof(MenuController));
	}

	private static GameObject pressToPlay()
	{
		GameObject startMenu = Views.Make(typeof(StartMenuViewController), "PlayGameButtonPressed", "OptionButtonPressed", "AchievementsButtonPressed", "ExitButtonPressed");
		StartMenuViewController startMenuViewController = startMenu.GetComponent<StartMenuViewController>();
		startMenuViewController.selectSaveSlotViewControllerPrefab = Views.Make(typeof(SelectSaveSlotViewController), "SlotOneButtonPressed", "SlotTwoButtonPressed", "SlotThreeButtonPressed");
		startMenuViewController.optionsMenuViewControllerPrefab = Views.Make(typeof(OptionsMenuViewController));
		GameObject view = Views.Make(typeof(PressToPlayViewController));
		PressToPlayViewController pressToPlayViewController = view.GetComponent<PressToPlayViewController>();
		pressToPlayViewController.startMenuViewController = startMenu;
		pressToPlayViewController.menuOverlayPrefab = Prefabs.Make("MenuOverlay", typeof(Animator));
		pressToPlayViewController.signinText = null;
		pressToPlayViewController.gamertagPrefab = null;
		return view;
	}
}
