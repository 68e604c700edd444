/*
 * Builds the campaign select menu scene and fills the global campaign data, using the part, text,
 * handle and hubNavigation helpers from the character select scene. buildCampaignSelectMenu makes
 * the stage and the navigation controller first, so the menu object's setup delegate can capture
 * and assign both. The view prefabs form a tree: world select builds campaign options, which
 * builds one ship select prefab and hands that same object to level select, so both views push an
 * identical ship select. difficultyControls sets its fields by name through reflection, so it
 * works on both options and resume without a shared base type.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The campaign select menu: the world stage, and the CampaignSelectMenuController (tagged
/// CampaignSelectMenu) whose first view is world select, or resume, over the views they push
/// (options, level select, ship select). Also the campaign's data on the global objects: worlds,
/// ships, skins and the black screen's level interstitial.
/// </summary>
public static partial class SceneTable
{
	/// <summary>
	/// The order here is the order of worldManager.worlds, so index 0 is the first world;
	/// campaignData gives each one LevelsInWorld levels.
	/// </summary>
	private static readonly string[] WorldPrefixes = { WorldManager.UrsaMajorPrefix, WorldManager.CetusPrefix, WorldManager.OrionPrefix, WorldManager.KingCepheusPrefix };
	/// <summary>
	/// Must stay at five: levelSelect looks up buttons named Level1ButtonPressed to
	/// Level5ButtonPressed, and a sixth lookup would find nothing and throw on .gameObject.
	/// </summary>
	private static readonly int LevelsInWorld = 5;

	static partial void buildCampaignSelectMenu()
	{
		// The stage is built before the menu so the menu's delegate below can assign it as
		// menu.stage.
		GameObject stage = Prefabs.SceneObject("CampaignWorldStage", delegate(GameObject gameObject)
		{
			CampaignWorldStageController stageController = gameObject.GetComponent<CampaignWorldStageController>();
			stageController.spaceBackground = part(gameObject, "SpaceBackground");
			stageController.computerScreen = part(gameObject, "ComputerScreen", typeof(Animator));
			stageController.lockedForeground = Prefabs.Make("LockedForeground", typeof(Animator), typeof(LockedForegroundController));
		}, typeof(CampaignWorldStageController));
		GameObject navigation = hubNavigation();
		Prefabs.SceneObject("CampaignSelectMenu", delegate(GameObject gameObject)
		{
			gameObject.tag = "CampaignSelectMenu";
			CampaignSelectMenuController menu = gameObject.GetComponent<CampaignSelectMenuController>();
			menu.navigationControllerGo = navigation;
			menu.stage = stage;
			// Both possible first views are built here, once per call, and kept as prefabs on the
			// menu.
			menu.firstViewControllerPrefab = worldSelect();
			menu.campaignResumeViewControllerPrefab = resume();
		}, typeof(CampaignSelectMenuController));
	}

	private static GameObject worldSelect()
	{
		GameObject view = Views.Make(typeof(CampaignWorldSelectViewController));
		CampaignWorldSelectViewController worldSelect = view.GetComponent<CampaignWorldSelectViewController>();
		GameObject button = carousel(view);
		worldSelect.campaignButton = button.GetComponent<Button>();
		worldSelect.campaignButtonText = text(button, "Text");
		worldSelect.navigationArrowButtonController = arrows(button);
		worldSelect.campaignOptionsViewControllerPrefab = campaignOptions();
		return view;
	}

	private static GameObject campaignOptions()
	{
		GameObject view = Views.Make(typeof(CampaignOptionsViewController), "PlayCampaignButtonPressed", "StartLevelButtonPressed");
		CampaignOptionsViewController options = view.GetComponent<CampaignOptionsViewController>();
		// One ship select prefab is shared: options and level select both receive this same
		// object.
		GameObject ships = shipSelect();
		options.shipSelectViewControllerPrefab = ships;
		options.campaignLevelSelectViewControllerPrefab = levelSelect(ships);
		// selectLevelButton is found by the name passed to Views.Make just above, so that name
		// must stay in the list.
		options.selectLevelButton = view.transform.Find("StartLevelButtonPressed").GetComponent<Button>();
		difficultyControls(view, options);
		Views.Column(view);
		return view;
	}

	private static GameObject levelSelect(GameObject ships)
	{
		GameObject view = Views.Make(typeof(CampaignLevelSelectViewController), "Level1ButtonPressed", "Level2ButtonPressed", "Level3ButtonPressed", "Level4ButtonPressed", "Level5ButtonPressed");
		CampaignLevelSelectViewController levelSelect = view.GetComponent<CampaignLevelSelectViewController>();
		levelSelect.shipSelectViewControllerPrefab = ships;
		// Button i goes to index i, so Level1ButtonPressed sits at index 0 and Level5ButtonPressed
		// at index 4.
		levelSelect.campaignLevelButtonControllers = new CampaignLevelButtonController[LevelsInWorld];
		for (int i = 0; i < LevelsInWorld; i++)
		{
			GameObject button = view.transform.Find("Level" + (i + 1) + "ButtonPressed").gameObject;
			button.AddComponent<Animator>();
			CampaignLevelButtonController level = button.AddComponent<CampaignLevelButtonController>();
			Prefabs.Fill(level, 1);
			level.levelTitle = text(button, "Title");
			levelSelect.campaignLevelButtonControllers[i] = level;
		}
		Views.Column(view);
		return view;
	}

	private static GameObject shipSelect()
	{
		GameObject view = Views.Make(typeof(ShipSelectViewController));
		ShipSelectViewController shipSelect = view.GetComponent<ShipSelectViewController>();
		GameObject button = carousel(view);
		shipSelect.shipButtonText = text(button, "Text");
		shipSelect.navigationArrowButtonController = arrows(button);
		shipSelect.shipPreviewGroup = part(view, "ShipPreviews", typeof(RectTransform));
		shipSelect.shipPreviewPrefab = Prefabs.Make("ShipPreview", typeof(RectTransform), typeof(Image), typeof(CanvasGroup), typeof(Animator), typeof(ShipPreviewController));
		Prefabs.Fill(shipSelect.defaultLayout, 1);
		Prefabs.Fill(shipSelect.divorcedLayout, 1);
		Prefabs.Fill(shipSelect.engineLayout, 1);
		return view;
	}

	private static GameObject resume()
	{
		GameObject view = Views.Make(typeof(CampaignResumeViewController), "OnResumeButtonPressed", "OnNewDestinationButtonPressed");
		CampaignResumeViewController resume = view.GetComponent<CampaignResumeViewController>();
		resume.campaignProgressBarController = progressBar(view);
		difficultyControls(view, resume);
		Views.Column(view);
		return view;
	}

	/// <summary>
	/// The view's button, with an Animator for its press, taking left and right for a carousel.
	/// </summary>
	private static GameObject carousel(GameObject view)
	{
		// handle adds its Move entry to the EventTrigger it gets from this button, so the button
		// must already carry one.
		GameObject button = view.transform.Find("OnSubmit").gameObject;
		button.AddComponent<Animator>();
		handle(button, EventTriggerType.Move, "OnMove");
		return button;
	}

	/// <summary>
	/// Sets a difficulty view's button, its arrows, its text and the message (fields of the same
	/// names on each such view controller).
	/// </summary>
	private static void difficultyControls(GameObject view, Component viewController)
	{
		GameObject button = difficultyButton(view);
		// GetField finds public fields by exact name; if a view controller lacks one of these
		// four, GetField returns null and SetValue throws a NullReferenceException.
		Type type = viewController.GetType();
		type.GetField("difficultyButton").SetValue(viewController, button);
		type.GetField("difficultyArrowController").SetValue(viewController, button.GetComponent<NavigationArrowButtonController>());
		// The Text child and the arrow controller were both made by difficultyButton, so they are
		// looked up here rather than created again.
		type.GetField("difficultyButtonText").SetValue(viewController, button.transform.Find("Text").GetComponent<Text>());
		type.GetField("difficultyMessage").SetValue(viewController, text(view, "DifficultyMessage"));
	}

	/// <summary>
	/// The difficulty button: left and right step the difficulty, selecting it shows the message.
	/// </summary>
	private static GameObject difficultyButton(GameObject view)
	{
		// EventTrigger is added here so the handle calls below have triggers to append to.
		GameObject button = part(view, "Difficulty", typeof(RectTransform), typeof(Button), typeof(EventTrigger));
		handle(button, EventTriggerType.Move, "OnDifficultyMove");
		handle(button, EventTriggerType.Select, "OnSelect");
		handle(button, EventTriggerType.Cancel, "OnCancel");
		// The returned Text and arrows are dropped; difficultyControls finds them again by the
		// name Text and by GetComponent.
		text(button, "Text");
		arrows(button);
		return button;
	}

	private static NavigationArrowButtonController arrows(GameObject button)
	{
		NavigationArrowButtonController arrows = button.AddComponent<NavigationArrowButtonController>();
		arrows.leftArrow = part(button, "LeftArrow");
		arrows.rightArrow = part(button, "RightArrow");
		return arrows;
	}

	private static CampaignProgressBarController progressBar(GameObject parent)
	{
		GameObject bar = part(parent, "ProgressBar", typeof(Slider), typeof(CampaignProgressBarController));
		// Not interactable, so the bar only shows progress and FindFirstEnabledSelectable passes
		// over it.
		bar.GetComponent<Slider>().interactable = false;
		return bar.GetComponent<CampaignProgressBarController>();
	}

	/// <summary>
	/// The campaign's data on the global objects: the tutorial, attract mode and four worlds of
	/// five levels, the six ships (the first three award badges), the skins, and the black
	/// screen's level interstitial with its progress bar.
	/// </summary>
	private static void campaignData(GameObject managers)
	{
		GameManager gameManager = managers.GetComponent<GameManager>();
		// Tutorial and attract mode each get a one-level world, with keys built the same way as
		// the main worlds.
		gameManager.worldManager.tutorialWorld = world("Tutorial", 1);
		gameManager.worldManager.attractModeWorld = world("AttractMode", 1);
		gameManager.worldManager.worlds = new World[WorldPrefixes.Length];
		for (int i = 0; i < WorldPrefixes.Length; i++)
		{
			gameManager.worldManager.worlds[i] = world(WorldPrefixes[i], LevelsInWorld);
		}
		// Only the first three ships pass true and award badges; the array order is the order
		// ShipManager holds them in.
		gameManager.shipManager.ships = new Ship[] { ship(ShipManager.DefaultShipID, true), ship(ShipManager.DivorcedShipID, true), ship(ShipManager.RotatingShipID, true), ship(ShipManager.PowerShipID, false), ship(ShipManager.BeamShipID, false), ship(ShipManager.MetalShipID, false) };
		playerSkins(managers.GetComponent<PlayerSkinManager>());
		// The black screen prefab's own component is filled in, so every black screen made from it
		// carries the interstitial.
		BlackScreenController blackScreen = gameManager.blackScreenPrefab.GetComponent<BlackScreenController>();
		blackScreen.interstitialUI = part(blackScreen.gameObject, "InterstitialUI");
		blackScreen.levelName = text(blackScreen.interstitialUI, "LevelName");
		blackScreen.campaignProgressBar = progressBar(blackScreen.interstitialUI);
	}

	private static World world(string prefix, int numberOfLevels)
	{
		Level[] levels = new Level[numberOfLevels];
		for (int i = 0; i < numberOfLevels; i++)
		{
			// Level keys number from 1: the Cetus world's first level gets Level.Subtitle.
			// followed by the Cetus prefix and 1.
			levels[i] = new Level("Level.Subtitle." + prefix + (i + 1), null);
		}
		// The world's display key and its background object's name both come from the same prefix.
		return new World(prefix, "World.DisplayName." + prefix, Prefabs.Make("Background" + prefix), levels);
	}

	private static Ship ship(string id, bool awardShipBadge)
	{
		Ship ship = new Ship();
		ship.id = id;
		// Display and description keys share the ship id, so a new ship needs both keys under its
		// id.
		ship.displayNameKey = "Ship.DisplayName." + id;
		ship.descriptionKey = "Ship.Description." + id;
		ship.awardShipBadge = awardShipBadge;
		return ship;
	}
}
