/*
 * A behaviour command that makes Orion kick toward the target with the foot on that side. Begin
 * picks the side, sets the matching animation triggers and foot, pins the body with infinite drag
 * and starts two timers. The pre-kick timer spawns a kick bullet on the foot, and the duration
 * timer ends the command. End restores the drag, while Cancel first destroys a live kick bullet
 * and stops both timers.
 */
using UnityEngine;

public class OrionBottomKickCommand : BehaviourCommand {
	
	public GameObject kickBulletPrefab;
	public GameObject rFoot;
	public GameObject lFoot;
	public CoroutineTimer durationTimer;
	public CoroutineTimer preKickTimer;
	
	private Side whichSideCloser(GameObject targetObject) {
		// Distances are measured from points one unit to the right and left of this object.
		// Example: right 5 and left 6 give Right, while right 6.4 and left 6 differ by under 0.75
		// and give Centre.
		float selfRTargetDistance = Vector3.Distance((selfTransform.position + selfTransform.right), targetObject.transform.position);
		float selfLTargetDistance = Vector3.Distance((selfTransform.position - selfTransform.right), targetObject.transform.position);
		
		if(Mathf.Abs(selfRTargetDistance - selfLTargetDistance) < 0.75f) {
			return Side.Centre;
		}
		else if(selfRTargetDistance > selfLTargetDistance) {
			return Side.Left;
		}
		else {
			return Side.Right;
		}
	}
	
	private GameObject foot;
	
	private string preKickAnimation;
	private string kickAnimation;
	private string kickUpAnimation;
	private string reboundAnimation;
	
	private float initialDrag;
	
	private GameObject kickBullet;
	private Animator selfAnimator;
	private Transform selfTransform;
	private Rigidbody selfRigidbody;
	
	private static readonly string PreKickAnimationL = "PreKickingL";
	private static readonly string KickAnimationL = "KickingL";
	private static readonly string KickUpAnimationL = "KickingUpL";
	private static readonly string KickReboundAnimationL = "KickReboundingL";
	private static readonly string PreKickAnimationR = "PreKickingR";
	private static readonly string KickAnimationR = "KickingR";
	private static readonly string KickUpAnimationR = "KickingUpR";
	private static readonly string KickReboundAnimationR = "KickReboundingR";
	private static readonly string GoToNeutralTriggerName = "GoToNeutral";
	private static readonly float DragWhileKicking = float.PositiveInfinity;
	
	void Awake() {
		selfTransform = GetComponent<Transform>();
		selfRigidbody = GetComponent<Rigidbody>();
		selfAnimator = GetComponent<Animator>();
		initialDrag = selfRigidbody.drag;
	}
	
	public override void Begin(GameObject targetObject, BehaviourCommandFinishedDelegate finishedDelegate) {
		base.Begin(targetObject, finishedDelegate);
		
		Side whichSide = whichSideCloser(targetObject);
		
		// A centred target gets a random side, so a foot and an animation set are always chosen.
		if(whichSide == Side.Centre) {
			if(MathUtilities.DecideFromProbability(0.5f)) {
				whichSide = Side.Right;
			}
			else {
				whichSide = Side.Left;
			}
		}
		
		if(whichSide == Side.Left) {
			preKickAnimation = PreKickAnimationL;
			kickAnimation = KickAnimationL;
			kickUpAnimation = KickUpAnimationL;
			reboundAnimation = KickReboundAnimationL;
			foot = lFoot;
		}
		else if(whichSide == Side.Right) {
			preKickAnimation = PreKickAnimationR;
			kickAnimation = KickAnimationR;
			kickUpAnimation = KickUpAnimationR;
			reboundAnimation = KickReboundAnimationR;
			foot = rFoot;
		}
		
		selfAnimator.SetTrigger(preKickAnimation);
		// Infinite drag halts the rigidbody until End restores the drag read in Awake.
		selfRigidbody.drag = DragWhileKicking;
		
		preKickTimer.Start(this.gameObject, preKickFinished);
		
		durationTimer.Start(this.gameObject, this.End);
	}
	
	public override void Cancel() {
		if(kickBullet != null) {
			kickBullet.GetComponent<BulletController>().DestroyBullet();
		}
		
		// The timers are stopped before End so that the duration timer cannot call End a second
		// time.
		if(preKickTimer.Running) {
			preKickTimer.Stop();
		}
		
		if(durationTimer.Running) {
			durationTimer.Stop();
		}
		
		selfAnimator.SetTrigger(GoToNeutralTriggerName);
		
		End();
	}
	
	public override void End() {
		kickBullet = null;
		selfRigidbody.drag = initialDrag;
		base.End();
	}
	
	void preKickFinished() {
		// The side is checked again. A target now centred gets the upward kick, but the foot and
		// animation set stay those chosen in Begin.
		Side whichSide = whichSideCloser(targetObject);
		
		if(whichSide == Side.Centre) {
			selfAnimator.SetTrigger(kickUpAnimation);
		}
		else {
			selfAnimator.SetTrigger(kickAnimation);
		}
		
		kickBullet = Instantiate(kickBulletPrefab, foot.transform.position, foot.transform.rotation) as GameObject;
		
		BulletController bulletController = kickBullet.GetComponent<BulletController>();
		bulletController.origin = BulletController.BulletOrigin.Enemy;
		bulletController.CollisionEvent += bulletCollisionEventHandler;
		
		// Parenting makes the bullet follow the foot during the kick.
		kickBullet.transform.parent = foot.transform;
	}
	
	void bulletCollisionEventHandler(GameObject sender, BulletCollisionEventArgs eventArgs) {
		// On the first collision the handler unsubscribes and drops the reference, so a later
		// Cancel does not destroy a bullet that has already hit.
		sender.GetComponent<BulletController>().CollisionEvent -= bulletCollisionEventHandler;
		selfAnimator.SetTrigger(reboundAnimation);
		kickBullet = null;
	}
	
	private enum Side {
		Centre,
		Left,
		Right
	};
}
