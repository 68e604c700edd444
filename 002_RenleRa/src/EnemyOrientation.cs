/// <summary>
/// How an enemy turns: kept as placed, or turning to look at the ship.
/// </summary>
public enum EnemyOrientation
{
	Fixed,
	Look
}
