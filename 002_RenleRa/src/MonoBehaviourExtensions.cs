using System;
using System.Collections;
using UnityEngine;

public static class MonoBehaviourExtensions
{
	public static CoroutineWrapper StartCoroutineWrapper(this MonoBehaviour owner, IEnumerator routine, Action completionHandler = null)
	{
		return new CoroutineWrapper(owner, routine, delegate(CoroutineWrapper wrapper)
		{
			if (completionHandler != null)
			{
				completionHandler();
			}
		});
	}

	/// <summary>
	/// Generic so that a parameterless "delegate { }" handler, which fits both overloads, resolves
	/// to this one instead of being ambiguous.
	/// </summary>
	public static CoroutineWrapper StartCoroutineWrapper<T>(this T owner, IEnumerator routine, Action<CoroutineWrapper> completionHandler) where T : MonoBehaviour
	{
		return new CoroutineWrapper(owner, routine, completionHandler);
	}
}
