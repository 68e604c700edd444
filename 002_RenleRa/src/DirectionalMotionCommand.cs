/*
 * Keeps an enemy hovering on one side of its target. Begin picks a side other than the one the
 * enemy now occupies, plus a randomized distance. Each physics step then pushes toward that point
 * plus a wobble offset, which a timer rerolls while the component is enabled. The destination is
 * published as currentTargetPosition, and commandEndTimer ends the command when its duration is
 * non-zero.
 */
using UnityEngine;

public class DirectionalMotionCommand : BehaviourCommand {
	public enum Direction {
		Up = 0,
		Down = 1,
		Left = 2,
		Right = 3
	}

	private static readonly string DirectionAnimationName = "Unidirection";

	public float baseStationaryDistanceLeftRight = 28f;
	
	public float baseStationaryDistanceTopBottom = 26f;
	
	public float stationaryDistanceRandomizationFactor = 0.1f;
	
	public float accel = 10.0f;
	
	public Rangef targetWobbleOffsetRange;
	
	public Vector3 currentTargetPosition { get; private set; }
	
	public CoroutineTimer targetOffsetTimer;
	
	public CoroutineTimer commandEndTimer;
	
	private float stationaryDistance;
	
	private Vector3 currentWobbleOffset;
	
	private Direction direction;
	
	private Transform selfTransform;

	
	private void Start() {
		selfTransform = transform;
	}
	
	private void OnEnable() {
		// Start nudging the target.
		targetOffsetTimer.Start(gameObject, targetOffsetTimerFired);
	}
	
	private void OnDisable() {
		// Stop nudging the target.
		targetOffsetTimer.Stop();
	}
	
	public override void Begin (GameObject targetObject, BehaviourCommandFinishedDelegate finishedDelegate)
	{
		base.Begin (targetObject, finishedDelegate);
		
		Vector3 topRight = new Vector3(1f,-1f);
		Vector3 topLeft = new Vector3(-1f,-1f);
		Vector3 bottomRight = new Vector3(1f,1f);
		Vector3 bottomLeft = new Vector3(-1f,1f);
		
		var current = targetTransform.position - selfTransform.position;
		
		Direction[] usableDirections = new Direction[3];
		
		// These dot tests sort the direction to the target into quarters split by the diagonals;
		// for example, x >= |y| means the target lies to the right. A direction exactly on a
		// diagonal falls to the first branch that matches.
		if(Vector3.Dot(current,topRight)>=0 && Vector3.Dot(current,bottomRight)>=0)
		{
			usableDirections = new Direction[]{Direction.Up,Direction.Down,Direction.Left};
		}
		// Pointing left
		else if(Vector3.Dot (current, topLeft) >= 0 && Vector3.Dot(current, bottomLeft) >= 0)
		{
			usableDirections = new Direction[]{Direction.Up,Direction.Down,Direction.Right};
		}
		// Pointing up
		else if(Vector3.Dot (current, bottomLeft) >= 0 && Vector3.Dot (current, bottomRight) >= 0)
		{
			usableDirections = new Direction[]{Direction.Up,Direction.Left,Direction.Right};
		}
		
		else {
			usableDirections = new Direction[]{ Direction.Down, Direction.Left, Direction.Right };
		}
		
		// Left puts the destination on the target's +X side and Up on its +Y side. Each list
		// therefore leaves out the side the enemy is already on: with the target to the right,
		// Right (the target's left side) is excluded.
		direction = usableDirections.RandomValue();
		
		GetComponent<Animator>().SetInteger(DirectionAnimationName, (int)direction);
		
		if (direction == Direction.Left || direction == Direction.Right) {
			// The distance is scaled by a uniform factor around 1, so a base of 28 with factor 0.1
			// falls between 25.2 and 30.8.
			stationaryDistance = baseStationaryDistanceLeftRight * Random.Range(1f - stationaryDistanceRandomizationFactor, 1f + stationaryDistanceRandomizationFactor);
		} else {
			stationaryDistance = baseStationaryDistanceTopBottom * Random.Range(1f - stationaryDistanceRandomizationFactor, 1f + stationaryDistanceRandomizationFactor);
		}
		
		// With a zero duration no end timer starts, so the command runs until End is called some
		// other way.
		if (commandEndTimer.TimerDuration != 0) {
			commandEndTimer.Start(gameObject, commandEndTimerFired);
		}
	}

	
	protected override void BehaviourCommandFixedUpdate() {
		base.BehaviourCommandFixedUpdate();
		
		// Note that currently these will continue if the parent target goes offscreen.
		if (targetObject != null) { // Prevents the odd "A UnityEngine.GameObject has been destroyed but script still exists" below Update.
			if (targetObject.activeSelf) {
				// All that is needed is to update the location the ship will try to stay in - its rotation behaviour will take over.
				
				Vector3 newDestination;
				
				if (direction == Direction.Left || direction == Direction.Right) {
					var sign = direction == Direction.Left ? 1 : -1;
					newDestination = targetTransform.position + (sign * Vector3.right * stationaryDistance) + currentWobbleOffset;
				}
				else {
					var sign = direction == Direction.Up ? 1 : -1;
					newDestination = targetTransform.position + (sign * Vector3.up * stationaryDistance) + currentWobbleOffset;
				}
				
				var translationVector = newDestination - selfTransform.position;
				// Normalizing makes the pull a constant accel, however far off the destination is.
				GetComponent<Rigidbody>().AddForce(translationVector.normalized * accel, ForceMode.Acceleration);
				
				var vectorToTarget = (targetTransform.position - selfTransform.position).normalized;
				// The cross product with forward gives a direction perpendicular to both the line
				// to the target and the facing. The sign below turns it toward the destination.
				var lateralVector = Vector3.Cross(vectorToTarget, selfTransform.forward);
				
				// Whenever the horizontal offset from the target changes, the lateral direction perpendicular to the normal must change as well
				
				var orientationSign = MathUtilities.VectorSimilarity(lateralVector, newDestination - selfTransform.position) > 0 ? 1 : -1;
				GetComponent<Rigidbody>().AddForce(lateralVector * orientationSign * accel, ForceMode.Acceleration);
				
				currentTargetPosition = newDestination;
			}
		}
	}
	
	public override void End ()
	{
		commandEndTimer.Stop();
		
		base.End ();
	}
	
	private void targetOffsetTimerFired() {
		// The offset changes only when targetOffsetTimer fires and is added to every destination
		// until then.
		currentWobbleOffset = targetWobbleOffsetRange.RandomValue() * MathUtilities.RandomPositiveNegative() * MathUtilities.RandomOnUnitDisc();
	}

	private void commandEndTimerFired() {
		End();
	}
}
