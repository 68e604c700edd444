/// <summary>
/// cInput names of the Xbox pad inputs: pad buttons as Unity KeyCode names, stick and trigger
/// directions as "JoyN Axis M+" or "JoyN Axis M-".
/// </summary>
public static class Keys
{
	/// <summary>
	/// Pad 1 buttons. The number after Button is Unity's joystick button index, so A is button 0
	/// and Start is button 7.
	/// </summary>
	public const string Xbox1A = "Joystick1Button0";
	public const string Xbox1B = "Joystick1Button1";
	public const string Xbox1X = "Joystick1Button2";
	public const string Xbox1Y = "Joystick1Button3";
	public const string Xbox1BumperLeft = "Joystick1Button4";
	public const string Xbox1BumperRight = "Joystick1Button5";
	public const string Xbox1Start = "Joystick1Button7";
	/// <summary>
	/// A stick direction names an axis and a sign. Up is the negative end of axis 2, which matches
	/// the ladder code reading up as a negative vertical input.
	/// </summary>
	public const string Xbox1LStickLeft = "Joy1 Axis 1-";
	public const string Xbox1LStickRight = "Joy1 Axis 1+";
	public const string Xbox1LStickUp = "Joy1 Axis 2-";
	public const string Xbox1LStickDown = "Joy1 Axis 2+";
	public const string Xbox1RStickLeft = "Joy1 Axis 4-";
	public const string Xbox1RStickRight = "Joy1 Axis 4+";
	public const string Xbox1RStickUp = "Joy1 Axis 5-";
	public const string Xbox1RStickDown = "Joy1 Axis 5+";
	/// <summary>
	/// The triggers are read only at the positive end of their axes, 9 and 10.
	/// </summary>
	public const string Xbox1TriggerLeft = "Joy1 Axis 9+";
	public const string Xbox1TriggerRight = "Joy1 Axis 10+";

	/// <summary>
	/// Pad 2 uses the same button and axis numbers as pad 1, with the joystick number changed to 2.
	/// </summary>
	public const string Xbox2A = "Joystick2Button0";
	public const string Xbox2B = "Joystick2Button1";
	public const string Xbox2X = "Joystick2Button2";
	public const string Xbox2Y = "Joystick2Button3";
	public const string Xbox2Start = "Joystick2Button7";
	public const string Xbox2LStickLeft = "Joy2 Axis 1-";
	public const string Xbox2LStickRight = "Joy2 Axis 1+";
	public const string Xbox2LStickUp = "Joy2 Axis 2-";
	public const string Xbox2LStickDown = "Joy2 Axis 2+";
}
