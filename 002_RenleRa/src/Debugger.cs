using System.Diagnostics;

/// <summary>
/// Debug output. Log, LogWarning and LogError are compiled only into debug builds; the Always
/// variants print in every build.
/// </summary>
public static class Debugger
{
	[Conditional("DEBUG")]
	public static void Log(object message)
	{
		UnityEngine.Debug.Log(message);
	}

	[Conditional("DEBUG")]
	public static void LogWarning(object message)
	{
		UnityEngine.Debug.LogWarning(message);
	}

	[Conditional("DEBUG")]
	public static void LogError(object message)
	{
		UnityEngine.Debug.LogError(message);
	}

	public static void LogWarningAlways(object message)
	{
		UnityEngine.Debug.LogWarning(message);
	}

	public static void LogErrorAlways(object message)
	{
		UnityEngine.Debug.LogError(message);
	}
}
