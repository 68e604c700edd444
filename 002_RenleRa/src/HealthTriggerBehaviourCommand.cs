/*
 * Runs a wrapped command once health drops to configured fractions of initial health. Each Begin
 * marks every untriggered threshold at or above the current fraction as triggered. If any were
 * newly marked, it starts commandToTrigger with End as its callback; otherwise it finishes at
 * once. Nothing here resets the flags, so each threshold fires at most once.
 */
using System;
using UnityEngine;

public class HealthTriggerBehaviourCommand : BehaviourCommand {
	[Serializable]
	public class TriggerItem {
		public float healthPercentage;

		public bool triggered { get; set; }
	}

	public TriggerItem[] triggers;

	public BehaviourCommand commandToTrigger;

	private BehaviourCommand currentCommand;

	private HealthAndDamageNew healthAndDamage;

	private void Awake() {
		healthAndDamage = GetComponent<HealthAndDamageNew>();
	}

	public override void Begin(GameObject targetObject, BehaviourCommandFinishedDelegate finishedDelegate) {
		base.Begin(targetObject, finishedDelegate);

		TriggerItem fireTrigger = null;

		for (int i = 0; i < triggers.Length; i++) {
			TriggerItem trigger = triggers[i];

			// Example: health 40 of 100 gives 0.4, so untriggered thresholds 0.75 and 0.5 are both
			// marked, but the command starts only once.
			if (!trigger.triggered && trigger.healthPercentage >= healthAndDamage.health/healthAndDamage.initialHealth) {
				trigger.triggered = true;
				fireTrigger = trigger;
			}
		}

		if (fireTrigger != null) {
			currentCommand = commandToTrigger;

			currentCommand.Begin(targetObject, End);
		} else {
			End();
		}
	}

	public override void Cancel() {
		if (currentCommand != null && currentCommand.running) {
			currentCommand.Cancel();
		}
		else {
			End();
		}
	}

	public override void End() {
		currentCommand = null;

		base.End();
	}
}
