/*
 * Event type that carries a LevelLoadProperties value to EventManager listeners.
 */
using UnityEngine;

public class LevelLoadedEvent : GameEvent
{
	public LevelLoadProperties loadProperties;

	public LevelLoadedEvent(LevelLoadProperties loadProperties)
	{
		this.loadProperties = loadProperties;
	}
}
