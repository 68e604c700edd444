/// <summary>
/// The kind of crystal in a station socket. None (0) is an empty socket; Override fills both
/// sockets at once.
/// </summary>
public enum CrystalType
{
	None,
	Override
}
