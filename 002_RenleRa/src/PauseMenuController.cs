using UnityEngine;

/// <summary>
/// The level's pause menu. A player's pause input pauses the game while it is playing and takes
/// players' input; on GameWillPauseEvent the pause view opens and music and sound pause, and when
/// the menu closes the game unpauses.
/// </summary>
public class PauseMenuController : MenuController
{
	public GameObject pauseMenuViewControllerPrefab;

	void OnEnable()
	{
		EventManager.SharedInstance.AddListener<GameWillPauseEvent>(gameWillPauseEventHandler);
	}

	void OnDisable()
	{
		EventManager.SharedInstance.RemoveListener<GameWillPauseEvent>(gameWillPauseEventHandler);
	}

	void Update()
	{
		if (GameStateManager.SharedInstance.currentState == GameState.Playing && !GameStateManager.SharedInstance.isPaused && Controls.playerInputEnabled
		    && (Controls.GetButtonDown("1P Pause") || Controls.GetButtonDown("2P Pause")))
		{
			GameStateManager.SharedInstance.PauseGame();
		}
	}

	private void gameWillPauseEventHandler(GameWillPauseEvent e)
	{
		Singleton<GUIAudioManager>.SharedInstance.PlayPause();
		Singleton<AudioManager>.SharedInstance.PauseMusicAndSound();

		navigationController = navigationControllerGo.GetComponent<NavigationController>();
		navigationController.MenuEvent += menuEventHandler;
		navigationController.Push(pauseMenuViewControllerPrefab);
	}

	protected override void menuEventHandler(GameObject sender, MenuEventArgs eventArgs)
	{
		if (eventArgs.menuEvent != MenuEventArgs.EventType.CloseMenuEvent)
			return;

		navigationController.MenuEvent -= menuEventHandler;
		GameStateManager.SharedInstance.UnpauseGame();
	}
}
