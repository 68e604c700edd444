/*
 * Builds the ending cutscene's scene objects. A caption Text is created first, and the
 * EndingCutsceneManager's delegate hands it to the manager. The delegate also builds both scene
 * prefabs and fills two parallel arrays, scenes and sceneText, from them, so the scene and caption
 * at the same index belong together. Each scene prefab is a cutscene prefab whose controller is
 * handed renderer children made by cutsceneChild.
 */
using System;
using UnityEngine;

/// <summary>
/// The ending cutscene: EndingCutsceneManager with its two scenes and their captions; the
/// characters and constellations the scenes dress in the players' skins carry renderers.
/// </summary>
public static partial class SceneTable
{
	static partial void buildEndingCutscene()
	{
		UnityEngine.UI.Text caption = cutsceneCaption();
		Prefabs.SceneObject("EndingCutsceneManager", delegate(GameObject gameObject)
		{
			EndingCutsceneManager manager = gameObject.GetComponent<EndingCutsceneManager>();
			manager.videoDelay = 1f;
			manager.musicDelay = 0.5f;
			manager.afterEndingDelay = 1f;
			// The arrays below are sized from this one array, so adding a scene here also adds its
			// caption entry and key.
			GameObject[] scenePrefabs = { endingScene1(), endingScene2() };
			manager.scenes = new EndingCutsceneManager.SceneContainer[scenePrefabs.Length];
			manager.sceneText = new EndingCutsceneManager.TextContainer[scenePrefabs.Length];
			for (int i = 0; i < scenePrefabs.Length; i++)
			{
				manager.scenes[i] = new EndingCutsceneManager.SceneContainer();
				manager.scenes[i].length = 4f;
				manager.scenes[i].scenePrefab = scenePrefabs[i];
				manager.sceneText[i] = new EndingCutsceneManager.TextContainer();
				// Start times step by the 4-second scene length and begin half a second into each
				// scene. Scene 1 (i = 0) shows its caption from 0.5 s to 3 s, and scene 2 (i = 1)
				// from 4.5 s to 7 s.
				manager.sceneText[i].startTime = 0.5f + 4f * i;
				manager.sceneText[i].duration = 2.5f;
				// Keys are 1-based: i = 0 gives Caption.EndingCutscene.Scene1.
				manager.sceneText[i].textKey = "Caption.EndingCutscene.Scene" + (i + 1);
			}
			manager.text = caption;
			manager.blackScreenPrefab = GameManager.SharedInstance.blackScreenPrefab;
		}, typeof(EndingCutsceneManager));
	}

	private static GameObject endingScene1()
	{
		GameObject prefab = cutscenePrefab(typeof(EndingScene1Controller));
		EndingScene1Controller scene = prefab.GetComponent<EndingScene1Controller>();
		scene.blackFaderPlane = cutsceneChild(prefab, "BlackFaderPlane", typeof(MeshRenderer));
		scene.player1Geo = cutsceneChild(prefab, "Player1", typeof(MeshRenderer));
		scene.player2Geo = cutsceneChild(prefab, "Player2", typeof(MeshRenderer));
		scene.petGeo = cutsceneChild(prefab, "Pet", typeof(MeshRenderer));
		return prefab;
	}

	private static GameObject endingScene2()
	{
		GameObject prefab = cutscenePrefab(typeof(EndingScene2Controller));
		EndingScene2Controller scene = prefab.GetComponent<EndingScene2Controller>();
		scene.player1Constellation = cutsceneChild(prefab, "Player1Constellation", typeof(MeshRenderer));
		scene.player2Constellation = cutsceneChild(prefab, "Player2Constellation", typeof(MeshRenderer));
		return prefab;
	}
}
