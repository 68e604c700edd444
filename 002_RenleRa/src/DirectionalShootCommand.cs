/*
 * Shoots only while its enemy is near the hover point that DirectionalMotionCommand last computed;
 * otherwise it finishes at once without shooting.
 */
using UnityEngine;

public class DirectionalShootCommand : ShootCommand {
	public float maxDistanceFromTargetBeforeShooting = 7.5f;
	
	private Transform selfTransform;
	
	private DirectionalMotionCommand directionalMotionCommand;
	
	
	protected override void Awake() {
		base.Awake();
		
		selfTransform = transform;
		
		directionalMotionCommand = GetComponent<DirectionalMotionCommand>();
	}
	
	public override void Begin (GameObject targetObject, BehaviourCommandFinishedDelegate finishedDelegate)
	{
		// Check to see whether it should end instead.
		if ((directionalMotionCommand.currentTargetPosition - selfTransform.position).sqrMagnitude < maxDistanceFromTargetBeforeShooting * maxDistanceFromTargetBeforeShooting) {
			base.Begin (targetObject, finishedDelegate);
		}
		else {
			// base.Begin is skipped, so the finished delegate is stored here before End.
			this.finishedDelegate = finishedDelegate;
			End();
		}
	}
}
