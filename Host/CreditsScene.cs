using System;
using UnityEngine;

/// <summary>
/// The credits: a CreditsController scrolling its container up by the container's height.
/// </summary>
public static partial class SceneTable
{
	static partial void buildCredits()
	{
		GameObject container = Prefabs.SceneObject("CreditsContainer", delegate(GameObject gameObject)
		{
			gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(800f, 900f);
		}, typeof(RectTransform));
		Prefabs.SceneObject("Credits", delegate(GameObject gameObject)
		{
			gameObject.GetComponent<CreditsController>().creditsContainer = container;
		}, typeof(CreditsController));
	}
}
