/*
 * Picks and runs enemy behaviour commands. In each Update while idle, situations are tested in
 * order against their occurrence limit, the health fraction and the distance to the target, and
 * the first match rolls its options. A started command keeps running set until it finishes and the
 * situation's post-execution wait ends. Screen visibility events can keep the component disabled
 * until it is first seen, and can disable it again after it stays offscreen until
 * offscreenDisableTimer fires. BehaviourOption and BehaviourSituation hold the serialized
 * per-option and per-situation settings.
 */
using UnityEngine;

public class BehaviourPattern : MonoBehaviour {
	public string patternName;
	
	public bool waitUntilOnscreenOnceBeforeEnabling;
	
	public bool disableOffscreen;
	
	public float waitTimeAfterOnscreenBeforeFirstEnabling;
	
	public CoroutineTimer offscreenDisableTimer;
	
	public BehaviourSituation[] situations;
	
	private GameObject _target;
	public GameObject target {
		get { return _target; }
		// The transform is cached whenever the target changes, so Update reads it directly.
		set { _target = value; targetTransform = target.transform; }
	}
	
	private bool running;
	
	private BehaviourSituation runningSituation;
	
	private CoroutineTimer waitTimer;
	
	private HealthAndDamageNew healthAndDamage;
	
	private Transform selfTransform;
	
	private Transform targetTransform;
	
	
	private void Start() {
		healthAndDamage = GetComponent<HealthAndDamageNew>();
		
		selfTransform = transform;
		
		var screenVisibility = GetComponent<ScreenVisibility>();
		
		if (screenVisibility != null) {
			// The behaviour pattern is activated once the parent enters the frame once. Then if disableOffscreen is true, the behaviour pattern will use simple offscreen/onscreen events from screenVisibility to control whether the pattern is active or not.
			if (waitUntilOnscreenOnceBeforeEnabling) {
				// Disabling stops Update from choosing behaviours until the first onscreen event
				// re-enables the component.
				enabled = false;
				
				screenVisibility.OnscreenEvent += firstAppearanceOnscreen;
			}
			else if (disableOffscreen) {
				screenVisibility.OnscreenEvent += onscreenEvent;
				screenVisibility.OffscreenEvent += offscreenEvent;
			}
		}
	}

	private void Update() {
		if (!running) {
			// Go through each situation, and if one meets the requirements, execute a command based on probabilities.
			foreach (var situation in situations) {
				bool matchesMaxOccurrences = situation.maxOccurrences == BehaviourSituation.InfiniteMaxOccurrences || situation.occurrencesCount < situation.maxOccurrences;
				// Health is taken as a fraction of initialHealth, so 50 of 100 gives 0.5. Infinite
				// health matches every range, and the Approximately checks let a fraction sitting
				// on either bound through despite float error. Without a HealthAndDamageNew no
				// situation matches.
				bool matchesHealth = healthAndDamage != null && (healthAndDamage.health == float.PositiveInfinity || situation.requiredHealthPercentageRange.ContainsInclusive(healthAndDamage.health / healthAndDamage.initialHealth) || Mathf.Approximately(situation.requiredHealthPercentageRange.Maximum, healthAndDamage.health/healthAndDamage.initialHealth) || Mathf.Approximately(situation.requiredHealthPercentageRange.Minimum, healthAndDamage.health/healthAndDamage.initialHealth));
				// Distance is the full 3D distance between the two positions, checked inclusively
				// against distanceRange. An absent or inactive target matches nothing.
				bool matchesTargetDistance = target != null && target.activeSelf && situation.distanceRange.ContainsInclusive(Vector3.Distance(targetTransform.position, selfTransform.position));
				
				if (matchesMaxOccurrences && matchesHealth && matchesTargetDistance) {
					foreach (var behaviourOption in situation.behaviourOptions) {
						// Each option gets its own roll with probability weight / totalWeight,
						// tried in order, and the first option that passes both the roll and the
						// cooldown runs. For example, weights 1 and 3 give checks of 0.25 and then
						// 0.75. If none passes, nothing starts and the next Update tries again.
						if (Random.Range(0f, 1f) <= behaviourOption.weight / situation.totalWeight) {
							// A zero cooldown skips the time check. Otherwise Time.time must be at
							// least waitTimeBeforeExecutingAgain seconds past this option's last
							// run.
							if (behaviourOption.waitTimeBeforeExecutingAgain == 0 || Time.time - behaviourOption.timeOfLastExecution >= behaviourOption.waitTimeBeforeExecutingAgain) {
								running = true;
								runningSituation = situation;
								situation.occurrencesCount += 1;
								behaviourOption.behaviourCommand.Begin(target, behaviourCommandFinished);
								behaviourOption.timeOfLastExecution = Time.time;
								
								break;
							}
						}
					}
				}
				
				// Stopping at the first situation that started an option gives earlier situations
				// priority.
				if (running) {
					break;
				}
			}
		}
	}
	
	private void OnDestroy() {
		var screenVisibility = GetComponent<ScreenVisibility>();
		if (screenVisibility != null) {
			// Removing all three handlers covers both subscription paths, in Start and in
			// firstAppearanceOnscreen. Removing a handler that was never added does nothing.
			screenVisibility.OnscreenEvent -= firstAppearanceOnscreen;
			screenVisibility.OnscreenEvent -= onscreenEvent;
			screenVisibility.OffscreenEvent -= offscreenEvent;
		}
	}
	
	private void behaviourCommandFinished() {
		// running stays true through this wait, so no new behaviour starts until waitTimerFinished
		// clears it.
		if (runningSituation.waitTimeAfterExecution > 0) {
			// One timer is created lazily and then reused, taking the duration and randomization
			// of whichever situation just ran.
			if (waitTimer == null) {
				waitTimer = new CoroutineTimer(runningSituation.waitTimeAfterExecution, runningSituation.waitTimeRandomizationFactor, randomAdditive: 0, limitRange: false);
			}
			else {
				waitTimer.TimerDuration = runningSituation.waitTimeAfterExecution;
				waitTimer.TimerRandomScaleFactor = runningSituation.waitTimeRandomizationFactor;
			}
			
			waitTimer.Start(gameObject, waitTimerFinished);
		}
		else {
			waitTimerFinished();
		}
	}
	
	private void waitTimerFinished() {
		runningSituation = null;
		running = false;
	}
	
	private void firstAppearanceOnscreen(ScreenVisibility sender) {
		// Unsubscribing at once makes this handler fire only on the first appearance.
		sender.OnscreenEvent -= firstAppearanceOnscreen;
		
		System.Action beginBehaviour = () => {
			enabled = true;
			
			if (disableOffscreen) {
				sender.OnscreenEvent += onscreenEvent;
				sender.OffscreenEvent += offscreenEvent;
			}
		};
		
		if (waitTimeAfterOnscreenBeforeFirstEnabling > 0) {
			var timer = new CoroutineTimer(waitTimeAfterOnscreenBeforeFirstEnabling);
			timer.Start(gameObject, beginBehaviour);
		}
		else {
			beginBehaviour();
		}
	}
	
	private void onscreenEvent(ScreenVisibility sender) {
		enabled = true;
		
		// If the parent was onscreen in the time between this event and the end of the offscreenDisableTimer, stop it.
		if (offscreenDisableTimer.Running) {
			offscreenDisableTimer.Stop();
		}
	}
	
	private void offscreenEvent(ScreenVisibility sender) {
		// Going offscreen does not disable the component at once. It stays enabled until the timer
		// fires, and coming back onscreen first stops the timer.
		offscreenDisableTimer.Start(gameObject, offscreenDisableTimerFired);
	}
	
	private void offscreenDisableTimerFired() {
		enabled = false;
	}
}

[System.Serializable]
public class BehaviourOption {
	public float weight = 1;
	
	public float waitTimeBeforeExecutingAgain;
	
	public BehaviourCommand behaviourCommand;
	
	[System.NonSerialized]
	public float timeOfLastExecution;
}

[System.Serializable]
public class BehaviourSituation {
	public static readonly int InfiniteMaxOccurrences = 0;
	
	public string situationName;

	public int maxOccurrences = InfiniteMaxOccurrences;
	
	[System.NonSerialized]
	public int occurrencesCount;
	
	public Rangef requiredHealthPercentageRange = new Rangef(0.0f, 1.0f);
	
	public Rangef distanceRange = new Rangef(0.0f, float.PositiveInfinity);
	
	public BehaviourOption[] behaviourOptions;
	
	public float waitTimeAfterExecution = 2.0f;
	
	public float waitTimeRandomizationFactor = 0.3f; // How random the wait time will be. If zero, the wait time is exact, if non-zero, actual time will be within the interval [waitTime * (1 - factor), waitTime * (1 + factor)].
	
	private float _totalWeight = float.PositiveInfinity;
	/// <summary>
	/// The sum is computed on the first read and cached, with positive infinity marking a value not
	/// yet computed, so later changes to weights or options are not reflected.
	/// </summary>
	public float totalWeight {
		get {
			if (_totalWeight == float.PositiveInfinity) {
				_totalWeight = 0;
				
				foreach (var behaviourOption in behaviourOptions) {
					_totalWeight += behaviourOption.weight;
				}
			}
			
			return _totalWeight;
		}
	}
}
