/// <summary>
/// An item picked at random in proportion to its weight (see WeightedListExtensions).
/// </summary>
public interface IWeighted
{
	float weightValue { get; }
}
