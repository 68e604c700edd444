/// <summary>
/// How the CPU partner ranks targets: nearest first, or heaviest threat weight first.
/// </summary>
public enum SearchAlgorithm
{
	DistanceBased,
	WeightBased,
}
