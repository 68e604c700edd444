/// <summary>
/// Players counted from zero, so (int)Player1 + 1 is the "1" of the "1P ..." input names.
/// PlayerNone is -1, the value a missing saved number reads as.
/// </summary>
public enum PlayerNumber
{
	PlayerNone = -1,
	Player1,
	Player2,
	Player3,
	Player4,
	PlayerAll
}
