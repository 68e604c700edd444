using System;
using UnityEngine;

/// <summary>
/// Thanks for playing: a ThanksForPlayingController with its two labels and a 10 s time-out.
/// </summary>
public static partial class SceneTable
{
	static partial void buildThanksForPlaying()
	{
		Prefabs.SceneObject("ThanksForPlaying", delegate(GameObject gameObject)
		{
			ThanksForPlayingController controller = gameObject.GetComponent<ThanksForPlayingController>();
			controller.topLabel = cutsceneChild(gameObject, "TopLabel", typeof(TextMesh)).GetComponent<TextMesh>();
			controller.bottomLabel = cutsceneChild(gameObject, "BottomLabel", typeof(TextMesh)).GetComponent<TextMesh>();
			controller.timeOutTimer.TimerDuration = 10f;
		}, typeof(ThanksForPlayingController));
	}
}
