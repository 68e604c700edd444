/// <summary>
/// The shape of a boulder; BG shapes are background rock without collision.
/// </summary>
public enum BoulderType
{
	Blobby,
	Capsule,
	Large,
	Round,
	Rectangular,
	NonColliderCapsule,
	BGBlobby,
	BGCapsule,
	BGLarge,
	BGRound,
	BGRectangular
}
