/*
 * Opens or closes the listed doors, animated, when the ship's hit sphere enters or leaves this
 * trigger. With triggerOnce, the enter and exit actions each fire only once, independently of each
 * other. Each door is reached through its observer, so its spawner must already have raised
 * DoorSpawnedEvent.
 */
using UnityEngine;

public class DoorTriggerController : MonoBehaviour
{
	public DoorSpawnerObserver[] doorsToOpenOnTriggerEnter;
	public DoorSpawnerObserver[] doorsToCloseOnTriggerEnter;
	public DoorSpawnerObserver[] doorsToOpenOnTriggerExit;
	public DoorSpawnerObserver[] doorsToCloseOnTriggerExit;

	public bool triggerOnce = true;

	private bool triggerEnterCalled;
	private bool triggerExitCalled;
	
	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("ShipHitSphere")) 
		{
			if(triggerOnce && triggerEnterCalled) 
			{
				return;
			}

			// Opens run before closes. A door in both lists ends up closing, because Close cancels
			// the opening animation.
			foreach(DoorSpawnerObserver doorToOpenOnTriggerEnter in doorsToOpenOnTriggerEnter)
			{
				doorToOpenOnTriggerEnter.door.GetComponent<DoorController>().Open(true);
			}

			foreach(DoorSpawnerObserver doorToCloseOnTriggerEnter in doorsToCloseOnTriggerEnter)
			{
				doorToCloseOnTriggerEnter.door.GetComponent<DoorController>().Close(true);
			}
			
			// The flag is set every time, but it is read only when triggerOnce is true.
			triggerEnterCalled = true;
		}
	}
	
	private void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("ShipHitSphere")) 
		{
			if(triggerOnce && triggerExitCalled) 
			{
				return;
			}
			
			foreach(DoorSpawnerObserver doorToOpenOnTriggerExit in doorsToOpenOnTriggerExit)
			{
				doorToOpenOnTriggerExit.door.GetComponent<DoorController>().Open(true);
			}
			
			foreach(DoorSpawnerObserver doorToCloseOnTriggerExit in doorsToCloseOnTriggerExit)
			{
				doorToCloseOnTriggerExit.door.GetComponent<DoorController>().Close(true);
			}
			
			triggerExitCalled = true;
		}
	}
}
