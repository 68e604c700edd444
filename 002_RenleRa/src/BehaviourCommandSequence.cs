/*
 * Runs the items of commandSequence one after another as a single command. Each item first waits
 * its waitTimeBeforeExecution if that is positive, then begins its own command, and that command's
 * finished callback starts the next item until the last one ends the whole sequence. The pending
 * wait coroutine and currentItemIndex are shared by Begin, Cancel and that callback.
 */
using System.Collections;
using UnityEngine;

public class BehaviourCommandSequence : BehaviourCommand {
	public string sequenceName;
	
	public CommandSequenceItem[] commandSequence;
	
	private int currentItemIndex;
	
	private CoroutineWrapper currentWaitCoroutine;
	
	public override void Begin (GameObject targetObject, BehaviourCommandFinishedDelegate finishedDelegate)
	{
		base.Begin (targetObject, finishedDelegate);
		
		currentItemIndex = 0;
		
		currentWaitCoroutine = this.StartCoroutineWrapper(beginCommand(currentItemIndex), () => { currentWaitCoroutine = null; });
	}
	
	public override void Cancel ()
	{
		if (currentWaitCoroutine != null) {
			currentWaitCoroutine.Cancel();
			currentWaitCoroutine = null;
		}
		
		var currentCommand = commandSequence[currentItemIndex].command;
		// Jumping the index to the last item means the cancelled command's finished callback ends
		// the sequence instead of starting the next item.
		currentItemIndex = commandSequence.Length - 1;
		
		if (currentCommand.running) {
			currentCommand.Cancel();
		}
		else {
			End();
		}
	}
	
	private IEnumerator beginCommand(int index) {
		var currentItem = commandSequence[index];
		
		if (currentItem.waitTimeBeforeExecution > 0) {
			yield return new WaitForSeconds(currentItem.waitTimeBeforeExecution);
		}
		
		currentItem.command.Begin(targetObject, currentCommandFinished);
	}
	
	private void currentCommandFinished() {
		if (currentItemIndex == commandSequence.Length - 1) {
			End();
		}
		else {
			++currentItemIndex;
			
			currentWaitCoroutine = this.StartCoroutineWrapper(beginCommand(currentItemIndex), () => { currentWaitCoroutine = null; });
		}
	}
}
