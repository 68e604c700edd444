using UnityEngine;

/// <summary>
/// The debug objects: in the Level scene the debug menu's DebugController beside the
/// CameraOverride it switches (off until then), and the HUD camera it toggles; on the global
/// objects, the attract-mode world's level, whose design carries the AttractModeController.
/// </summary>
public static partial class SceneTable
{
	private static void buildLevelDebug()
	{
		Prefabs.SceneObject("Debug", delegate(GameObject gameObject)
		{
			gameObject.GetComponent<CameraOverride>().enabled = false;
			DebugController debug = gameObject.GetComponent<DebugController>();
			debug.guiSkinContainerPrefab = Prefabs.Make("GUISkinContainer", typeof(GUISkinContainer));
			debug.fpsCounterPrefab = Prefabs.Make("FPSCounter", typeof(GUIText));
			debug.fpsCounterPrefab.tag = "FPSCounter";
			debug.presentPrefab = Prefabs.Make("Present");
			debug.crowbarPrefab = Prefabs.Make("Crowbar");
			debug.mapBottlePrefab = Prefabs.Make("MapBottle");
			debug.macGuffinPrefab = Prefabs.Make("MacGuffin");
		}, typeof(DebugController), typeof(CameraOverride));
		levelTagged("HudCamera", "HudCamera", typeof(Camera));
	}

	private static void attractModeDesign(GameObject managers)
	{
		GameObject details = LevelDetailsPrefab();
		Prefabs.Fill(details.AddComponent(typeof(AttractModeController)), 1);
		managers.GetComponent<GameManager>().worldManager.attractModeWorld.levels[0].levelDetailsPrefab = details;
	}
}
