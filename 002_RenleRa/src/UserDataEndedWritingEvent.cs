/// <summary>
/// Raised when a user save write or delete ends, including on failure.
/// </summary>
public class UserDataEndedWritingEvent : GameEvent
{
}
