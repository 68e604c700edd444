/// <summary>
/// The CPU partner's state: moving between stations, searching for a target at one, or shooting
/// it. PlayerAI acts only in Search and Shoot.
/// </summary>
public enum AIState
{
	Move,
	Search,
	Shoot,
}
