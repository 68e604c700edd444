/*
 * Base for commands that run between Begin and End. Begin sets running and stores the target and
 * the finished callback. While running, Unity's Update, LateUpdate and FixedUpdate forward to the
 * overridable command hooks. End clears running and invokes the callback, so it needs a stored
 * delegate, or the call throws.
 */
using UnityEngine;

public class BehaviourCommand : MonoBehaviour
{
	public delegate void BehaviourCommandFinishedDelegate();

	protected BehaviourCommandFinishedDelegate finishedDelegate;

	GameObject _targetObject;

	protected GameObject targetObject
	{
		get { return _targetObject; }
		set
		{
			_targetObject = value;
			// Caches the transform for subclasses; assigning null throws here.
			targetTransform = _targetObject.transform;
		}
	}
	
	protected Transform targetTransform { get; private set; }
	public bool running { get; private set; }

	protected virtual void Update()
	{
		if (running)
			BehaviourCommandUpdate();
	}

	protected virtual void LateUpdate()
	{
		if (running)
			BehaviourCommandLateUpdate();
	}

	protected virtual void FixedUpdate()
	{
		if (running)
			BehaviourCommandFixedUpdate();
	}

	public virtual void Begin(GameObject targetObject, BehaviourCommandFinishedDelegate finishedDelegate)
	{
		running = true;

		this.targetObject = targetObject;
		this.finishedDelegate = finishedDelegate;
	}

	public virtual void Cancel()
	{
		throw new System.NotImplementedException("Cancel not implemented");
	}

	protected virtual void BehaviourCommandUpdate()
	{}

	protected virtual void BehaviourCommandLateUpdate()
	{}

	protected virtual void BehaviourCommandFixedUpdate()
	{}

	public virtual void End()
	{
		running = false;
		finishedDelegate();
	}
}
