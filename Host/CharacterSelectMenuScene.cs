using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The character select menu: the stage with a strip of skin models for each player and for the
/// computer partner, and the character select view with its two player panels, pushed with the
/// stage as the hub menus push their views. Also the skins the global PlayerSkinManager offers.
/// </summary>
public static partial class SceneTable
{
	static partial void buildCharacterSelectMenu()
	{
		GameObject stage = Prefabs.SceneObject("CharacterStage", delegate(GameObject gameObject)
		{
			CharacterStageController stageController = gameObject.GetComponent<CharacterStageController>();
			stageController.playerModelPrefab = skinModel("PlayerModel");
			stageController.petModelPrefab = skinModel("PetModel");
			stageController.lockPrefab = Prefabs.Make("Lock", typeof(Animator));
			stageController.playersOnStage = new PlayerOnStage[] { onStage(gameObject, PlayerNumber.Player1, "PlayerSlide"), onStage(gameObject, PlayerNumber.Player2, "PlayerSlide") };
			stageController.CPUsOnStage = new PlayerOnStage[] { onStage(gameObject, PlayerNumber.Player1, "CPUSlide"), onStage(gameObject, PlayerNumber.Player2, "CPUSlide") };
		}, typeof(CharacterStageController));
		hubNavigation().GetComponent<NavigationController>().Push(characterSelect(), delegate(GameObject view)
		{
			view.GetComponent<CharacterSelectViewController>().stage = stage;
		});
	}

	private static GameObject characterSelect()
	{
		GameObject view = Views.Make(typeof(CharacterSelectViewController));
		handle(view.transform.Find("OnSubmit").gameObject, EventTriggerType.Move, "OnMove");
		view.GetComponent<CharacterSelectViewController>().characterSelectControllers = new CharacterSelectController[] { playerPanel(view, PlayerNumber.Player1), playerPanel(view, PlayerNumber.Player2) };
		return view;
	}

	private static CharacterSelectController playerPanel(GameObject view, PlayerNumber playerNumber)
	{
		CharacterSelectController panel = part(view, playerNumber.ToString(), typeof(CharacterSelectController)).GetComponent<CharacterSelectController>();
		panel.playerNumber = playerNumber;
		panel.door = part(panel.gameObject, "Door", typeof(Animator));
		panel.playerSkinName = part(panel.gameObject, "SkinName", typeof(Text));
		panel.playerTitleText = text(panel.gameObject, "Title");
		return panel;
	}

	private static GameObject skinModel(string name)
	{
		GameObject model = Prefabs.Make(name, typeof(Animator));
		part(model, "Body", typeof(SkinnedMeshRenderer));
		return model;
	}

	private static PlayerOnStage onStage(GameObject stage, PlayerNumber playerNumber, string name)
	{
		PlayerOnStage playerOnStage = new PlayerOnStage();
		playerOnStage.playerNumber = playerNumber;
		playerOnStage.playerSlide = part(stage, name + playerNumber);
		return playerOnStage;
	}

	/// <summary>
	/// The player skins (Lover always open, the animals and the robot unlocked by progress) and the
	/// computer partner's pet skins.
	/// </summary>
	private static void playerSkins(PlayerSkinManager playerSkinManager)
	{
		playerSkinManager.playerSkins = new PlayerSkin[] { skin(PlayerSkin.Type.Lover), skin(PlayerSkin.Type.Bunny), skin(PlayerSkin.Type.Frog), skin(PlayerSkin.Type.Bird), skin(PlayerSkin.Type.Fox), skin(PlayerSkin.Type.Robot) };
		playerSkinManager.CPUSkins = new PlayerSkin[] { skin(PlayerSkin.Type.Dog), skin(PlayerSkin.Type.Cat) };
	}

	private static PlayerSkin skin(PlayerSkin.Type type)
	{
		PlayerSkin playerSkin = new PlayerSkin();
		playerSkin.type = type;
		playerSkin.nameKey = "Skin.DisplayName." + type;
		return playerSkin;
	}

	/// <summary>
	/// A NavigationController over its view container, as the hub menus' scenes hold them.
	/// </summary>
	private static GameObject hubNavigation()
	{
		GameObject container = Prefabs.SceneObject("ViewControllerContainer", null, typeof(RectTransform), typeof(ViewControllerContainer));
		return Prefabs.SceneObject("NavigationController", delegate(GameObject gameObject)
		{
			gameObject.GetComponent<NavigationController>().viewControllerContainer = container;
		}, typeof(NavigationController));
	}

	/// <summary>
	/// A child of the given object with the given components, fields filled.
	/// </summary>
	private static GameObject part(GameObject parent, string name, params Type[] components)
	{
		GameObject gameObject = Prefabs.Make(name, components);
		gameObject.transform.SetParent(parent.transform, false);
		return gameObject;
	}

	private static Text text(GameObject parent, string name)
	{
		return part(parent, name, typeof(Text)).GetComponent<Text>();
	}

	/// <summary>
	/// Sends the control's events of the given type to the handler of that name on its view.
	/// </summary>
	private static void handle(GameObject control, EventTriggerType type, string handler)
	{
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = type;
		entry.callback.AddListener(delegate(BaseEventData eventData)
		{
			ViewController view = eventData.selectedObject.GetComponentInParent<ViewController>();
			view.GetType().GetMethod(handler, new Type[] { typeof(BaseEventData) }).Invoke(view, new object[] { eventData });
		});
		control.GetComponent<EventTrigger>().triggers.Add(entry);
	}
}
