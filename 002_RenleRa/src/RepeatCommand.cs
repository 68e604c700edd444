/*
 * Restarts commandToRepeat each time it finishes, until End clears the flag and also ends the
 * child.
 */
using UnityEngine;

public class RepeatCommand : BehaviourCommand {
	public BehaviourCommand commandToRepeat;

	private bool repeat;

	public override void Begin(GameObject targetObject, BehaviourCommandFinishedDelegate finishedDelegate) {
		base.Begin(targetObject, finishedDelegate);

		repeat = true;
		commandToRepeat.Begin(targetObject, repeatCommand);
	}

	private void repeatCommand() {
		// This check stops a child that finishes after End from restarting itself.
		if (repeat) {
			commandToRepeat.Begin(targetObject, repeatCommand);
		}
	}

	public override void End() {
		repeat = false;
		commandToRepeat.End();

		base.End();
	}
}
