/*
 * Listens for MacGuffinAcquiredEvent while enabled. When the acquired total equals
 * countToTriggerAt exactly, it opens every listed door with animation and removes itself. A total
 * that skips past the count never triggers it.
 */
using UnityEngine;

public class MacGuffinCountOpenDoors : MonoBehaviour
{
	public int countToTriggerAt;
	public DoorSpawnerObserver[] doors;
	
	private void OnEnable()
	{
		EventManager.SharedInstance.AddListener<MacGuffinAcquiredEvent> (macGuffinAcquiredEventHandler);
	}
	
	private void OnDisable()
	{
		EventManager.SharedInstance.RemoveListener<MacGuffinAcquiredEvent> (macGuffinAcquiredEventHandler);
	}

	private void openDoors()
	{
		foreach (DoorSpawnerObserver door in doors) 
		{
			door.door.GetComponent<DoorController>().Open(true);
		}
	}
	
	private void macGuffinAcquiredEventHandler(MacGuffinAcquiredEvent e)
	{
		if (e.totalNumberOfMacGuffinsAcquired == countToTriggerAt) 
		{
			openDoors();
			// Destroying the component runs OnDisable, which removes the listener.
			Destroy(this);
		}
	}
}
