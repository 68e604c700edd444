/// <summary>
/// Raised before the user save file is written or deleted.
/// </summary>
public class UserDataBeganWritingEvent : GameEvent
{
}
