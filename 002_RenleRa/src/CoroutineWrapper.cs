using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A coroutine started on a MonoBehaviour that can be cancelled. The completion handler runs only
/// when the routine finishes on its own, never after Cancel.
/// </summary>
public class CoroutineWrapper
{
	private MonoBehaviour owner;
	private Coroutine coroutine;
	private bool cancelled;

	public CoroutineWrapper(MonoBehaviour owner, IEnumerator routine, Action<CoroutineWrapper> completionHandler)
	{
		this.owner = owner;
		coroutine = owner.StartCoroutine(run(routine, completionHandler));
	}

	public void Cancel()
	{
		cancelled = true;
		if (owner != null && coroutine != null)
		{
			owner.StopCoroutine(coroutine);
		}
	}

	private IEnumerator run(IEnumerator routine, Action<CoroutineWrapper> completionHandler)
	{
		while (!cancelled && routine.MoveNext())
		{
			yield return routine.Current;
		}

		if (!cancelled)
		{
			completionHandler(this);
		}
	}
}
