using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Coroutines for StartCoroutine that run an action after a wait or on every frame of a duration.
/// </summary>
public static class CoroutineUtilities
{
	/// <summary>
	/// Calls updateAction(elapsedTime, deltaTime) once a frame while elapsedTime is below duration,
	/// starting at 0, so the last call stops short of duration; then calls completionAction.
	/// </summary>
	public static IEnumerator UpdateBasedCoroutine(float duration, Action<float, float> updateAction, Action completionAction = null)
	{
		float elapsedTime = 0;
		float deltaTime = 0;
		while (elapsedTime < duration)
		{
			updateAction(elapsedTime, deltaTime);
			yield return null;
			deltaTime = Time.deltaTime;
			elapsedTime += deltaTime;
		}

		if (completionAction != null)
		{
			completionAction();
		}
	}

	/// <summary>
	/// Eases from one vector to another over duration, handing each value to setVector and ending
	/// exactly on to.
	/// </summary>
	public static IEnumerator EaseVectorCoroutine(float duration, Vector3 from, Vector3 to, MathUtilities.EaseFunction easeFunction, Action<Vector3> setVector)
	{
		float elapsedTime = 0;
		while (elapsedTime < duration)
		{
			setVector(from + (to - from) * easeFunction(elapsedTime, 0, 1, duration));
			yield return null;
			elapsedTime += Time.deltaTime;
		}
		setVector(to);
	}

	public static IEnumerator WaitForNextFrame(Action action)
	{
		yield return null;
		action();
	}

	public static IEnumerator WaitForEndOfFrame(Action action)
	{
		yield return new WaitForEndOfFrame();
		action();
	}

	public static IEnumerator WaitForFixedUpdates(int numberOfFixedUpdates, Action action)
	{
		for (int i = 0; i < numberOfFixedUpdates; i++)
		{
			yield return new WaitForFixedUpdate();
		}
		action();
	}
}
