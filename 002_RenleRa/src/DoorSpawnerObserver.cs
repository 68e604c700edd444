/*
 * Subscribes to DoorSpawnedEvent when constructed. When an event names the saved doorSpawner, it
 * records the spawned door and unsubscribes. The finalizer also removes the listener. door stays
 * null until a matching event arrives after subscription.
 */
using System;
using UnityEngine;

[Serializable]
public class DoorSpawnerObserver
{
	public GameObject doorSpawner;

	public DoorSpawnerObserver()
	{
		EventManager.SharedInstance.AddListener<DoorSpawnedEvent> (doorSpawnedEventHandler);
	}
	
	~DoorSpawnerObserver()
	{
		EventManager.SharedInstance.RemoveListener<DoorSpawnedEvent> (doorSpawnedEventHandler);
	}
	
	private void doorSpawnedEventHandler(DoorSpawnedEvent e)
	{
		if (doorSpawner == e.doorSpawner) {
			door = e.spawnedDoor;
			
			EventManager.SharedInstance.RemoveListener<DoorSpawnedEvent> (doorSpawnedEventHandler);
		}
	}
	
	
	public GameObject door {
		get;
		private set;
	}
}
