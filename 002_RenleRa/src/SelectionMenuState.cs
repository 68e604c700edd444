/// <summary>
/// Steps of one player's character select panel, in the order GoToNext/GoToPrevious walk them.
/// </summary>
public enum SelectionMenuState
{
	Start,
	Select,
	Ready,
	OnePlayerSelect,
	OnePlayerReady
}
