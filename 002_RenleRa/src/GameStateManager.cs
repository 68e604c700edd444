/// <summary>
/// Lazily created singleton holding the game mode, state and pause flag. Pausing raises
/// GameWillPauseEvent, then pushes a zero time scale under the Pause source; unpausing pops that
/// source, then raises GameDidUnpauseEvent. Calls should therefore come in pairs.
/// </summary>
public class GameWillPauseEvent : GameEvent
{
}

public class GameDidUnpauseEvent : GameEvent
{
}

public class GameStateManager
{
    private static GameStateManager _instance = null;
    public static GameStateManager SharedInstance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new GameStateManager();
            }
            return _instance;
        }
    }

    public bool isPaused
    {
        get;
        private set;
    }

    public GameMode currentGameMode
	{
		get;
		set;
	}

    public GameState currentState
	{
		get;
		set;
	}

    public void PauseGame()
    {
        EventManager.SharedInstance.Raise(new GameWillPauseEvent());
        TimeManager.PushTimeScale(0.0f, TimeManager.TimeScaleSource.Pause);
        this.isPaused = true;
    }

    public void UnpauseGame()
    {
        TimeManager.PopTimeScale(TimeManager.TimeScaleSource.Pause);
        EventManager.SharedInstance.Raise(new GameDidUnpauseEvent());
        this.isPaused = false;
    }
}
