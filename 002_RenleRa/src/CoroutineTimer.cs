using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Calls an action once its duration has passed, on a coroutine of the given GameObject, so the
/// timer dies with that object. The duration may be randomised per run, delayed once at the start,
/// and repeated until Stop.
/// </summary>
[Serializable]
public class CoroutineTimer
{
	[SerializeField]
	private float timerDuration;
	/// <summary>
	/// Each run lasts timerDuration times a random factor within 1 ± this.
	/// </summary>
	[SerializeField]
	private float timerRandomScaleFactor;
	/// <summary>
	/// Each run also gains a random amount within ± this.
	/// </summary>
	[SerializeField]
	private float timerRandomAdditive;
	[SerializeField]
	private float timerStartDelay;
	[SerializeField]
	private bool repeat;
	/// <summary>
	/// Keeps the random scale factor within 0 to 1, so the scaled part of a run is never negative.
	/// </summary>
	[SerializeField]
	private bool limitRange = true;

	private bool running;
	// Each Start or Stop moves to a new run; a coroutine of an older run ends when it resumes.
	private int currentRun;

	public CoroutineTimer()
	{
	}

	public CoroutineTimer(float timerDuration, float randomScaleFactor = 0, float randomAdditive = 0, bool repeat = false, bool limitRange = true)
	{
		this.timerDuration = timerDuration;
		this.timerRandomScaleFactor = randomScaleFactor;
		this.timerRandomAdditive = randomAdditive;
		this.repeat = repeat;
		this.limitRange = limitRange;
	}

	public float TimerDuration
	{
		get { return timerDuration; }
		set { timerDuration = value; }
	}

	public float TimerRandomScaleFactor
	{
		get { return timerRandomScaleFactor; }
		set { timerRandomScaleFactor = value; }
	}

	public float TimerStartDelay
	{
		get { return timerStartDelay; }
		set { timerStartDelay = value; }
	}

	public bool Running
	{
		get { return running; }
	}

	public static void RunTimer(float duration, GameObject gameObject, Action action)
	{
		new CoroutineTimer(duration).Start(gameObject, action);
	}

	/// <summary>
	/// Counts real time, so the wait also passes while the time scale is zero.
	/// </summary>
	public static void RunUnscaledTimer(float duration, GameObject gameObject, Action action)
	{
		new CoroutineTimer(duration).StartUnscaled(gameObject, action);
	}

	/// <summary>
	/// Starts the timer anew, dropping a run already going.
	/// </summary>
	public void Start(GameObject gameObject, Action action)
	{
		start(gameObject, action, false);
	}

	public void StartUnscaled(GameObject gameObject, Action action)
	{
		start(gameObject, action, true);
	}

	public void Stop()
	{
		currentRun++;
		running = false;
	}

	private void start(GameObject gameObject, Action action, bool unscaled)
	{
		currentRun++;
		running = true;
		gameObject.GetComponent<MonoBehaviour>().StartCoroutine(run(currentRun, action, unscaled));
	}

	private IEnumerator run(int runNumber, Action action, bool unscaled)
	{
		float waitTime = timerStartDelay + randomizedDuration();
		while (true)
		{
			// At least one frame passes, as with WaitForSeconds.
			float elapsedTime = 0;
			do
			{
				yield return null;
				if (runNumber != currentRun)
				{
					yield break;
				}
				elapsedTime += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
			} while (elapsedTime < waitTime);

			if (!repeat)
			{
				running = false;
			}
			if (action != null)
			{
				action();
			}
			if (!repeat || runNumber != currentRun)
			{
				yield break;
			}
			waitTime = randomizedDuration();
		}
	}

	private float randomizedDuration()
	{
		float scaleFactor = limitRange ? Mathf.Clamp01(timerRandomScaleFactor) : timerRandomScaleFactor;
		return timerDuration * UnityEngine.Random.Range(1 - scaleFactor, 1 + scaleFactor)
			+ UnityEngine.Random.Range(-timerRandomAdditive, timerRandomAdditive);
	}
}
