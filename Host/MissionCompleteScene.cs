/*
 * Builds the MissionComplete scene's objects in code: a scene object whose MissionCompleteManager
 * gets an inactive copy of each of two screens and an inactive background. Each screen builder
 * makes its root controller, adds named parts and placeholders under it, and returns the root,
 * which also becomes the prefab of that screen's prefab container. Within one screen, every
 * placeholder of an icon kind shares one replacement prefab and reports to the screen's
 * controller. The normal screen also carries a store menu whose upgrade rows grow their button
 * arrays one button at a time, so the order of calls sets both each button's position and its
 * array index.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The MissionComplete scene: MissionCompleteManager with its two screens, inactive until it starts
/// one: the normal level's (its icons, rank bar and labels, and the store it opens) and the boss
/// level's (its gear icon and the skin modal). Each screen's prefab container holds its own prefab,
/// which a skip copies.
/// </summary>
public static partial class SceneTable
{
	/// <summary>
	/// Rank at which the store's ship row unlocks; the station row uses Rank2 directly.
	/// </summary>
	private static readonly UpgradeManager.Rank StoreShipsRank = UpgradeManager.Rank.Rank5;

	static partial void buildMissionComplete()
	{
		Prefabs.SceneObject("MissionCompleteManager", delegate(GameObject gameObject)
		{
			MissionCompleteManager manager = gameObject.GetComponent<MissionCompleteManager>();
			// Both screens are built in full before copying, so each copy carries its
			// placeholders, parts and store prefab, while the builders' roots stay behind as the
			// containers' prefabs.
			manager.missionCompleteUI = inactiveCopy(normalLevelMissionComplete());
			manager.campaignCompleteUI = inactiveCopy(bossLevelMissionComplete());
			// The background is a bare object with no components, inactive from the start.
			manager.missionCompleteBackground = new GameObject("MissionCompleteBackground");
			manager.missionCompleteBackground.SetActive(false);
		}, typeof(MissionCompleteManager));
	}

	/// <summary>
	/// A scene copy of the prefab, inactive as the scene holds it.
	/// </summary>
	private static GameObject inactiveCopy(GameObject prefab)
	{
		// Deactivating first makes Instantiate produce an inactive clone, so the copy's components
		// do not wake while the scene is being assembled.
		prefab.SetActive(false);
		GameObject copy = UnityEngine.Object.Instantiate(prefab);
		// Restored so the prefab, which its container copies later, stays active and its later
		// copies start active.
		prefab.SetActive(true);
		return copy;
	}

	private static GameObject normalLevelMissionComplete()
	{
		GameObject ui = Prefabs.Make("MissionCompleteUI", typeof(NormalLevelMissionCompleteController));
		NormalLevelMissionCompleteController controller = ui.GetComponent<NormalLevelMissionCompleteController>();
		// One icon prefab serves all twelve placeholders on this screen, so a change to it affects
		// every rescued, bonus, total and next-upgrade icon alike.
		GameObject icon = missionCompleteIcon(typeof(MissionCompleteMacGuffinIconController));
		// Five slots each for rescued and bonus icons; the loop fills index i of both arrays,
		// giving children RescuedIcon0, BonusIcon0, RescuedIcon1 and so on up to index 4.
		controller.macGuffinsRescuedIconPlaceholders = new GameObject[5];
		controller.bonusMacGuffinsIconPlaceholders = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			controller.macGuffinsRescuedIconPlaceholders[i] = placeholder(ui, controller, "RescuedIcon" + i, icon);
			controller.bonusMacGuffinsIconPlaceholders[i] = placeholder(ui, controller, "BonusIcon" + i, icon);
		}
		controller.totalMacGuffinsIconPlaceholder = placeholder(ui, controller, "TotalIcon", icon);
		controller.nextUpgradeMacGuffinIconPlaceholder = placeholder(ui, controller, "NextUpgradeIcon", icon);
		GameObject bar = Prefabs.Make("RankProgressBar", typeof(MeshRenderer), typeof(RankProgressBarController));
		// The bar's controller draws through the renderer on its own object.
		bar.GetComponent<RankProgressBarController>().progressBarRenderer = bar.GetComponent<MeshRenderer>();
		controller.rankProgressBarPlaceholder = placeholder(ui, controller, "RankProgressBar", bar);
		controller.missionCompleteLabelTransform = part(ui, "MissionCompleteLabel", typeof(MeshRenderer)).transform;
		controller.newRecord = part(ui, "NewRecord", typeof(Animation));
		// A single empty clip, so the controller's track list has exactly one entry.
		controller.musicTracks = new AudioClip[] { new AudioClip() };
		controller.missionCompletePrefabContainer = Prefabs.Make("MissionCompletePrefabContainer", typeof(PrefabContainer));
		// The container points back at this screen's own root, so copying the container's prefab
		// yields another screen of the same kind.
		controller.missionCompletePrefabContainer.GetComponent<PrefabContainer>().prefab = ui;
		controller.storeMenuControllerPrefab = storeMenu();
		return ui;
	}

	private static GameObject bossLevelMissionComplete()
	{
		GameObject ui = Prefabs.Make("CampaignCompleteUI", typeof(BossLevelMissionCompleteController));
		BossLevelMissionCompleteController controller = ui.GetComponent<BossLevelMissionCompleteController>();
		// The gear icon gets its own icon prefab, used by this placeholder alone.
		controller.gearIconPlaceholder = placeholder(ui, controller, "GearIcon", missionCompleteIcon(typeof(MissionCompleteGearIconController)));
		controller.missionCompleteLabelTransform = part(ui, "MissionCompleteLabel", typeof(MeshRenderer)).transform;
		controller.enemyIconTransform = part(ui, "EnemyIcon", typeof(MeshRenderer)).transform;
		controller.shipBadgeIcon = part(ui, "ShipBadgeIcon", typeof(MeshRenderer));
		controller.newRecord = part(ui, "NewRecord", typeof(Animation));
		controller.campaignAndShipTextMesh = part(ui, "CampaignAndShip", typeof(MeshRenderer), typeof(TextMesh)).GetComponent<TextMesh>();
		controller.enemiesDestroyedTextMesh = part(ui, "EnemiesDestroyed", typeof(MeshRenderer), typeof(TextMesh)).GetComponent<TextMesh>();
		controller.musicTracks = new AudioClip[] { new AudioClip() };
		controller.missionCompletePrefabContainer = Prefabs.Make("CampaignCompletePrefabContainer", typeof(PrefabContainer));
		controller.missionCompletePrefabContainer.GetComponent<PrefabContainer>().prefab = ui;
		// Skin modal prefab whose controller's confirm button is its child Button named
		// ConfirmButton.
		GameObject modal = Prefabs.Make("ModalSkinOneButton", typeof(RectTransform), typeof(ModalSkinController));
		modal.GetComponent<ModalSkinController>().confirmButton = part(modal, "ConfirmButton", typeof(RectTransform), typeof(Button)).GetComponent<Button>();
		controller.modalSkinOneButtonPrefab = modal;
		return ui;
	}

	/// <summary>
	/// A placeholder child that swaps itself for the replacement and tells the controller.
	/// </summary>
	private static GameObject placeholder(GameObject ui, MonoBehaviour controller, string name, GameObject replacement)
	{
		// Each placeholder is a child of the screen root under the given name; the controller in
		// notificationHandlers is the same one whose fields point at the placeholder, so the
		// replacement reports back to its owner.
		GameObject placeholder = part(ui, name, typeof(PlaceholderReplacement));
		placeholder.GetComponent<PlaceholderReplacement>().replacementPrefab = replacement;
		placeholder.GetComponent<PlaceholderReplacement>().notificationHandlers = new MonoBehaviour[] { controller };
		return placeholder;
	}

	/// <summary>
	/// A MacGuffin or gear icon: its plane's material tells its colour; its animation plane scales in.
	/// </summary>
	private static GameObject missionCompleteIcon(Type iconType)
	{
		GameObject icon = Prefabs.Make(iconType.Name, typeof(MeshRenderer), iconType);
		Component controller = icon.GetComponent(iconType);
		// Only fields the icon type declares as public are set, so the two icon types can take
		// different subsets of the three materials; each field that is set gets its own new
		// material.
		foreach (string material in new string[] { "whiteMaterial", "greyMaterial", "darkMaterial" })
		{
			if (iconType.GetField(material) != null)
			{
				iconType.GetField(material).SetValue(controller, new Material((Shader)null));
			}
		}
		// Unlike the materials, these two fields are not checked, so any icon type passed in must
		// declare a public planeRenderer and animationPlaneTransform, since GetField returns null
		// for a missing field.
		iconType.GetField("planeRenderer").SetValue(controller, icon.GetComponent<MeshRenderer>());
		// The animation plane is a separate child with its own renderer, apart from the icon's own
		// plane.
		iconType.GetField("animationPlaneTransform").SetValue(controller, part(icon, "AnimationPlane", typeof(MeshRenderer)).transform);
		return icon;
	}

	/// <summary>
	/// The store: a StoreMenuController whose first view is the store screen, with a row of the
	/// four station upgrades unlocked from rank 2 and a row of the five ships from rank 5.
	/// </summary>
	private static GameObject storeMenu()
	{
		GameObject menu = Prefabs.Make("StoreMenu", typeof(StoreMenuController));
		GameObject navigation = part(menu, "NavigationController", typeof(NavigationController));
		// The container is a child of the navigation object, which is itself a child of the menu.
		navigation.GetComponent<NavigationController>().viewControllerContainer = part(navigation, "ViewControllerContainer", typeof(RectTransform), typeof(ViewControllerContainer));
		StoreMenuController store = menu.GetComponent<StoreMenuController>();
		store.navigationControllerGo = navigation;
		GameObject view = Prefabs.Make("StoreMenuViewController", typeof(RectTransform), typeof(Animator), typeof(TransitionAnimationEvents), typeof(StoreMenuViewController));
		StoreMenuViewController storeView = view.GetComponent<StoreMenuViewController>();
		storeView.rankTitle = text(view, "RankTitle");
		storeView.upgradeTitle = text(view, "UpgradeTitle");
		storeView.upgradeDescription = text(view, "UpgradeDescription");
		StoreMenuViewController.UpgradeButtons buttons = storeView.buttons;
		// Row 0 unlocks at Rank2 and holds the four gem-slot buttons; row 1 unlocks at
		// StoreShipsRank and holds the five ship buttons. Call order fixes each x position: Turret
		// at 0, Yamato 100, Shield 200, Engine 300.
		GameObject stations = upgradeRow(view, UpgradeManager.Rank.Rank2, 0);
		buttons.turretButton = upgradeButton(stations, "Turret", UpgradeButtonController.UpgradeType.GemSlotUnlock);
		buttons.yamatoButton = upgradeButton(stations, "Yamato", UpgradeButtonController.UpgradeType.GemSlotUnlock);
		buttons.shieldButton = upgradeButton(stations, "Shield", UpgradeButtonController.UpgradeType.GemSlotUnlock);
		buttons.engineButton = upgradeButton(stations, "Engine", UpgradeButtonController.UpgradeType.GemSlotUnlock);
		GameObject ships = upgradeRow(view, StoreShipsRank, 1);
		// Ship buttons are named by ship ID, and that name also forms their localization keys.
		buttons.divorcedShipButton = upgradeButton(ships, ShipManager.DivorcedShipID, UpgradeButtonController.UpgradeType.ShipUnlock);
		buttons.rotatingShipButton = upgradeButton(ships, ShipManager.RotatingShipID, UpgradeButtonController.UpgradeType.ShipUnlock);
		buttons.powerShipButton = upgradeButton(ships, ShipManager.PowerShipID, UpgradeButtonController.UpgradeType.ShipUnlock);
		buttons.beamShipButton = upgradeButton(ships, ShipManager.BeamShipID, UpgradeButtonController.UpgradeType.ShipUnlock);
		buttons.metalShipButton = upgradeButton(ships, ShipManager.MetalShipID, UpgradeButtonController.UpgradeType.ShipUnlock);
		// Stations first, matching the row indices passed to upgradeRow.
		storeView.upgradeRows = new GameObject[] { stations, ships };
		store.firstViewControllerPrefab = view;
		return menu;
	}

	private static GameObject upgradeRow(GameObject view, UpgradeManager.Rank unlockAtRank, int row)
	{
		GameObject rowGo = part(view, "Row" + row, typeof(RectTransform), typeof(CanvasGroup), typeof(UpgradeRowController));
		// Rows stack downward 100 units apart: row 0 at y 0, row 1 at y -100.
		rowGo.transform.localPosition = new Vector3(0f, -100f * row, 0f);
		rowGo.GetComponent<UpgradeRowController>().unlockAtRank = unlockAtRank;
		// Starts empty; upgradeButton appends each button in call order.
		rowGo.GetComponent<UpgradeRowController>().buttons = new UpgradeButtonController[0];
		return rowGo;
	}

	/// <summary>
	/// An upgrade button in the row, to the right of the ones before it; submit, select and move go
	/// to the store view.
	/// </summary>
	private static UpgradeButtonController upgradeButton(GameObject row, string name, UpgradeButtonController.UpgradeType type)
	{
		UpgradeRowController rowController = row.GetComponent<UpgradeRowController>();
		GameObject button = part(row, name, typeof(RectTransform), typeof(Image), typeof(CanvasGroup), typeof(Button), typeof(EventTrigger), typeof(Animator), typeof(UpgradeButtonController));
		// x comes from the count before this button is appended: the first button sits at 0, the
		// third at 200.
		button.transform.localPosition = new Vector3(100f * rowController.buttons.Length, 0f, 0f);
		handle(button, EventTriggerType.Submit, "OnSubmit");
		handle(button, EventTriggerType.Select, "OnSelect");
		handle(button, EventTriggerType.Move, "OnMove");
		UpgradeButtonController upgrade = button.GetComponent<UpgradeButtonController>();
		upgrade.upgradeType = type;
		// Keys are built from the button's name, e.g. Upgrade.DisplayName.Turret and
		// Upgrade.Description.Turret.
		upgrade.upgradeTitleKey = "Upgrade.DisplayName." + name;
		upgrade.upgradeDescriptionKey = "Upgrade.Description." + name;
		upgrade.upgradeImage = button.GetComponent<Image>();
		upgrade.unlockedGameObject = part(button, "Unlocked");
		// The Unlocked marker starts hidden.
		upgrade.unlockedGameObject.SetActive(false);
		UpgradeButtonController[] buttons = rowController.buttons;
		// Array.Resize allocates a new array and rebinds only the local, so the result must be
		// written back to the row controller, or the row would keep its shorter array.
		Array.Resize(ref buttons, buttons.Length + 1);
		buttons[buttons.Length - 1] = upgrade;
		rowController.buttons = buttons;
		return upgrade;
	}
}
