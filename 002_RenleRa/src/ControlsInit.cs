/*
 * Uses cInput to define each named input action for the menus, two players and a Savant layout
 * that shares pad one between both players. Start first allows duplicate bindings and forbids
 * Escape and Return. It then sets the menu keys and each group's keys, and builds axes from those
 * action names. Each pair of horizontal and vertical axes is registered with the AxisButtonHandler
 * singleton. The static Reset methods repeat the same default keys through ChangeKey, so any
 * change to a default must be made in both the initialize method and its matching Reset method.
 */
using UnityEngine;

public class ControlsInit : MonoBehaviour
{
	// Use this for initialization
	private void Start()
	{
		// Needed because bindings overlap: menu arrows match player 1, and the Savant keyboard
		// keys reuse player 2's A/D/W/S/LeftShift/Z and player 1's arrows/Space/M.
		cInput.allowDuplicates = true;

		// These two keys are the fixed menu Submit and Cancel keys bound below.
		cInput.ForbidKey(KeyCode.Escape);
		cInput.ForbidKey(KeyCode.Return);

		// Global Controls

		cInput.SetKey("Left Menu", "LeftArrow");
		// Menu actions get only a keyboard key, with no pad input given here.
		cInput.SetKey("Right Menu", "RightArrow");
		cInput.SetKey("Up Menu", "UpArrow");
		cInput.SetKey("Down Menu", "DownArrow");

		cInput.SetKey("Submit Menu", "Return");
		cInput.SetKey("Cancel Menu", "Escape");

		// Each menu axis is built from two actions set just above, with Left or Up given first and
		// Right or Down second.
		cInput.SetAxis("Horizontal Menu", "Left Menu", "Right Menu");
		cInput.SetAxis("Vertical Menu", "Up Menu", "Down Menu");

		// Each axis is registered with its perpendicular partner and its two button actions, and
		// the vertical call swaps the first two axis names.
		Singleton<AxisButtonHandler>.SharedInstance.RegisterAxis("Horizontal Menu", "Vertical Menu", "Left Menu", "Right Menu");
		Singleton<AxisButtonHandler>.SharedInstance.RegisterAxis("Vertical Menu", "Horizontal Menu", "Up Menu", "Down Menu");

		// Player1 Controls

		initializePlayer1();

		// Player2 Controls

		initializePlayer2();

		// Savant Controls

		initializeSavant();
	}

	private void initializePlayer1()
	{
		// The keyboard key comes first and the pad one input second. Pause has "None" as its
		// keyboard key, so only the Start button is given for it.
		cInput.SetKey("1P Left", "LeftArrow", Keys.Xbox1LStickLeft);
		cInput.SetKey("1P Right", "RightArrow", Keys.Xbox1LStickRight);
		cInput.SetKey("1P Up", "UpArrow", Keys.Xbox1LStickUp);
		cInput.SetKey("1P Down", "DownArrow", Keys.Xbox1LStickDown);
		cInput.SetKey("1P Jump", "Space", Keys.Xbox1A);
		cInput.SetKey("1P Fire", "M", Keys.Xbox1X);
		cInput.SetKey("1P Back", "B", Keys.Xbox1B);
		cInput.SetKey("1P Switch", "N", Keys.Xbox1Y);
		cInput.SetKey("1P Pause", "None", Keys.Xbox1Start);

		cInput.SetAxis("1P Horizontal", "1P Left", "1P Right");
		cInput.SetAxis("1P Vertical", "1P Up", "1P Down");
		// Fire and Jump also get a one-action axis with the same name as the action.
		cInput.SetAxis("1P Fire", "1P Fire");
		cInput.SetAxis("1P Jump", "1P Jump");

		Singleton<AxisButtonHandler>.SharedInstance.RegisterAxis("1P Horizontal", "1P Vertical", "1P Left", "1P Right");
		Singleton<AxisButtonHandler>.SharedInstance.RegisterAxis("1P Vertical", "1P Horizontal", "1P Up", "1P Down");
	}

	private void initializePlayer2()
	{
		// Player 2 uses the A/D/W/S side of the keyboard and Xbox2 inputs, so both players can
		// share one keyboard or use separate pads.
		cInput.SetKey("2P Left", "A", Keys.Xbox2LStickLeft);
		cInput.SetKey("2P Right", "D", Keys.Xbox2LStickRight);
		cInput.SetKey("2P Up", "W", Keys.Xbox2LStickUp);
		cInput.SetKey("2P Down", "S", Keys.Xbox2LStickDown);
		cInput.SetKey("2P Jump", "LeftShift", Keys.Xbox2A);
		cInput.SetKey("2P Fire", "Z", Keys.Xbox2X);
		cInput.SetKey("2P Back", "C", Keys.Xbox2B);
		cInput.SetKey("2P Switch", "X", Keys.Xbox2Y);
		cInput.SetKey("2P Pause", "None", Keys.Xbox2Start);

		cInput.SetAxis("2P Horizontal", "2P Left", "2P Right");
		cInput.SetAxis("2P Vertical", "2P Up", "2P Down");
		cInput.SetAxis("2P Jump", "2P Jump");
		cInput.SetAxis("2P Fire", "2P Fire");

		Singleton<AxisButtonHandler>.SharedInstance.RegisterAxis("2P Horizontal", "2P Vertical", "2P Left", "2P Right");
		Singleton<AxisButtonHandler>.SharedInstance.RegisterAxis("2P Vertical", "2P Horizontal", "2P Up", "2P Down");
	}

	private void initializeSavant()
	{
		// The Savant left half is bound to pad one's left stick, left bumper and left trigger,
		// with player 2's keyboard keys.
		cInput.SetKey("1P Left Savant", "A", Keys.Xbox1LStickLeft);
		cInput.SetKey("1P Right Savant", "D", Keys.Xbox1LStickRight);
		cInput.SetKey("1P Up Savant", "W", Keys.Xbox1LStickUp);
		cInput.SetKey("1P Down Savant", "S", Keys.Xbox1LStickDown);
		cInput.SetKey("1P Jump Savant", "LeftShift", Keys.Xbox1BumperLeft);
		cInput.SetKey("1P Fire Savant", "Z", Keys.Xbox1TriggerLeft);

		// Savant axes follow the same pattern as the player axes, with a "Savant" suffix on each
		// name.
		cInput.SetAxis("1P Horizontal Savant", "1P Left Savant", "1P Right Savant");
		cInput.SetAxis("1P Vertical Savant", "1P Up Savant", "1P Down Savant");
		cInput.SetAxis("1P Fire Savant", "1P Fire Savant");
		cInput.SetAxis("1P Jump Savant", "1P Jump Savant");

		Singleton<AxisButtonHandler>.SharedInstance.RegisterAxis("1P Horizontal Savant", "1P Vertical Savant", "1P Left Savant", "1P Right Savant");
		Singleton<AxisButtonHandler>.SharedInstance.RegisterAxis("1P Vertical Savant", "1P Horizontal Savant", "1P Up Savant", "1P Down Savant");

		// The Savant right half is bound to pad one's right stick, right bumper and right trigger,
		// with player 1's keyboard keys. Both halves of this layout read from Xbox1 inputs.
		cInput.SetKey("2P Left Savant", "LeftArrow", Keys.Xbox1RStickLeft);
		cInput.SetKey("2P Right Savant", "RightArrow", Keys.Xbox1RStickRight);
		cInput.SetKey("2P Up Savant", "UpArrow", Keys.Xbox1RStickUp);
		cInput.SetKey("2P Down Savant", "DownArrow", Keys.Xbox1RStickDown);
		cInput.SetKey("2P Jump Savant", "Space", Keys.Xbox1BumperRight);
		cInput.SetKey("2P Fire Savant", "M", Keys.Xbox1TriggerRight);

		cInput.SetAxis("2P Horizontal Savant", "2P Left Savant", "2P Right Savant");
		cInput.SetAxis("2P Vertical Savant", "2P Up Savant", "2P Down Savant");
		cInput.SetAxis("2P Fire Savant", "2P Fire Savant");
		cInput.SetAxis("2P Jump Savant", "2P Jump Savant");

		Singleton<AxisButtonHandler>.SharedInstance.RegisterAxis("2P Horizontal Savant", "2P Vertical Savant", "2P Left Savant", "2P Right Savant");
		Singleton<AxisButtonHandler>.SharedInstance.RegisterAxis("2P Vertical Savant", "2P Horizontal Savant", "2P Up Savant", "2P Down Savant");
	}

	// Utility Methods

	public static void ResetPlayer1ToDefaults()
	{
		// ChangeKey puts back the same keyboard and pad pairs that initializePlayer1 sets. Axes
		// and axis registrations are left as they are, since they refer to action names and not to
		// keys.
		cInput.ChangeKey("1P Left", "LeftArrow", Keys.Xbox1LStickLeft);
		cInput.ChangeKey("1P Right", "RightArrow", Keys.Xbox1LStickRight);
		cInput.ChangeKey("1P Up", "UpArrow", Keys.Xbox1LStickUp);
		cInput.ChangeKey("1P Down", "DownArrow", Keys.Xbox1LStickDown);
		cInput.ChangeKey("1P Jump", "Space", Keys.Xbox1A);
		cInput.ChangeKey("1P Fire", "M", Keys.Xbox1X);
		cInput.ChangeKey("1P Back", "B", Keys.Xbox1B);
		cInput.ChangeKey("1P Switch", "N", Keys.Xbox1Y);
		cInput.ChangeKey("1P Pause", "None", Keys.Xbox1Start);
	}

	public static void ResetPlayer2ToDefaults()
	{
		// Must match initializePlayer2 entry by entry.
		cInput.ChangeKey("2P Left", "A", Keys.Xbox2LStickLeft);
		cInput.ChangeKey("2P Right", "D", Keys.Xbox2LStickRight);
		cInput.ChangeKey("2P Up", "W", Keys.Xbox2LStickUp);
		cInput.ChangeKey("2P Down", "S", Keys.Xbox2LStickDown);
		cInput.ChangeKey("2P Jump", "LeftShift", Keys.Xbox2A);
		cInput.ChangeKey("2P Fire", "Z", Keys.Xbox2X);
		cInput.ChangeKey("2P Back", "C", Keys.Xbox2B);
		cInput.ChangeKey("2P Switch", "X", Keys.Xbox2Y);
		cInput.ChangeKey("2P Pause", "None", Keys.Xbox2Start);
	}

	public static void ResetSavantToDefaults()
	{
		// Resets both Savant halves together, and only their keys, not their axes.
		cInput.ChangeKey("1P Left Savant", "A", Keys.Xbox1LStickLeft);
		cInput.ChangeKey("1P Right Savant", "D", Keys.Xbox1LStickRight);
		cInput.ChangeKey("1P Up Savant", "W", Keys.Xbox1LStickUp);
		cInput.ChangeKey("1P Down Savant", "S", Keys.Xbox1LStickDown);
		cInput.ChangeKey("1P Jump Savant", "LeftShift", Keys.Xbox1BumperLeft);
		cInput.ChangeKey("1P Fire Savant", "Z", Keys.Xbox1TriggerLeft);

		cInput.ChangeKey("2P Left Savant", "LeftArrow", Keys.Xbox1RStickLeft);
		cInput.ChangeKey("2P Right Savant", "RightArrow", Keys.Xbox1RStickRight);
		cInput.ChangeKey("2P Up Savant", "UpArrow", Keys.Xbox1RStickUp);
		cInput.ChangeKey("2P Down Savant", "DownArrow", Keys.Xbox1RStickDown);
		cInput.ChangeKey("2P Jump Savant", "Space", Keys.Xbox1BumperRight);
		cInput.ChangeKey("2P Fire Savant", "M", Keys.Xbox1TriggerRight);
	}

}
