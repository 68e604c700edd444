/*
 * A persistent singleton that shows a per-player "controller disconnected" modal and suspends UI
 * navigation while any such modal is up. Update polls joystick names each frame and calls
 * ShowControllerDisconnected. That method creates a shared canvas on demand, adds the player's
 * modal, and lets only one modal poll for input, with player one's taking precedence. Each dismiss
 * clears the player's references, destroys the modal and, if player one's left, hands polling to
 * player two. Once neither modal remains, navigation is restored a frame later and the canvas is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SuperModalManager : Singleton<SuperModalManager>
{
	public GameObject modalCanvasPrefab;

	public GameObject playerOneControllerDisconnectedSuperModalPrefab;
	public GameObject playerTwoControllerDisconnectedSuperModalPrefab;

	GameObject playerOneSuperModal;
	GameObject playerTwoSuperModal;

	ControllerDisconnectedSuperModalController playerOneDisconnectedModalController;
	ControllerDisconnectedSuperModalController playerTwoDisconnectedModalController;


	// Commmon
	GameObject modalCanvas;

	// Monobehaviour
	void Awake()
	{
		// The modal canvas is parented under this object, so it persists across scene loads along
		// with the manager.
		DontDestroyOnLoad(gameObject);
	}

	public override void OnDestroy()
	{
		// Tears down the modals and canvas this manager created.
		base.OnDestroy();

		if (playerOneSuperModal != null)
		{
			Destroy(playerOneSuperModal);
			playerOneSuperModal = null;
			playerOneDisconnectedModalController = null;
		}

		if (playerTwoSuperModal != null)
		{
			Destroy(playerTwoSuperModal);
			playerTwoSuperModal = null;
			playerTwoDisconnectedModalController = null;
		}

		if (modalCanvas != null)
		{
			Destroy(modalCanvas);
			modalCanvas = null;
		}
	}

	/// <summary>
	/// Unity names an unplugged joystick with an empty string, so each player whose name is empty
	/// gets the modal.
	/// </summary>
	void Update()
	{
		string[] joystickNames = Input.GetJoystickNames();
		// The loop is capped at PlayerCount, so extra joysticks are ignored, and index i is cast
		// directly to PlayerNumber.
		for (int i = 0; i < joystickNames.Length && i < ControllerInputModule.PlayerCount; i++)
		{
			if (joystickNames[i] == string.Empty)
			{
				ShowControllerDisconnected((PlayerNumber)i);
			}
		}
	}

	public void ShowControllerDisconnected(PlayerNumber playerNumber)
	{
		// Because Update calls this every frame while a controller stays unplugged, this guard
		// keeps it to one modal per player.
		if (playerNumber == PlayerNumber.Player1 && playerOneSuperModal != null || playerNumber == PlayerNumber.Player2 && playerTwoSuperModal != null)
		{
			return;
		}

		var eventSystem = EventSystem.current;
		if (eventSystem != null)
		{
			// Turning off navigation events keeps the menu underneath from moving while a modal is
			// up.
			eventSystem.sendNavigationEvents = false;
		}

		if (modalCanvas == null)
		{
			modalCanvas = Instantiate(modalCanvasPrefab);
			modalCanvas.transform.SetParent(transform, false);
		}

		if (playerNumber == PlayerNumber.Player1)
		{
			playerOneSuperModal = Instantiate(playerOneControllerDisconnectedSuperModalPrefab);
			playerOneSuperModal.transform.SetParent(modalCanvas.transform, false);
			playerOneDisconnectedModalController = playerOneSuperModal.GetComponent<ControllerDisconnectedSuperModalController>();
			// Player one's modal takes over input, and player two's stops polling, so with both
			// modals up only player one's responds.
			playerOneDisconnectedModalController.pollForInput = true;

			if (playerTwoDisconnectedModalController != null)
			{
				playerTwoDisconnectedModalController.pollForInput = false;
			}
		}
		else if (playerNumber == PlayerNumber.Player2)
		{
			playerTwoSuperModal = Instantiate(playerTwoControllerDisconnectedSuperModalPrefab);
			playerTwoSuperModal.transform.SetParent(modalCanvas.transform, false);
			playerTwoDisconnectedModalController = playerTwoSuperModal.GetComponent<ControllerDisconnectedSuperModalController>();

			// Player two's modal polls only when player one's is absent.
			if (playerOneDisconnectedModalController != null)
			{
				playerTwoDisconnectedModalController.pollForInput = false;
			}
			else
			{
				playerTwoDisconnectedModalController.pollForInput = true;
			}
		}
	}

	public void DismissAllSuperModals()
	{
		DismissPlayerOneSuperModal();
		DismissPlayerTwoSuperModal();
	}

	public void DismissPlayerOneSuperModal()
	{
		// The fields are cleared before destroying, so the helper's check sees this modal as
		// already gone.
		var sender = playerOneSuperModal;
		playerOneSuperModal = null;
		playerOneDisconnectedModalController = null;

		dismissPlayerSuperModal(sender);

		if (playerTwoDisconnectedModalController != null)
		{
			// Polling is handed to player two one frame after the dismissal. The inner null check
			// covers player two being dismissed during that frame.
			StartCoroutine(CoroutineUtilities.WaitForNextFrame(() =>
			{
				if (playerTwoDisconnectedModalController != null)
				{
					playerTwoDisconnectedModalController.pollForInput = true;
				}
			}));
		}
	}

	public void DismissPlayerTwoSuperModal()
	{
		var sender = playerTwoSuperModal;
		playerTwoSuperModal = null;
		playerTwoDisconnectedModalController = null;

		dismissPlayerSuperModal(sender);
	}

	void dismissPlayerSuperModal(GameObject sender)
	{
		Destroy(sender);

		// Only when both modals are gone is navigation restored, a frame later, and the shared
		// canvas destroyed.
		if (playerOneSuperModal == null && playerTwoSuperModal == null)
		{
			StartCoroutine(CoroutineUtilities.WaitForNextFrame(() =>
			{
				var eventSystem = EventSystem.current;
				if (eventSystem != null)
				{
					EventSystem.current.sendNavigationEvents = true;
				}
			}));

			if (modalCanvas != null)
			{
				Destroy(modalCanvas);
				modalCanvas = null;
			}
		}
	}

	public bool playerOneDisconnected
	{
		get
		{
			// True while a modal controller reference is held. Dismissing or OnDestroy clears it.
			return playerOneDisconnectedModalController != null;
		}
	}

	public bool playerTwoDisconnected
	{
		get
		{
			return playerTwoDisconnectedModalController != null;
		}
	}
}
