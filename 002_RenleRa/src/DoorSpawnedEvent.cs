/*
 * Links a spawner object to the door it created, so observers that saved the spawner can find the
 * door.
 */
using UnityEngine;

public class DoorSpawnedEvent : GameEvent
{
    public GameObject doorSpawner;
    public GameObject spawnedDoor;
	
    public DoorSpawnedEvent(GameObject doorSpawner, GameObject spawnedDoor)
    {
        this.doorSpawner = doorSpawner;
        this.spawnedDoor = spawnedDoor;
    }
}
