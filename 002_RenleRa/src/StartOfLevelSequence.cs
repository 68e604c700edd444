/*
 * A base sequence whose StartSequence does nothing and never calls the handler.
 */
using UnityEngine;

public class StartOfLevelSequence : MonoBehaviour 
{
	public virtual void StartSequence(System.Action completionHandler)
	{
		
	}
}
