// Stands in for cInput, the input-remapping library for Unity. Each action is bound to a primary
// (1) and a secondary (2) input, named as a KeyCode ("Space", "Joystick1Button0", "None") or as an
// input axis with a direction ("Joy1 Axis 1-"); axes are made of a negative and a positive action.
// ChangeKey scans UnityEngine.Input for the next input, frame by frame, through a GameObject made on
// first use. The bindings are kept in the game's cInputUtilities.PlayerPrefsWrapper (a PlayerPrefs
// look-alike that the game saves into settings.dat); this assembly is built apart from the game, so
// it finds that class by name, or uses PlayerPrefs when the game is not loaded.
using System;
using System.Collections.Generic;
using UnityEngine;

public class cInput : MonoBehaviour
{
	/// <summary>
	/// How far an input axis must be pushed to count as pressed, or to be taken while scanning.
	/// </summary>
	private const float AxisPressThreshold = 0.5f;
	private const int ScannedJoysticks = 4;
	private const int ScannedJoystickAxes = 10;
	private static readonly string[] MouseAxes = { "Mouse X", "Mouse Y" };

	private static cInput driver;

	private static readonly List<string> actions = new List<string>();
	private static readonly Dictionary<string, string[]> defaultInputs = new Dictionary<string, string[]>();
	private static readonly Dictionary<string, string[]> axes = new Dictionary<string, string[]>();
	private static readonly HashSet<string> forbiddenInputs = new HashSet<string>();
	private static readonly Dictionary<string, bool> axisInputsHeldLastFrame = new Dictionary<string, bool>();

	private static Func<string, string, string> storeGetString;
	private static Action<string, string> storeSetString;
	private static Func<string, bool> storeHasKey;

	private static string scanAction;
	private static int scanInput;
	private static bool scanMouseAxes, scanMouseButtons, scanJoystickAxes, scanJoystickButtons, scanKeyboard;

	/// <summary>
	/// When false, an input taken by ChangeKey's scan is removed from any other action holding it.
	/// </summary>
	public static bool allowDuplicates;

	public static bool scanning { get; private set; }

	/// <summary>
	/// The number of actions, which GetText(index, ...) walks.
	/// </summary>
	public static int length
	{
		get { return actions.Count; }
	}

	public static void Init()
	{
		if (driver == null)
		{
			GameObject driverObject = new GameObject("cInput");
			DontDestroyOnLoad(driverObject);
			driver = driverObject.AddComponent<cInput>();
		}

		if (storeGetString == null)
		{
			Type store = Type.GetType("cInputUtilities.PlayerPrefsWrapper, Assembly-CSharp") ?? typeof(PlayerPrefs);
			storeGetString = (Func<string, string, string>)Delegate.CreateDelegate(typeof(Func<string, string, string>), store.GetMethod("GetString", new Type[] { typeof(string), typeof(string) }));
			storeSetString = (Action<string, string>)Delegate.CreateDelegate(typeof(Action<string, string>), store.GetMethod("SetString", new Type[] { typeof(string), typeof(string) }));
			storeHasKey = (Func<string, bool>)Delegate.CreateDelegate(typeof(Func<string, bool>), store.GetMethod("HasKey", new Type[] { typeof(string) }));
		}
	}

	/// <summary>
	/// Defines an action with its default inputs; a binding already kept in the store stays.
	/// </summary>
	public static void SetKey(string action, string primary, string secondary = "None")
	{
		Init();
		if (!defaultInputs.ContainsKey(action))
		{
			actions.Add(action);
		}
		defaultInputs[action] = new string[] { primary, secondary };

		if (!storeHasKey(storeKey(action, 1)))
		{
			storeSetString(storeKey(action, 1), primary);
		}
		if (!storeHasKey(storeKey(action, 2)))
		{
			storeSetString(storeKey(action, 2), secondary);
		}
	}

	/// <summary>
	/// An axis read from one action, 0 to 1.
	/// </summary>
	public static void SetAxis(string axis, string action)
	{
		SetAxis(axis, null, action);
	}

	/// <summary>
	/// An axis from -1 (negative action) to 1 (positive action).
	/// </summary>
	public static void SetAxis(string axis, string negativeAction, string positiveAction)
	{
		Init();
		axes[axis] = new string[] { negativeAction, positiveAction };
	}

	public static void ChangeKey(string action, string primary, string secondary)
	{
		Init();
		storeSetString(storeKey(action, 1), primary);
		storeSetString(storeKey(action, 2), secondary);
	}

	/// <summary>
	/// Starts scanning: the next input of an allowed kind that is pressed becomes the action's
	/// input number 1 or 2, and scanning stops. Forbidden inputs are passed over.
	/// </summary>
	public static void ChangeKey(string action, int input, bool mouseAx, bool mouseBut, bool joyAx, bool joyBut, bool keyb)
	{
		Init();
		scanAction = action;
		scanInput = input;
		scanMouseAxes = mouseAx;
		scanMouseButtons = mouseBut;
		scanJoystickAxes = joyAx;
		scanJoystickButtons = joyBut;
		scanKeyboard = keyb;
		scanning = true;
	}

	public static void CancelScanning()
	{
		scanning = false;
	}

	public static void ForbidKey(KeyCode key)
	{
		forbiddenInputs.Add(key.ToString());
	}

	/// <summary>
	/// Input 0 is the action's name, 1 and 2 its inputs.
	/// </summary>
	public static string GetText(int index, int input = 0)
	{
		return GetText(actions[index], input);
	}

	public static string GetText(string action, int input = 1)
	{
		return input == 0 ? action : binding(action, input);
	}

	public static bool GetKey(string action)
	{
		return strength(action) > AxisPressThreshold;
	}

	public static bool GetKeyDown(string action)
	{
		return inputWentDown(binding(action, 1)) || inputWentDown(binding(action, 2));
	}

	public static bool GetButton(string action)
	{
		return GetKey(action);
	}

	public static bool GetButtonDown(string action)
	{
		return GetKeyDown(action);
	}

	/// <summary>
	/// Read without smoothing, so the same as GetAxisRaw; 0 for an axis never set.
	/// </summary>
	public static float GetAxis(string axis)
	{
		return GetAxisRaw(axis);
	}

	public static float GetAxisRaw(string axis)
	{
		string[] axisActions;
		if (!axes.TryGetValue(axis, out axisActions))
		{
			return 0;
		}
		return strength(axisActions[1]) - (axisActions[0] == null ? 0 : strength(axisActions[0]));
	}

	private void Update()
	{
		if (!scanning)
		{
			return;
		}

		string pressed = findPressedInput();
		if (pressed == null || forbiddenInputs.Contains(pressed))
		{
			return;
		}

		if (!allowDuplicates)
		{
			foreach (string action in actions)
			{
				for (int input = 1; input <= 2; input++)
				{
					if (binding(action, input) == pressed && !(action == scanAction && input == scanInput))
					{
						storeSetString(storeKey(action, input), "None");
					}
				}
			}
		}

		storeSetString(storeKey(scanAction, scanInput), pressed);
		scanning = false;
	}

	/// <summary>
	/// Notes which bound axis inputs are held this frame, for GetKeyDown in the next.
	/// </summary>
	private void LateUpdate()
	{
		foreach (string action in actions)
		{
			for (int input = 1; input <= 2; input++)
			{
				string name = binding(action, input);
				if (isAxisInput(name))
				{
					axisInputsHeldLastFrame[name] = inputStrength(name) > AxisPressThreshold;
				}
			}
		}
	}

	private static string findPressedInput()
	{
		foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
		{
			string name = key.ToString();
			bool allowed = name.StartsWith("Mouse") ? scanMouseButtons : name.StartsWith("Joystick") ? scanJoystickButtons && !name.StartsWith("JoystickButton") : scanKeyboard;
			if (allowed && key != KeyCode.None && Input.GetKeyDown(key))
			{
				return name;
			}
		}

		List<string> axisNames = new List<string>();
		if (scanJoystickAxes)
		{
			for (int joystick = 1; joystick <= ScannedJoysticks; joystick++)
			{
				for (int axis = 1; axis <= ScannedJoystickAxes; axis++)
				{
					axisNames.Add("Joy" + joystick + " Axis " + axis);
				}
			}
		}
		if (scanMouseAxes)
		{
			axisNames.AddRange(MouseAxes);
		}

		foreach (string axisName in axisNames)
		{
			float value = Input.GetAxisRaw(axisName);
			if (Mathf.Abs(value) > AxisPressThreshold)
			{
				return axisName + (value > 0 ? "+" : "-");
			}
		}
		return null;
	}

	private static string storeKey(string action, int input)
	{
		return "cInput_" + action + "_" + input;
	}

	private static string binding(string action, int input)
	{
		string[] defaults;
		if (!defaultInputs.TryGetValue(action, out defaults))
		{
			return "None";
		}
		return storeGetString(storeKey(action, input), defaults[input - 1]);
	}

	/// <summary>
	/// 0 to 1: the stronger of the action's two inputs.
	/// </summary>
	private static float strength(string action)
	{
		return Mathf.Max(inputStrength(binding(action, 1)), inputStrength(binding(action, 2)));
	}

	private static bool isAxisInput(string input)
	{
		return input.Length > 1 && (input.EndsWith("+") || input.EndsWith("-"));
	}

	private static float inputStrength(string input)
	{
		if (isAxisInput(input))
		{
			float value = Input.GetAxisRaw(input.Substring(0, input.Length - 1));
			return Mathf.Max(0, input.EndsWith("+") ? value : -value);
		}

		KeyCode key;
		return Enum.TryParse(input, out key) && Input.GetKey(key) ? 1 : 0;
	}

	private static bool inputWentDown(string input)
	{
		if (isAxisInput(input))
		{
			bool heldLastFrame;
			axisInputsHeldLastFrame.TryGetValue(input, out heldLastFrame);
			return inputStrength(input) > AxisPressThreshold && !heldLastFrame;
		}

		KeyCode key;
		return Enum.TryParse(input, out key) && Input.GetKeyDown(key);
	}
}
