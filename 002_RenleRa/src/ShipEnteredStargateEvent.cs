/// <summary>
/// Event raised through EventManager when the ship starts teleporting out of a stargate.
/// </summary>
public class ShipEnteredStargateEvent : GameEvent {}
