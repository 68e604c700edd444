using UnityEngine;

/// <summary>
/// Raised when an object is destroyed, for listeners that keep things tied to it.
/// </summary>
public class OnDestroyEvent : GameEvent
{
	public GameObject destroyedGameObject;

	public OnDestroyEvent(GameObject destroyedGameObject) : base()
	{
		this.destroyedGameObject = destroyedGameObject;
	}
}
