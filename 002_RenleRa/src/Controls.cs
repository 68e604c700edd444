/// <summary>
/// The game's input queries, read through cInput by input name. Per-player names are built by
/// PlayerManager.ControlString from the base names below, e.g. "1" + "P Jump" gives "1P Jump".
/// </summary>
public static class Controls
{
	public static readonly string ControlHorizontalAxisBaseName = "P Horizontal";
	public static readonly string ControlVerticalAxisBaseName = "P Vertical";
	public static readonly string ControlHorizontalNegativeBaseName = "P Left";
	public static readonly string ControlHorizontalPositiveBaseName = "P Right";
	public static readonly string ControlVerticalNegativeBaseName = "P Up";
	public static readonly string ControlVerticalPositiveBaseName = "P Down";
	public static readonly string ControlJumpBaseName = "P Jump";
	public static readonly string ControlFireBaseName = "P Fire";
	public static readonly string ControlBackBaseName = "P Back";
	public static readonly string ControlsSwitchBaseName = "P Switch";
	public static readonly string ControlSavantModeSuffix = " Savant";

	/// <summary>
	/// Stick positions closer to the centre than this, measured over both axes, read as zero.
	/// </summary>
	public static float deadzone = 0.25f;

	/// <summary>
	/// Cleared while cutscenes and transitions run; players' input is dropped while it is false.
	/// </summary>
	public static bool playerInputEnabled = true;

	public static void ResetPlayerInputEnabled()
	{
		playerInputEnabled = true;
	}

	/// <summary>
	/// The axis value, or 0 while the stick formed with the perpendicular axis is inside the
	/// deadzone.
	/// </summary>
	public static float GetAxis(string axisName, string perpendicularAxisName)
	{
		float axis = cInput.GetAxis(axisName);
		float perpendicularAxis = cInput.GetAxis(perpendicularAxisName);
		if (axis * axis + perpendicularAxis * perpendicularAxis < deadzone * deadzone)
		{
			return 0f;
		}
		return axis;
	}

	public static float GetAxisRaw(string axisName)
	{
		return cInput.GetAxisRaw(axisName);
	}

	public static bool GetButton(string buttonName)
	{
		return cInput.GetKey(buttonName);
	}

	public static bool GetButtonDown(string buttonName)
	{
		return cInput.GetKeyDown(buttonName);
	}

	/// <summary>
	/// True on the frame the axis is first pushed toward buttonName, one of the two buttons the
	/// axis was registered with in AxisButtonHandler.
	/// </summary>
	public static bool GetAxisButtonDown(string axisName, string buttonName)
	{
		return Singleton<AxisButtonHandler>.SharedInstance.GetButtonDown(axisName, buttonName);
	}
}
