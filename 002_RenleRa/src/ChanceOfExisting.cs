/*
 * Once, when it wakes, rolls against probability. If the roll fails, each listed object is
 * destroyed, and any that is a cancellable placeholder is flagged cancelled first. The component
 * then removes itself.
 */
using System;
using UnityEngine;

public class ChanceOfExisting : MonoBehaviour
{
	[Range(0f, 1f)]
	public float probability;
	public GameObject[] objects;
	/***********************************    Unity methods    ***********************************/
	
	void Awake()
	{
		var decision = MathUtilities.DecideFromProbability(probability);
		if (!decision)
		{
			// Have to iterate backwards because destroyed objects may modify the array
			for (int i = objects.Length - 1; i >= 0; i--)
			{
				var currentObject = objects[i];
				var cancellablePlaceholder = currentObject.GetInterface<ICancellablePlaceholder>();
				if (cancellablePlaceholder != null)
					cancellablePlaceholder.cancelled = true;
				Destroy(currentObject);
			}
		}
		// Removes itself whatever the roll, so the decision is made only once.
		Destroy(this);
	}
	
	/***********************************    Public methods    ***********************************/
	
	public void EDITOR_Simulate()
	{
		Awake();
	}
}
