using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Used so that several child colliders of one compound object count as a single hit per physics
/// step.
/// </summary>
public class CompoundCollisionTracker : MonoBehaviour
{
	private List<GameObject> parentObjectsTriggeredThisFrame;

	private void Awake()
	{
		parentObjectsTriggeredThisFrame = new List<GameObject>();
	}

	private void FixedUpdate()
	{
		// Clearing the list in FixedUpdate makes "this frame" mean one physics step.
		parentObjectsTriggeredThisFrame.Clear();
	}

	private void registerTrigger(Collider other)
	{
		CompoundColliderChild childComponent = other.GetComponent<CompoundColliderChild>();
		if ( childComponent != null )
		{
			parentObjectsTriggeredThisFrame.Add(childComponent.parentObject);
		}
	}

	// Sets parentHitThisFrame to true if this has already been called this frame for the given parent object. Registers the object if it wasn't already.
	public void RegisterTrigger(Collider other, out bool parentHitThisFrame)
	{
		CompoundColliderChild childComponent = other.GetComponent<CompoundColliderChild>();
		if ( childComponent == null )
		{
			parentHitThisFrame = false;
			return;
		}

		// A linear search, which is fine for the few parents touched in one step.
		if (parentObjectsTriggeredThisFrame.Contains(childComponent.parentObject))
		{
			parentHitThisFrame = true;
		}
		else
		{
			parentObjectsTriggeredThisFrame.Add(childComponent.parentObject);
			parentHitThisFrame = false;
		}
	}
}
