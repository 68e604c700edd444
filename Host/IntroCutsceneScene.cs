using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The intro cutscene: IntroCutsceneManager with its four scenes and their captions, the final
/// doctor scene, and the dialog box that scene talks through. Also the parts the other cutscene
/// scenes share.
/// </summary>
public static partial class SceneTable
{
	static partial void buildIntroCutscene()
	{
		BuildDialogBox();
		Text caption = cutsceneCaption();
		Prefabs.SceneObject("IntroCutsceneManager", delegate(GameObject gameObject)
		{
			IntroCutsceneManager manager = gameObject.GetComponent<IntroCutsceneManager>();
			manager.videoDelay = 1f;
			manager.musicDelay = 0.5f;
			manager.afterEndingDelay = 1f;
			Type[] sceneTypes = { typeof(IntroScene1Controller), typeof(IntroScene2Controller), typeof(IntroScene3Controller), typeof(IntroScene4Controller) };
			manager.scenes = new IntroCutsceneManager.SceneContainer[sceneTypes.Length];
			manager.sceneText = new IntroCutsceneManager.TextContainer[sceneTypes.Length];
			for (int i = 0; i < sceneTypes.Length; i++)
			{
				manager.scenes[i] = new IntroCutsceneManager.SceneContainer();
				manager.scenes[i].length = 3f;
				manager.scenes[i].scenePrefab = cutscenePrefab(sceneTypes[i]);
				manager.sceneText[i] = new IntroCutsceneManager.TextContainer();
				manager.sceneText[i].startTime = 0.5f + 3f * i;
				manager.sceneText[i].duration = 2f;
				manager.sceneText[i].textKey = "Caption.IntroCutscene.Scene" + (i + 1);
			}
			manager.finalScenePrefab = Prefabs.Make("IntroSceneHopsy", typeof(Animator), typeof(IntroSceneHopsyController));
			manager.text = caption;
			manager.blackScreenPrefab = GameManager.SharedInstance.blackScreenPrefab;
		}, typeof(IntroCutsceneManager));
	}

	/// <summary>
	/// The dialog box a scene holds: the background under its anchor, the portrait and the text
	/// mesh that the typing display writes into.
	/// </summary>
	public static DialogBox BuildDialogBox()
	{
		GameObject box = Prefabs.SceneObject("DialogBox", delegate(GameObject gameObject)
		{
			DialogBox dialogBox = gameObject.GetComponent<DialogBox>();
			dialogBox.maximumTextWidth = 8f;
			dialogBox.minimumBackgroundHeight = 1f;
			dialogBox.bottomBackgroundPadding = 0.25f;
			dialogBox.backgroundAnchorTransform = cutsceneChild(gameObject, "BackgroundAnchor").transform;
			dialogBox.backgroundObject = cutsceneChild(dialogBox.backgroundAnchorTransform.gameObject, "Background", typeof(MeshRenderer));
			dialogBox.backgroundTransform = dialogBox.backgroundObject.transform;
			dialogBox.portraitObject = cutsceneChild(gameObject, "Portrait", typeof(MeshRenderer));
			dialogBox.textMeshObject = cutsceneChild(gameObject, "Text", typeof(TextMesh), typeof(MeshRenderer));
			dialogBox.textMesh = dialogBox.textMeshObject.GetComponent<TextMesh>();
			dialogBox.textMeshRenderer = dialogBox.textMeshObject.GetComponent<MeshRenderer>();
			gameObject.GetComponent<DelayedTextDisplay>().textMesh = dialogBox.textMesh;
		}, typeof(DelayedTextDisplay), typeof(DialogBox));
		return box.GetComponent<DialogBox>();
	}

	/// <summary>
	/// A cutscene's scene prefab: its controller and the animator that plays it.
	/// </summary>
	private static GameObject cutscenePrefab(Type controllerType)
	{
		return Prefabs.Make(controllerType.Name, typeof(Animator), controllerType);
	}

	/// <summary>
	/// The caption text on the cutscene's canvas.
	/// </summary>
	private static Text cutsceneCaption()
	{
		return Prefabs.SceneObject("Caption", null, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
	}

	private static GameObject cutsceneChild(GameObject parent, string name, params Type[] components)
	{
		GameObject child = new GameObject(name, components);
		child.transform.SetParent(parent.transform, false);
		return child;
	}
}
