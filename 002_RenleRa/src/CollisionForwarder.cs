using UnityEngine;

/// <summary>
/// Passes this object's trigger messages on to a handler that lives elsewhere.
/// </summary>
public class CollisionForwarder : MonoBehaviour
{
	/// <summary>
	/// Must implement ITriggerHandler; kept as a behaviour so prefabs can wire it.
	/// </summary>
	public MonoBehaviour triggerHandler;

	void OnTriggerEnter(Collider other)
	{
		(triggerHandler as ITriggerHandler).OnForwardedTriggerEnter(this, other);
	}

	void OnTriggerStay(Collider other)
	{
		(triggerHandler as ITriggerHandler).OnForwardedTriggerStay(this, other);
	}

	void OnTriggerExit(Collider other)
	{
		(triggerHandler as ITriggerHandler).OnForwardedTriggerExit(this, other);
	}
}
