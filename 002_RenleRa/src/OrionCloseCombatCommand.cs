/*
 * Runs as a behaviour command that swings one of the enemy's two clubs at a target. Begin starts
 * the attack coroutine. That coroutine first picks a club from the target's side, spins it up
 * through OrionClubController and waits for the spin-up. It then attaches a damaging bullet to the
 * club and chooses a swing, cross, uppercut or downward animation from where the target is now.
 * Next it pushes the body toward the target, waits, stops the club, removes the bullet and ends
 * the command. If the bullet collides first, the collision handler plays a rebound and pushes the
 * body away from the ship. Cancel undoes whichever of these steps are in progress.
 */
using UnityEngine;
using System;
using System.Collections;

public class OrionCloseCombatCommand : BehaviourCommand 
{
	public GameObject clubBulletPrefab;
	
	public GameObject rClub;
	public GameObject lClub;
	
	public float punchWaitTime;
	
	public float preSwingRunForce;
	public float swingRunForce;
	public float swingFlyForce;
	
	public float dragWhileSwinging;
	
	public float reboundFromShipForce;

	
    private GameObject attackingClub;
	private GameObject clubBullet;
	private float initialDrag;
	/// <summary>
	/// Kept as a field because attack picks it and the bullet collision handler reads it later.
	/// </summary>
	private String reboundAnimation;
	
	private CoroutineWrapper attackCoroutine;
	
	private Animator selfAnimator;
	private Rigidbody selfRigidbody;
	
	private GameObject ship;
	/// <summary>
	/// Only set if the ship exists and is active when Start runs.
	/// </summary>
	private Transform shipTransform;
	
	private enum Side { Centre, Left, Right, Top, Bottom }
	
	private static readonly String PreSwingAnimationL						= "PreSwingingClubL";
	private static readonly String SwingAnimationL							= "SwingingClubL";
	private static readonly String UppercutAnimationL						= "UppercuttingClubL";
	private static readonly String SwingDownAnimationL						= "SwingingClubDownL";
	private static readonly String SwingCrossAnimationL						= "SwingingClubCrossL";
	private static readonly String ReboundAnimationL						= "ReboundingClubL";
	
	private static readonly String PreSwingAnimationR						= "PreSwingingClubR";
	private static readonly String SwingAnimationR							= "SwingingClubR";
	private static readonly String UppercutAnimationR						= "UppercuttingClubR";
	private static readonly String ReboundAnimationR						= "ReboundingClubR";
	private static readonly String SwingDownAnimationR						= "SwingingClubDownR";
	private static readonly String SwingCrossAnimationR						= "SwingingClubCrossR";
	
	private static readonly String GoToNeutralAnimation						= "GoToNeutral";
	
	/// <summary>
	/// The two probe points are 2 units apart, so the distance difference never exceeds 2. A
	/// difference below 1.1 counts as Centre.
	/// </summary>
	private static readonly float WhichSideThresholdLeftRight				= 1.1f;
	private static readonly float WhichSideThresholdTopBottom				= 1.1f;
	
	
	void Awake()
	{
		selfAnimator	= GetComponent<Animator>();
		selfRigidbody	= GetComponent<Rigidbody>();
		
		initialDrag		= selfRigidbody.drag;
	}
	
	void Start()
	{
		ship			= GameObject.FindWithTag("Ship");
		if (GameObjectUtilities.NotNullAndActive(ship))
			shipTransform	= ship.GetComponent<Transform>();		
	}

    public override void Begin(GameObject targetObject, BehaviourCommandFinishedDelegate finishedDelegate)
    {
        base.Begin(targetObject, finishedDelegate);
		
		// The wrapper is kept so Cancel can stop the coroutine partway through.
		attackCoroutine		= this.StartCoroutineWrapper(attack());
    }
	
    public override void Cancel()
    {		
		// The coroutine is stopped first so it cannot continue after the fields below are cleared.
		if (attackCoroutine != null)
		{
			attackCoroutine.Cancel();
			attackCoroutine	= null;
		}
		
		if (attackingClub != null)
		{
			attackingClub.GetComponent<OrionClubController>().CancelRotation();
			attackingClub	= null;
		}
		
		if (clubBullet != null)
		{
			clubBullet.GetComponent<BulletController>().DestroyBullet();
			clubBullet		= null;
		}
		
		// Returns the animator to neutral from whichever attack animation was active, before End
		// restores drag.
		selfAnimator.SetTrigger(GoToNeutralAnimation);
        End();
    }

    public override void End()
    {
		// Undoes dragWhileSwinging, which attack sets.
		selfRigidbody.drag			= initialDrag;
		
        base.End();
    }

    private IEnumerator attack()
    {
		//	Determine which animation to play
		Side closestSide			= whichSideCloserLeftRight(transform, targetObject);
		if (closestSide == Side.Centre)
		{
			// A centred target picks either club with equal chance.
			if (MathUtilities.DecideFromProbability(0.5f))
			{
				closestSide			= Side.Right;
			}
			else
			{
				closestSide			= Side.Left;
			}
		}
		
		String preSwingAnimation;
		String swingAnimation;	
		String uppercutAnimation;
		String swingDownAnimation;
		String swingCrossAnimation;		
		if (closestSide == Side.Left)
		{
			preSwingAnimation		= PreSwingAnimationL;
			swingAnimation			= SwingAnimationL;
			uppercutAnimation		= UppercutAnimationL;
			swingDownAnimation		= SwingDownAnimationL;
			swingCrossAnimation		= SwingCrossAnimationL;
			reboundAnimation		= ReboundAnimationL;
			attackingClub			= lClub;
		}
		else
		{
			preSwingAnimation		= PreSwingAnimationR;
			swingAnimation			= SwingAnimationR;
			uppercutAnimation		= UppercutAnimationR;
			swingDownAnimation		= SwingDownAnimationR;
			swingCrossAnimation		= SwingCrossAnimationR;
			reboundAnimation		= ReboundAnimationR;
			attackingClub			= rClub;
		}
		
		selfAnimator.SetTrigger(preSwingAnimation);

		selfRigidbody.drag			= dragWhileSwinging;
		
		// StartRotation returns the spin-up time, and the bullet appears only after the club has
		// spun up.
		float startDuration			= attackingClub.GetComponent<OrionClubController>().StartRotation();
		yield return new WaitForSeconds(startDuration);
	
		//	Spawn a bullet on the club
		clubBullet					= Instantiate(clubBulletPrefab, attackingClub.transform.position, attackingClub.transform.rotation) as GameObject;
		BulletController clubBulletController	= clubBullet.GetComponent<BulletController>();
		clubBulletController.origin	= BulletController.BulletOrigin.Enemy;
		clubBulletController.CollisionEvent += bulletCollisionEventHandler;
		clubBullet.transform.parent	= attackingClub.transform;
		
		//	Determine which animation to play
		closestSide					= whichSideCloserLeftRight(transform, targetObject);
		if (closestSide == Side.Centre)
		{
			closestSide				= whichSideCloserTopBottom(transform, targetObject);
			if (closestSide == Side.Centre)
			{
				if (MathUtilities.DecideFromProbability(0.5f))
				{
					closestSide		= Side.Top;
				}
				else
				{
					closestSide		= Side.Bottom;
				}
			}
			
			if (closestSide == Side.Top)
			{
				selfAnimator.SetTrigger(uppercutAnimation);
			}
			else
			{
				selfAnimator.SetTrigger(swingDownAnimation);
			}
		}
		else
		{
			// && binds tighter than ||, so a target on the same side as the swinging club gets the
			// straight swing and a target on the other side gets the cross swing.
			if (closestSide == Side.Right && attackingClub == rClub || closestSide == Side.Left && attackingClub == lClub)
			{
				selfAnimator.SetTrigger(swingAnimation);
			}
			else
			{
				selfAnimator.SetTrigger(swingCrossAnimation);
			}
		}

        // Both pushes are single impulses applied at the start of the swing.
        runAtTarget(swingRunForce);
		flyAtTarget(swingFlyForce);
		
		yield return new WaitForSeconds(punchWaitTime);

		// attackingClub is cleared before the final wait, so a Cancel during that wait does not
		// cancel the club's wind-down.
		float stopDuration			= attackingClub.GetComponent<OrionClubController>().StopRotation();
		attackingClub				= null;
		
		//	Destroy the bullet
		if (clubBullet != null)
		{
			clubBulletController.CollisionEvent -= bulletCollisionEventHandler;
			clubBulletController.DestroyBullet();
			clubBullet				= null;
		}
		
		yield return new WaitForSeconds(stopDuration);
		// Cleared before End so a later Cancel does not try to stop a coroutine that has finished.
		attackCoroutine				= null;
        End();
    }
    
    private void runAtTarget(float runForce)
    {
        //	Run towards target
		if (GameObjectUtilities.NotNullAndActive(targetObject))
		{
			// A Centre target leaves the direction at zero, so no horizontal impulse is applied.
			Vector3 runDirection		= Vector3.zero;
			Side closestSide			= whichSideCloserLeftRight(transform, targetObject);
			if (closestSide == Side.Left)
			{
				// Side.Left means the target lies toward +transform.right, so the body moves that
				// way.
				runDirection			= transform.right;
			}
			else if (closestSide == Side.Right)
			{
				runDirection			= -transform.right;
			}
			selfRigidbody.AddForce(runDirection * runForce, ForceMode.Impulse);			
		}	
    }
	
	private void flyAtTarget(float flyForce)
	{
        //	Fly towards target
		if (GameObjectUtilities.NotNullAndActive(targetObject))
		{
			Vector3 flyDirection		= ((targetObject.GetComponent<Transform>().position) - (GetComponent<Transform>().position));
			// Dropping z keeps the push in the XY plane, and normalizing makes its strength equal
			// to flyForce whatever the distance.
			flyDirection				= new Vector3(flyDirection.x, flyDirection.y, 0f).normalized;
			selfRigidbody.AddForce(flyDirection * flyForce, ForceMode.Impulse);		
		}			
	}

    private static Side whichSideCloserLeftRight(Transform transform, GameObject targetObject)
    {
        // Probe points one unit to each side of the body are compared against the target. Example:
        // a target 3 units along +right gives 4 and 2, a difference of 2, so the result is Left.
        float distanceToLeft		= Vector3.Distance((transform.position - transform.right), targetObject.transform.position);
        float distanceToRight		= Vector3.Distance((transform.position + transform.right), targetObject.transform.position);

        if (Mathf.Abs(distanceToLeft - distanceToRight) < WhichSideThresholdLeftRight)
		{
			return Side.Centre;
		}
		else
		{
			if (distanceToLeft > distanceToRight)
			{
				return Side.Left;
			}
			else
			{
				return Side.Right;
			}
		}
    }
	
    private static Side whichSideCloserTopBottom(Transform transform, GameObject targetObject)
    {
        float distanceToTop			= Vector3.Distance((transform.position + transform.up), targetObject.transform.position);
        float distanceToBottom		= Vector3.Distance((transform.position - transform.up), targetObject.transform.position);

        if (Mathf.Abs(distanceToTop - distanceToBottom) < WhichSideThresholdTopBottom)
		{
			return Side.Centre;
		}
		else
		{
			// Unlike the left/right test, this returns the side whose probe point is nearer to the
			// target.
			if (distanceToTop < distanceToBottom)
			{
				return Side.Top;
			}
			else
			{
				return Side.Bottom;
			}
		}
    }
	
	private void bulletCollisionEventHandler(GameObject sender, BulletCollisionEventArgs eventArgs)
	{
		// Unsubscribing and clearing clubBullet stops the attack coroutine from removing this
		// bullet again.
		sender.GetComponent<BulletController>().CollisionEvent -= bulletCollisionEventHandler;
		
		clubBullet				= null;
		
		selfAnimator.SetTrigger(reboundAnimation);	
		
		if (GameObjectUtilities.NotNullAndActive(ship))
		{
			// The push points from the ship toward this body whatever the bullet hit, and z is
			// dropped to keep it in the XY plane.
			Vector3 reboundDirection	= ((this.GetComponent<Transform>().position) - (shipTransform.position));
			reboundDirection			= new Vector3(reboundDirection.x, reboundDirection.y, 0f).normalized;
			selfRigidbody.AddForce(reboundDirection * reboundFromShipForce, ForceMode.Impulse);
		}
		
		if (attackingClub != null)
		{
			// This starts the wind-down early. When the coroutine later calls StopRotation, the
			// club is usually already in Stopping and the full stop duration is simply returned.
			attackingClub.GetComponent<OrionClubController>().StopRotation();
		}
	}
}
