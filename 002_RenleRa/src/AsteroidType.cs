/// <summary>
/// What an asteroid is: a free one, one held by an asteroid field, or a baby split off another.
/// </summary>
public enum AsteroidType
{
	Normal,
	AsteroidField,
	Baby
}
