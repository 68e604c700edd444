using UnityEngine;

/// <summary>
/// Raised by a Yamato module each time its state changes.
/// </summary>
public class YamatoStateChangedEvent : GameEvent
{
	public GameObject yamatoModule;
	public YamatoState previousState;
	public YamatoState newState;

	public YamatoStateChangedEvent(GameObject yamatoModule, YamatoState previousState, YamatoState newState)
	{
		this.yamatoModule = yamatoModule;
		this.previousState = previousState;
		this.newState = newState;
	}
}
