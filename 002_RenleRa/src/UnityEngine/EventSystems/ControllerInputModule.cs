/*
 * Routes controller input from two players, plus a set of shared menu controls, to the UI object
 * the EventSystem has selected. Each Process call first sends an update-selected event, then a
 * move and a submit or cancel for the active player (or for both players when none is set), then
 * the shared menu move and submit. It stops at the first step whose event reports used. All move
 * steps share one nextAction time, so a move from any source delays further moves by
 * 1/inputActionsPerSecond unless a direction is freshly pressed. One PlayerEventData and one
 * PlayerAxisEventData are created on first use and reused for every later event.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Controller input module modified specifically to  support 2P controllers
///
/// NOTE:  Implementation allows support for [0...PlayerCount] only.  If you need a specific player like PlayerAll,
///        then wrap the logic specifically for something like this:
///        
///        a |= !Mathf.Approximately(Controls.GetAxisRaw(MenuVertical), 0f);
///
///        and not in the for loop
/// </summary>
namespace UnityEngine.EventSystems
{
	public class ControllerInputModule : BaseInputModule
	{
		/// <summary>
		/// Loops cast indices 0 to PlayerCount-1 to PlayerNumber. The name getters below map only
		/// Player1 and Player2 to control names and return null for any other value.
		/// </summary>
		public static readonly int PlayerCount = 2;

		/// <summary>
		/// Unscaled time before which held input cannot trigger another move. It is shared by the
		/// per-player and menu moves, so a move from one source also holds back the others.
		/// </summary>
		private float nextAction;

		/// <summary>
		/// Both event data fields stay null until first requested and are then reset and reused, so
		/// a caller must not keep one across another request.
		/// </summary>
		private PlayerEventData playerEventData;
		private PlayerAxisEventData playerAxisEventData;

		[SerializeField]
		private float m_InputActionsPerSecond = 10f;

		public float inputActionsPerSecond
		{
			get { return m_InputActionsPerSecond; }
			set { m_InputActionsPerSecond = value; }
		}

		/// <summary>
		/// Shared menu input names have no player prefix and are checked in addition to the
		/// per-player controls.
		/// </summary>
		public static readonly string MenuLeft = "Left Menu";
		public static readonly string MenuRight = "Right Menu";
		public static readonly string MenuUp = "Up Menu";
		public static readonly string MenuDown = "Down Menu";
		public static readonly string MenuSubmit = "Submit Menu";
		public static readonly string MenuCancel = "Cancel Menu";
		public static readonly string MenuHorizontal = "Horizontal Menu";
		public static readonly string MenuVertical = "Vertical Menu";

		/// <summary>
		/// Per-player control names are built once when the module is created, by combining each
		/// player with a base control name; the getters only choose among these fields.
		/// </summary>
		private string player1HorizontalAxisName = PlayerManager.ControlString(PlayerNumber.Player1, Controls.ControlHorizontalAxisBaseName);
		private string player1VerticalAxisName = PlayerManager.ControlString(PlayerNumber.Player1, Controls.ControlVerticalAxisBaseName);
		private string player1SubmitActionName = PlayerManager.ControlString(PlayerNumber.Player1, Controls.ControlJumpBaseName);
		private string player1CancelActionName = PlayerManager.ControlString(PlayerNumber.Player1, Controls.ControlBackBaseName);
		private string player1HorizontalNegativeActionName = PlayerManager.ControlString(PlayerNumber.Player1, Controls.ControlHorizontalNegativeBaseName);
		private string player1HorizontalPositiveActionName = PlayerManager.ControlString(PlayerNumber.Player1, Controls.ControlHorizontalPositiveBaseName);
		private string player1VerticalNegativeActionName = PlayerManager.ControlString(PlayerNumber.Player1, Controls.ControlVerticalNegativeBaseName);
		private string player1VerticalPositiveActionName = PlayerManager.ControlString(PlayerNumber.Player1, Controls.ControlVerticalPositiveBaseName);

		private string player2HorizontalAxisName = PlayerManager.ControlString(PlayerNumber.Player2, Controls.ControlHorizontalAxisBaseName);
		private string player2VerticalAxisName = PlayerManager.ControlString(PlayerNumber.Player2, Controls.ControlVerticalAxisBaseName);
		private string player2SubmitActionName = PlayerManager.ControlString(PlayerNumber.Player2, Controls.ControlJumpBaseName);
		private string player2CancelActionName = PlayerManager.ControlString(PlayerNumber.Player2, Controls.ControlBackBaseName);
		private string player2HorizontalNegativeActionName = PlayerManager.ControlString(PlayerNumber.Player2, Controls.ControlHorizontalNegativeBaseName);
		private string player2HorizontalPositiveActionName = PlayerManager.ControlString(PlayerNumber.Player2, Controls.ControlHorizontalPositiveBaseName);
		private string player2VerticalNegativeActionName = PlayerManager.ControlString(PlayerNumber.Player2, Controls.ControlVerticalNegativeBaseName);
		private string player2VerticalPositiveActionName = PlayerManager.ControlString(PlayerNumber.Player2, Controls.ControlVerticalPositiveBaseName);

		/// <summary>
		/// Gets or sets the active player number.  If set to PlayerNone, it defsults back to using the original getRawMoveVector logic.
		/// </summary>
		public PlayerNumber activePlayerNumber { get; set; }

		protected override void Awake()
		{
			base.Awake();

			// PlayerNone makes Process poll both players until some caller sets a specific active
			// player.
			ResetActivePlayerNumber();
		}

		protected override void Start()
		{
			base.Start();
		}

		public override bool ShouldActivateModule()
		{
			if(!base.ShouldActivateModule())
			{
				return false;
			}

			// Any submit or cancel press, or any raw axis not approximately zero, activates the
			// module; no deadzone is applied in this check.
			bool anyKeyPressed = false;

			for(int i = 0; i < PlayerCount; i++)
			{
				PlayerNumber playerNumber = (PlayerNumber) i;

				anyKeyPressed |= Controls.GetButtonDown(getInputActionSubmit(playerNumber));
				anyKeyPressed |= Controls.GetButtonDown(getInputActionCancel(playerNumber));
				anyKeyPressed |= Controls.GetButtonDown(MenuSubmit);
				anyKeyPressed |= Controls.GetButtonDown(MenuCancel);

				anyKeyPressed |= !Mathf.Approximately(Controls.GetAxisRaw(MenuVertical), 0f);
				anyKeyPressed |= !Mathf.Approximately(Controls.GetAxisRaw(MenuHorizontal), 0f);
				anyKeyPressed |= !Mathf.Approximately(Controls.GetAxisRaw(getInputAxisHorizontal(playerNumber)), 0f);
				anyKeyPressed |= !Mathf.Approximately(Controls.GetAxisRaw(getInputAxisVertical(playerNumber)), 0f);
			}

			return anyKeyPressed;
		}

		public override void ActivateModule()
		{
			base.ActivateModule();

			// the current selected object might have been reset when the object was deactivated
			// try to restore it back to the last selected or the first default
			GameObject toSelect = eventSystem.currentSelectedGameObject;
			if(toSelect == null)
			{
				toSelect = eventSystem.lastSelectedGameObject;
			}
			if(toSelect == null)
			{
				toSelect = eventSystem.firstSelectedGameObject;
			}

			// If current, last and first selection are all null, the selection is set to null.
			eventSystem.SetSelectedGameObject(toSelect, GetBaseEventData());
		}

		public override void DeactivateModule()
		{
			base.DeactivateModule();

			// Deactivating clears the selection so it does not remain on an object while another
			// module handles input.
			eventSystem.SetSelectedGameObject(null, GetBaseEventData());
		}

		public override void Process()
		{
			bool usedEvent = false;

			if(eventSystem.sendNavigationEvents)
			{
				// Every later step runs only while usedEvent is still false, so a handler that
				// uses the update event blocks move and submit for this frame.
				usedEvent |= sendUpdateEventToSelectedObject();

				// Only a specific player number limits input to that player; both PlayerAll and
				// PlayerNone fall through to the loop that polls each player in turn.
				if(activePlayerNumber != PlayerNumber.PlayerAll && activePlayerNumber != PlayerNumber.PlayerNone)
				{
					// Only check actions for the player that is active
					if(!usedEvent)
					{
						usedEvent |= sendMoveEventToSelectedObject(activePlayerNumber);
					}

					if(!usedEvent)
					{
						usedEvent |= sendSubmitEventToSelectedObject(activePlayerNumber);
					}
				}
				else
				{
					// Check all active players
					for(int i = 0; i < PlayerCount; i++)
					{
						PlayerNumber playerNumber = (PlayerNumber) i;

						// Once Player1 uses an event, Player2 is skipped for this frame, so
						// Player1 wins when both press at once.
						if(!usedEvent)
						{
							usedEvent |= sendMoveEventToSelectedObject(playerNumber);
						}

						if(!usedEvent)
						{
							usedEvent |= sendSubmitEventToSelectedObject(playerNumber);
						}
					}
				}

				// The shared menu controls are read only when no per-player step used an event
				// this frame.
				if(!usedEvent)
				{
					usedEvent |= sendMenuMoveEventToSelectedObject();
				}

				if(!usedEvent)
				{
					usedEvent |= sendMenuSubmitEventToSelectedObject();
				}
			}
		}

		/// <summary>
		/// Nothing is tracked between frames here; the only state is nextAction, which Process
		/// updates.
		/// </summary>
		public override void UpdateModule()
		{
		}

		private bool sendUpdateEventToSelectedObject()
		{
			if(eventSystem.currentSelectedGameObject == null)
			{
				return false;
			}

			BaseEventData data = GetBaseEventData();
			ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.updateSelectedHandler);
			return data.used;
		}

		/// <summary>
		/// Calculate and send a submit event to the current selected object.
		/// </summary>
		/// <returns>If the submit event was used by the selected object.</returns>
		private bool sendSubmitEventToSelectedObject(PlayerNumber playerNumber)
		{
			if(eventSystem.currentSelectedGameObject == null)
			{
				return false;
			}

			PlayerEventData data = getPlayerEventData(playerNumber);

			// If submit and cancel are pressed in the same frame, submit wins and cancel is
			// ignored. Use is called after executing, so Process stops even when the target has no
			// handler for the event.
			if(Controls.GetButtonDown(getInputActionSubmit(playerNumber)))
			{
				ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.submitHandler);
				data.Use();
			}
			else if(Controls.GetButtonDown(getInputActionCancel(playerNumber)))
			{
				ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.cancelHandler);
				data.Use();
			}

			return data.used;
		}

		private bool sendMenuSubmitEventToSelectedObject()
		{
			if(eventSystem.currentSelectedGameObject == null)
			{
				return false;
			}

			// Shared menu events are tagged PlayerAll so handlers can tell them apart from a
			// specific player's input.
			PlayerEventData data = getPlayerEventData(PlayerNumber.PlayerAll);

			if(Controls.GetButtonDown(MenuSubmit))
			{
				ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.submitHandler);
				data.Use();
			}
			else if(Controls.GetButtonDown(MenuCancel))
			{
				ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.cancelHandler);
				data.Use();
			}

			return data.used;
		}

		private bool allowMoveEventProcessing(float time, PlayerNumber playerNumber)
		{
			// A move is allowed once the repeat interval has passed or when any direction reports
			// a press this frame. For example, with nextAction at 5.1 and time at 5.05, only a
			// fresh press lets the move through.
			bool allow = time > nextAction;

			allow |= Controls.GetAxisButtonDown(getInputAxisHorizontal(playerNumber), getInputActionHorizontalNegative(playerNumber));
			allow |= Controls.GetAxisButtonDown(getInputAxisHorizontal(playerNumber), getInputActionHorizontalPositive(playerNumber));
			allow |= Controls.GetAxisButtonDown(getInputAxisVertical(playerNumber), getInputActionVerticalNegative(playerNumber));
			allow |= Controls.GetAxisButtonDown(getInputAxisVertical(playerNumber), getInputActionVerticalPositive(playerNumber));

			return allow;
		}

		private bool allowMenuMoveEventProcessing(float time)
		{
			bool allow = time > nextAction;

			allow |= Controls.GetAxisButtonDown(MenuHorizontal, MenuLeft);
			allow |= Controls.GetAxisButtonDown(MenuHorizontal, MenuRight);
			allow |= Controls.GetAxisButtonDown(MenuVertical, MenuUp);
			allow |= Controls.GetAxisButtonDown(MenuVertical, MenuDown);

			return allow;
		}

		/// <summary>
		/// Convenience function to grab the move at time of call with no restrictions
		/// </summary>
		/// <returns>The move vector.</returns>
		private Vector2 getRawMoveVector(PlayerNumber playerNumber)
		{
			Vector2 move = Vector2.zero;

			// Negative takes priority over positive on each axis, so pressing both gives -1.
			if(Controls.GetAxisButtonDown(getInputAxisHorizontal(playerNumber), getInputActionHorizontalNegative(playerNumber)))
			{
				move.x = -1f;
			}
			else if(Controls.GetAxisButtonDown(getInputAxisHorizontal(playerNumber), getInputActionHorizontalPositive(playerNumber)))
			{
				move.x = 1f;
			}

			if(Controls.GetAxisButtonDown(getInputAxisVertical(playerNumber), getInputActionVerticalNegative(playerNumber)))
			{
				move.y = -1f;
			}
			else if(Controls.GetAxisButtonDown(getInputAxisVertical(playerNumber), getInputActionVerticalPositive(playerNumber)))
			{
				move.y = 1f;
			}

			// Needs to be inverted or it will go the wrong direction
			move.y = -move.y;

			return move;
		}

		/// <summary>
		/// Convenience function to grab the move at time of call with no restrictions
		/// </summary>
		/// <returns>The move vector.</returns>
		private Vector2 getRawMenuMoveVector()
		{
			Vector2 move = Vector2.zero;

			// Left takes priority over Right, and Up over Down, when both are pressed.
			if(Controls.GetAxisButtonDown(MenuHorizontal, MenuLeft))
			{
				move.x = -1f;
			}
			else if(Controls.GetAxisButtonDown(MenuHorizontal, MenuRight))
			{
				move.x = 1f;
			}

			if(Controls.GetAxisButtonDown(MenuVertical, MenuUp))
			{
				move.y = -1f;
			}
			else if(Controls.GetAxisButtonDown(MenuVertical, MenuDown))
			{
				move.y = 1f;
			}

			// Needs to be inverted or it will go the wrong direction
			move.y = -move.y;

			return move;
		}

		/// <summary>
		/// Calculate and send a move event to the current selected object.
		/// </summary>
		/// <returns>If the move event was used by the selected object.</returns>
		private bool sendMoveEventToSelectedObject(PlayerNumber playerNumber)
		{
			// Unscaled time keeps the repeat interval working while Time.timeScale is 0.
			float time = Time.unscaledTime;

			if(!allowMoveEventProcessing(time, playerNumber))
			{
				return false;
			}

			PlayerAxisEventData axisEventData;

			// The vector comes only from direction presses reported this frame, so after the
			// interval passes with no press it stays zero and no move event is sent.
			var movement = getRawMoveVector(playerNumber);

			// Disregard the deadzone for pressing buttons
			axisEventData = getPlayerAxisEventData(playerNumber, movement.x, movement.y, Controls.deadzone);

			// With a zero vector, used stays false after the reset, so Process goes on to check
			// submit and cancel.
			if(!Mathf.Approximately(axisEventData.moveVector.x, 0f) || !Mathf.Approximately(axisEventData.moveVector.y, 0f))
			{
				ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, axisEventData, ExecuteEvents.moveHandler);
				axisEventData.Use();
			}

			// The interval restarts even when no event was sent; for example, at time 3.0 with 10
			// actions per second, the next held move waits until after 3.1.
			nextAction = time + 1f / m_InputActionsPerSecond;
			return axisEventData.used;
		}

		private bool sendMenuMoveEventToSelectedObject()
		{
			// Uses the same nextAction as the per-player moves, so a player move and a menu move
			// in the same frame cannot both pass the time check.
			float time = Time.unscaledTime;

			if(!allowMenuMoveEventProcessing(time))
			{
				return false;
			}

			PlayerAxisEventData axisEvenData;

			var movement = getRawMenuMoveVector();

			// Disregard the deadzone for pressing buttons
			axisEvenData = getPlayerAxisEventData(PlayerNumber.PlayerAll, movement.x, movement.y, Controls.deadzone);

			if(!Mathf.Approximately(axisEvenData.moveVector.x, 0f) || !Mathf.Approximately(axisEvenData.moveVector.y, 0f))
			{
				ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, axisEvenData, ExecuteEvents.moveHandler);
				axisEvenData.Use();
			}

			// Writing nextAction here also delays the next per-player move by one interval.
			nextAction = time + 1f / m_InputActionsPerSecond;
			return axisEvenData.used;
		}

		/// <summary>
		/// This getter and the seven like it return null for any value other than Player1 or
		/// Player2; Process never passes PlayerAll or PlayerNone to them because those go through
		/// the two-player loop.
		/// </summary>
		private string getInputAxisHorizontal(PlayerNumber playerNumber)
		{
			switch(playerNumber)
			{
				case PlayerNumber.Player1:
					return player1HorizontalAxisName;

				case PlayerNumber.Player2:
					return player2HorizontalAxisName;
			}

			return null;
		}

		private string getInputAxisVertical(PlayerNumber playerNumber)
		{
			switch(playerNumber)
			{
				case PlayerNumber.Player1:
					return player1VerticalAxisName;

				case PlayerNumber.Player2:
					return player2VerticalAxisName;
			}

			return null;
		}

		private string getInputActionSubmit(PlayerNumber playerNumber)
		{
			switch(playerNumber)
			{
				case PlayerNumber.Player1:
					return player1SubmitActionName;

				case PlayerNumber.Player2:
					return player2SubmitActionName;
			}

			return null;
		}

		private string getInputActionCancel(PlayerNumber playerNumber)
		{
			switch(playerNumber)
			{
				case PlayerNumber.Player1:
					return player1CancelActionName;

				case PlayerNumber.Player2:
					return player2CancelActionName;
			}

			return null;
		}

		private string getInputActionHorizontalNegative(PlayerNumber playerNumber)
		{
			switch(playerNumber)
			{
				case PlayerNumber.Player1:
					return player1HorizontalNegativeActionName;

				case PlayerNumber.Player2:
					return player2HorizontalNegativeActionName;
			}

			return null;
		}

		private string getInputActionHorizontalPositive(PlayerNumber playerNumber)
		{
			switch(playerNumber)
			{
				case PlayerNumber.Player1:
					return player1HorizontalPositiveActionName;

				case PlayerNumber.Player2:
					return player2HorizontalPositiveActionName;
			}

			return null;
		}

		private string getInputActionVerticalNegative(PlayerNumber playerNumber)
		{
			switch(playerNumber)
			{
				case PlayerNumber.Player1:
					return player1VerticalNegativeActionName;

				case PlayerNumber.Player2:
					return player2VerticalNegativeActionName;
			}

			return null;
		}

		private string getInputActionVerticalPositive(PlayerNumber playerNumber)
		{
			switch(playerNumber)
			{
				case PlayerNumber.Player1:
					return player1VerticalPositiveActionName;

				case PlayerNumber.Player2:
					return player2VerticalPositiveActionName;
			}

			return null;
		}

		/// <summary>
		/// Called when you need to reset the active player number back to dynamic/original values
		/// </summary>
		public void ResetActivePlayerNumber()
		{
			// PlayerNone sends Process back to polling each player in turn.
			activePlayerNumber = PlayerNumber.PlayerNone;
		}

		private PlayerEventData getPlayerEventData(PlayerNumber playerNumber)
		{
			if(playerEventData == null)
			{
				playerEventData = new PlayerEventData(eventSystem);
			}

			// The shared instance is reset and given a new player before each use, so a used flag
			// from the previous event does not carry over.
			playerEventData.Reset();
			playerEventData.playerNumber = playerNumber;

			return playerEventData;
		}

		private PlayerAxisEventData getPlayerAxisEventData(PlayerNumber playerNumber, float x, float y, float moveDeadZone)
		{
			if(playerAxisEventData == null)
			{
				playerAxisEventData = new PlayerAxisEventData(eventSystem);
			}

			playerAxisEventData.Reset();
			playerAxisEventData.moveVector = new Vector2(x, y);
			// moveDir comes from the base module's DetermineMoveDirection. A vector shorter than
			// the deadzone gives None; otherwise the larger axis wins and a tie goes to vertical,
			// so a diagonal (1, 1) becomes Up.
			playerAxisEventData.moveDir = DetermineMoveDirection(x, y, moveDeadZone);
			playerAxisEventData.playerNumber = playerNumber;
			// The sender is the object the move starts from, which the handler may use to pick the
			// next selectable.
			playerAxisEventData.sender = eventSystem.currentSelectedGameObject;

			return playerAxisEventData;
		}
	}
}
