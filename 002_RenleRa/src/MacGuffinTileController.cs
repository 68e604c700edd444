/*
 * Tracks how many MacGuffins a tile holds and how many remain, raising
 * AvailableMacGuffinsChangedEvent on every change. Spawn requests made before Start are held and
 * replayed from Start. Subclasses must therefore set up whatever their InternalSpawnMacGuffins
 * override needs before calling base.Start.
 */
using UnityEngine;

public class AvailableMacGuffinsChangedEvent : GameEvent
{
	public MacGuffinTileController macGuffinTileController;
	
	public AvailableMacGuffinsChangedEvent(MacGuffinTileController macGuffinTileController)
	{
		this.macGuffinTileController = macGuffinTileController;
	}
}

public class MacGuffinTileController : MonoBehaviour, ITrackingObjectProvider {

	private bool started = false;
	private int queuedMacGuffinSpawns = 0;
	
	protected virtual void Start()
	{
		started = true;
		
		// Runs even with nothing queued; a count of 0 still raises the event.
		InternalSpawnMacGuffins(queuedMacGuffinSpawns);
	}
	
	public void SpawnMacGuffins(int numberOfMacGuffins)
	{
		if(started)
		{
			InternalSpawnMacGuffins(numberOfMacGuffins);
		}
		else
		{
			// Overwrites rather than adds: calls with 2 and then 3 before Start spawn 3 in total.
			queuedMacGuffinSpawns = numberOfMacGuffins;
		}
	}
	
	protected virtual void InternalSpawnMacGuffins(int numberOfMacGuffins)
	{
		totalNumberOfMacGuffins			+= numberOfMacGuffins;
		numberOfMacGuffinsRemaining		+= numberOfMacGuffins;
		
		EventManager.SharedInstance.Raise(new AvailableMacGuffinsChangedEvent(this));
	}
	
	public virtual void AwardMacGuffins(int numberOfMacGuffins)
	{
		// Example: with 3 remaining, awarding 3 leaves 0, while awarding 4 throws and changes
		// nothing.
		if(numberOfMacGuffins > numberOfMacGuffinsRemaining)
		{
			throw new System.Exception("Cannot award more MacGuffins than are available");
		}
		
		numberOfMacGuffinsRemaining -= numberOfMacGuffins;
		
		EventManager.SharedInstance.Raise(new AvailableMacGuffinsChangedEvent(this));
	}

	public int totalNumberOfMacGuffins {
		get;
		protected set;
	}
	
	public int numberOfMacGuffinsRemaining {
		get;
		protected set;
	}
	
	public GameObject trackingObject {
		get;
		protected set;
	}
}
