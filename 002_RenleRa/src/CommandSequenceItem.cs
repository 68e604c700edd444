/*
 * Serializable pairing of a behaviour command with the wait before it is executed.
 */
using UnityEngine;

[System.Serializable]
public class CommandSequenceItem
{
	public float waitTimeBeforeExecution;
	public BehaviourCommand command;
}
