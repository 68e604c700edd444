using UnityEngine;

/// <summary>
/// Names the object a map icon follows.
/// </summary>
public interface ITrackingObjectProvider
{
	GameObject trackingObject { get; }
}
