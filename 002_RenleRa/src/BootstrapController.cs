using System;

using UnityEngine;

/// <summary>
/// Raised from Start so that listeners can register completion checks on the controller.
/// </summary>
public class BootstrapStartWillExecuteEvent : GameEvent
{
	public BootstrapController bootstrapController;

	public BootstrapStartWillExecuteEvent(BootstrapController bootstrapController)
	{
		this.bootstrapController = bootstrapController;
	}
}

public class BootstrapStartDidExecuteEvent : GameEvent
{
	public BootstrapController bootstrapController;

	public BootstrapStartDidExecuteEvent(BootstrapController bootstrapController)
	{
		this.bootstrapController = bootstrapController;
	}
}

public class BootstrapFinishedEvent : GameEvent
{
}

/// <summary>
/// Waits until every registered completion check passes, then opens the logo scene.
/// </summary>
public class BootstrapController : MonoBehaviour
{
	public event Func<bool> BootstrapCompletionCheck;

	private bool loadingLevel = false;

	// Utility Methods

	void Start()
	{
		EventManager.SharedInstance.Raise(new BootstrapStartWillExecuteEvent(this));
		EventManager.SharedInstance.Raise(new BootstrapStartDidExecuteEvent(this));
	}

	void Update()
	{
		bool completed = true;

		// Each check is called on its own so that one false result stops the loop. With no checks
		// registered the event is null and the loop is skipped.
		foreach (Func<bool> delegateInstance in (BootstrapCompletionCheck != null ? BootstrapCompletionCheck.GetInvocationList() : new Delegate[0]))
		{
			if (!delegateInstance())
			{
				completed = false;
				break;
			}
		}

		// The flag makes sure the finished event is raised and the scene load started only once,
		// even though Update keeps running until the scene changes.
		if (completed && !loadingLevel)
		{
			EventManager.SharedInstance.Raise(new BootstrapFinishedEvent());

			loadingLevel = true;
			Application.LoadLevel("Logo");
		}
	}
}
