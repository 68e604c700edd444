using System;
using UnityEngine;

/// <summary>
/// The start: does the Unity player's part. Builds the first scene, runs frames while the scene
/// table builds each scene the code loads, and exits 0 once the title screen shows its first view.
/// </summary>
public static class Program
{
	private static readonly int MaxFrames = 60 * 60;

	public static int Main(string[] args)
	{
		SceneTable.Install();
		SceneTable.BuildFirstScene();
		if (!EngineLoop.RunUntil(SceneTable.TitleScreenShown, MaxFrames))
		{
			Console.WriteLine("The title screen did not show within " + MaxFrames + " frames.");
			return 1;
		}
		Console.WriteLine("Title screen: " + UnityEngine.Object.FindObjectOfType<PressToPlayViewController>().name);
		return 0;
	}
}
