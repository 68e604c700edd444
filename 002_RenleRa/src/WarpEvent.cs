using UnityEngine;

/// <summary>
/// Raised at each stage of an object warping in or out.
/// </summary>
public class WarpEvent : GameEvent
{
	public enum Type
	{
		WillWarpIn,
		DidWarpIn,
		WillWarpOut,
		DidWarpOut
	}

	public GameObject warpObject;
	public Type type;

	public WarpEvent(GameObject warpObject, Type type) : base()
	{
		this.warpObject = warpObject;
		this.type = type;
	}
}
