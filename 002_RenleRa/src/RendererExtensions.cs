/*
 * Renderer helpers: a coroutine that blinks a renderer until it is stopped, and access to its
 * material copy with a cleanup component attached.
 */
using System.Collections;
using UnityEngine;

public static class RendererExtensions
{
	private static readonly float DefaultBlinkTime = 0.03f;

	public static CoroutineWrapper Flash(this Renderer renderer, MonoBehaviour coroutineParent)
	{
		return Flash(renderer, DefaultBlinkTime, coroutineParent);
	}

	public static CoroutineWrapper Flash(this Renderer renderer, float blinkTime, MonoBehaviour coroutineParent)
	{
		return coroutineParent.StartCoroutineWrapper(FlashCoroutine(renderer, blinkTime));
	}

	private static IEnumerator FlashCoroutine(Renderer renderer, float blinkTime)
	{
		// Toggles visibility every blinkTime with no end; the renderer stays in whichever state it
		// had when the coroutine is stopped.
		while (true) {
			renderer.enabled = !renderer.enabled;
			yield return new WaitForSeconds(blinkTime);
		}
	}

	public static Material GetCopiedMaterial(this Renderer renderer)
	{
		// Reading Renderer.material makes Unity create a copy of the material for this renderer.
		Material copiedMaterial = renderer.material;

		// The check adds at most one cleanup component per game object, however often this is
		// called.
		if (renderer.gameObject.GetComponent<CleanUpCopiedMaterial>() == null) {
			renderer.gameObject.AddComponent<CleanUpCopiedMaterial>();
		}

		return copiedMaterial;
	}
}
