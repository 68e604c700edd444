/*
 * Builds the title scene and the prefab tree its menus push. buildTitleScreen makes three scene
 * objects in order: the container, then the navigation controller that adopts it, then the
 * MenuController that points at the navigation object. Each setup runs before its object wakes, so
 * a later object can use an earlier one. pressToPlay nests the start menu, save-slot, manage-saves
 * and options prefabs under the press-to-play view. The file also builds the disk activity
 * indicator and the super modal manager for GlobalInitializationController, and saveSlotChild
 * makes the plain RectTransform children for all of them.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The title screen: a MenuController whose first view is press to play, over the menus it pushes.
/// </summary>
public static partial class SceneTable
{
	/// <summary>
	/// saveSlots puts these first, so slot i is button i, and the array's length sets how many
	/// slots each save view gets.
	/// </summary>
	private static readonly string[] SaveSlotHandlers = { "SlotOneButtonPressed", "SlotTwoButtonPressed", "SlotThreeButtonPressed" };

	private static void buildTitleScreen()
	{
		// The container is built first and has no setup, so the navigation setup can take it as
		// its child.
		GameObject container = Prefabs.SceneObject("ViewControllerContainer", null, typeof(RectTransform), typeof(ViewControllerContainer));
		GameObject navigation = Prefabs.SceneObject("NavigationController", delegate(GameObject gameObject)
		{
			gameObject.GetComponent<NavigationController>().viewControllerContainer = container;
			// The views sit under the navigation controller (SettingsMenuViewController selects in it).
			container.transform.SetParent(gameObject.transform, false);
		}, typeof(NavigationController));
		// The MenuController is built last because its setup reads the navigation object. The
		// whole press-to-play prefab tree is built inside this setup, while the MenuController is
		// still inactive.
		Prefabs.SceneObject("MenuController", delegate(GameObject gameObject)
		{
			MenuController menuController = gameObject.GetComponent<MenuController>();
			menuController.navigationControllerGo = navigation;
			menuController.firstViewControllerPrefab = pressToPlay();
		}, typeof(MenuController));
		Prefabs.SceneObject("VersionInfo", null, typeof(RectTransform), typeof(Text), typeof(VersionInfoController));
	}

	private static GameObject pressToPlay()
	{
		GameObject startMenu = Views.Make(typeof(StartMenuViewController), "PlayGameButtonPressed", "OptionButtonPressed", "AchievementsButtonPressed", "ExitButtonPressed");
		Views.Column(startMenu);
		StartMenuViewController startMenuViewController = startMenu.GetComponent<StartMenuViewController>();
		// The extra manage-saves button opens a second save-slot view that has no extra handlers.
		GameObject selectSaveSlot = saveSlots(typeof(SelectSaveSlotViewController), "ManageSavesButtonPressed");
		selectSaveSlot.GetComponent<SelectSaveSlotViewController>().manageSaveStateViewControllerPrefab = saveSlots(typeof(ManageSaveSlotViewController));
		startMenuViewController.selectSaveSlotViewControllerPrefab = selectSaveSlot;
		startMenuViewController.optionsMenuViewControllerPrefab = OptionsMenu();
		// No handler names are passed, so Views.Make gives this view a single OnSubmit button.
		GameObject view = Views.Make(typeof(PressToPlayViewController));
		PressToPlayViewController pressToPlayViewController = view.GetComponent<PressToPlayViewController>();
		pressToPlayViewController.startMenuViewController = startMenu;
		pressToPlayViewController.menuOverlayPrefab = Prefabs.Make("MenuOverlay", typeof(Animator));
		// These two lines clear any placeholder Fill put in these fields, which leaves both null.
		pressToPlayViewController.signinText = null;
		pressToPlayViewController.gamertagPrefab = null;
		return view;
	}

	/// <summary>
	/// A save-slot view: a button for each slot holding its summary (the empty-slot message, the
	/// counters and the percentage), then a button for each other handler.
	/// </summary>
	private static GameObject saveSlots(Type viewType, params string[] otherHandlers)
	{
		// The select view passes one extra handler, so this is 3 + 1 = 4 names: the slots first,
		// then ManageSavesButtonPressed. The manage view passes none and gets 3.
		string[] handlers = new string[SaveSlotHandlers.Length + otherHandlers.Length];
		SaveSlotHandlers.CopyTo(handlers, 0);
		otherHandlers.CopyTo(handlers, SaveSlotHandlers.Length);
		GameObject view = Views.Make(viewType, handlers);
		// viewType has to carry a SaveSlotViewController, or GetComponent gives null and the next
		// line throws.
		SaveSlotViewController viewController = view.GetComponent<SaveSlotViewController>();
		// This replaces the empty array that Fill left in slots with one entry per slot.
		viewController.slots = new Button[SaveSlotHandlers.Length];
		for (int i = 0; i < SaveSlotHandlers.Length; i++)
		{
			Button button = view.transform.Find(SaveSlotHandlers[i]).GetComponent<Button>();
			// The slot controller is added directly rather than through Prefabs, so Fill never
			// fills its fields; each field it needs is set below.
			SaveSlotButtonController slot = button.gameObject.AddComponent<SaveSlotButtonController>();
			slot.emptyMessageGO = saveSlotChild(button.gameObject, "EmptyMessage");
			slot.counterGO = saveSlotChild(button.gameObject, "Counters");
			// The three count labels are children of counterGO, while percentageCounter hangs
			// directly off the button.
			slot.friendCounter = saveSlotChild(slot.counterGO, "FriendCounter").AddComponent<Text>();
			slot.bossCounter = saveSlotChild(slot.counterGO, "BossCounter").AddComponent<Text>();
			slot.shipBadgeCounter = saveSlotChild(slot.counterGO, "ShipBadgeCounter").AddComponent<Text>();
			slot.percentageCounter = saveSlotChild(button.gameObject, "PercentageCounter").AddComponent<Text>();
			viewController.slots[i] = button;
		}
		// Column moves only the view's direct children, so each slot's own children move along
		// with its button.
		Views.Column(view);
		return view;
	}

	/// <summary>
	/// The disk activity indicator (its Image shows while save.dat is written), one of the global
	/// objects GlobalInitializationController makes.
	/// </summary>
	private static GameObject diskActivityIndicator()
	{
		GameObject indicator = Prefabs.Make("DiskActivityIndicator", typeof(RectTransform), typeof(DiskActivityIndicator));
		// The Image starts disabled, so the indicator shows nothing at first.
		saveSlotChild(indicator, "AnimatedIndicator").AddComponent<Image>().enabled = false;
		return indicator;
	}

	/// <summary>
	/// The super modal manager with a controller-disconnected modal for each player, one of the
	/// global objects GlobalInitializationController makes.
	/// </summary>
	private static GameObject superModalManager()
	{
		GameObject manager = Prefabs.Make("SuperModalManager", typeof(SuperModalManager));
		SuperModalManager superModals = manager.GetComponent<SuperModalManager>();
		superModals.modalCanvasPrefab = Prefabs.Make("SuperModalCanvas", typeof(RectTransform));
		superModals.playerOneControllerDisconnectedSuperModalPrefab = controllerDisconnectedModal(PlayerNumber.Player1);
		superModals.playerTwoControllerDisconnectedSuperModalPrefab = controllerDisconnectedModal(PlayerNumber.Player2);
		return manager;
	}

	private static GameObject controllerDisconnectedModal(PlayerNumber playerNumber)
	{
		// The enum value goes into the name, so the two prefabs differ, as in
		// ControllerDisconnectedPlayer1.
		GameObject modal = Prefabs.Make("ControllerDisconnected" + playerNumber, typeof(RectTransform), typeof(ControllerDisconnectedSuperModalController));
		modal.GetComponent<ControllerDisconnectedSuperModalController>().playerNumber = playerNumber;
		return modal;
	}

	private static GameObject saveSlotChild(GameObject parent, string name)
	{
		// SetParent with false keeps the child's local values, so it sits at the parent's origin.
		GameObject gameObject = new GameObject(name, typeof(RectTransform));
		gameObject.transform.SetParent(parent.transform, false);
		return gameObject;
	}
}
