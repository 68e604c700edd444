using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A link in a chain of segments, such as a sea serpent's body. Each node keeps a trail of where
/// it has been, and its child follows that trail a fixed number of physics steps behind. A
/// ChainParent at the head drives the whole chain each step.
/// </summary>
public class ChainNode : MonoBehaviour
{
	public Transform childTransform;
	/// <summary>
	/// How many physics steps behind this node the child follows.
	/// </summary>
	public int followDelaySteps = 5;

	private Queue<Vector3> positions = new Queue<Vector3>();
	private Queue<Quaternion> rotations = new Queue<Quaternion>();

	public void QueuePosition()
	{
		positions.Enqueue(transform.position);
		rotations.Enqueue(transform.rotation);
	}

	public void UpdateChildPosition()
	{
		if (childTransform == null || positions.Count <= followDelaySteps)
			return;

		childTransform.position = positions.Dequeue();
		childTransform.rotation = rotations.Dequeue();

		// Plain nodes further down are moved from here; a ChainParent moves its own child.
		ChainNode childNode = childTransform.GetComponent<ChainNode>();
		if (!(childNode is ChainParent))
		{
			childNode.QueuePosition();
			childNode.UpdateChildPosition();
		}
	}
}
