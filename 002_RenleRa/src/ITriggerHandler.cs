using UnityEngine;

/// <summary>
/// Receives the trigger messages of another object's collider through a CollisionForwarder.
/// </summary>
public interface ITriggerHandler
{
	void OnForwardedTriggerEnter(CollisionForwarder forwarder, Collider other);
	void OnForwardedTriggerStay(CollisionForwarder forwarder, Collider other);
	void OnForwardedTriggerExit(CollisionForwarder forwarder, Collider other);
}
