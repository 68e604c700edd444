/*
 * A placeholder whose Awake turns it into a door unless cancelled is already set. ConvertToDoor
 * copies the spawner's position, rotation, parent, scale, height, startOpen and button colour onto
 * the new door. It then raises DoorSpawnedEvent and destroys the spawner.
 */
using UnityEngine;

public class DoorSpawner : MonoBehaviour, ICancellablePlaceholder
{
	public float height;
	public bool startOpen;
	public ButtonColor buttonListeningColor;
	public GameObject doorPrefab;
	
	private void Awake()
	{
		if (cancelled) 
		{
			return;
		}
		ConvertToDoor();
	}
	
	public GameObject ConvertToDoor()
	{
		GameObject door = Instantiate(doorPrefab, transform.position, transform.rotation) as GameObject;
		
		door.transform.parent = transform.parent;
		door.transform.localScale = transform.localScale;
		
		DoorController doorController = door.GetComponent<DoorController>();
		// These values are set before the door's Start calls setup, which reads them.
		doorController.height = height;
		doorController.startOpen = startOpen;
		
		DoorTileButtonListener buttonListener = door.GetComponent<DoorTileButtonListener>();
		buttonListener.listeningColor = buttonListeningColor;
		
		// Observers compare the event's spawner with the spawner reference they saved, and that is
		// how they learn which door it became.
		EventManager.SharedInstance.Raise(new DoorSpawnedEvent(gameObject, door));
		
		Destroy(this.gameObject);
		
		return door;
	}

	public bool cancelled {
		get;
		set;
	}
}
