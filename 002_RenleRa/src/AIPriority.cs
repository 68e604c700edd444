/// <summary>
/// Priorities for AI overrides, stored as int; below 0 the override is ignored, and a higher value
/// wins over the overrides found with it.
/// </summary>
public enum AIPriority
{
	lowest = -1,
	unpriorityToResume = 0,
	standard = 1,
}
