/*
 * Runs one melee attack as a behaviour command. Begin picks the hand on the target's side, chooses
 * a hook (one in three) or a punch, sets that Animator bool, and parents a claws bullet to the
 * hand. It also lowers rotation rate and changes drag until prePunchTimer fires, which restores
 * them and boosts the body forward along its up vector. On the second update the animation bool is
 * cleared and durationTimer starts; its expiry calls End, which restores drag and rotation again.
 * The bullet's first collision sets QuitPunching.
 */
using UnityEngine;


public class UrsaCloseCombatCommand : BehaviourCommand
	{
		private enum Side{
			Centre,
			Left,
			Right
		}
		private enum AttackType
		{
			Punch,
			Hook
		}
		public GameObject clawsBulletPrefab;
		public GameObject rHand;
		public GameObject lHand;
		public CoroutineTimer durationTimer;
		public CoroutineTimer prePunchTimer;
		public float prePunchDrag;
		public float prePunchRotationRate;
		public float punchVelocityBoost;

		private bool animationTriggered;
		private GameObject hand;
		private string chosenAnimationName;
		private float initialRotationRate;
		private float initialDrag;
		private Animator selfAnimator;
		private EnemyController enemyController;

		//Awake!
		void Awake(){
			selfAnimator = GetComponent<Animator> ();
			enemyController = GetComponent<EnemyController> ();
			// Baselines are captured once. Both prePunchFinished and End write them back, so
			// changes made to these values after Awake get overwritten.
			initialRotationRate = enemyController.lookRotationProperties.maxRotationRate;
			initialDrag = GetComponent<Rigidbody>().drag;

		}

		public override void Begin(GameObject targetObject, BehaviourCommandFinishedDelegate finishedDelegate)
		{
			base.Begin(targetObject, finishedDelegate);
			// The same component is reused for each attack, so a QuitPunching left over from a
			// previous hit is cleared here.
			animationTriggered = false;
			selfAnimator.SetBool(UrsaAnimationProperties.QuitPunching,false);
			//check which side player is closer
			Side player = whichSideCloser(targetObject);
			// Centre only happens when both side distances are equal, and then a coin flip picks
			// the hand.
			if (player == Side.Centre) {
				if (MathUtilities.DecideFromProbability (0.5f))
					player = Side.Right;
				else
					player = Side.Left;
			}
			//manage attack type
			AttackType attack;
			// The chance is 1/3 for a hook and 2/3 for a punch.
			if (MathUtilities.DecideFromProbability (1f / 3f))
				attack = AttackType.Hook;
			else
				attack = AttackType.Punch;
			//sart Punch Animation
			if (attack == AttackType.Punch) {
				if (player == Side.Left) {
					chosenAnimationName = UrsaAnimationProperties.PunchingL;
					hand = lHand;
				} else if(player == Side.Right){
					chosenAnimationName = UrsaAnimationProperties.PunchingR;
					hand = rHand;
				}
			}
			else if (attack == AttackType.Hook)
			{
				if (player == Side.Left) {

					chosenAnimationName = UrsaAnimationProperties.HookingL;
					hand = lHand;
				} else if(player == Side.Right){
					chosenAnimationName = UrsaAnimationProperties.HookingR;
					hand = rHand;
				}
			}
			selfAnimator.SetBool(chosenAnimationName, true);
			
			//Spawn Main Thingy
			var theRealBullet = Instantiate(clawsBulletPrefab, hand.transform.position, Quaternion.identity) as GameObject;
			BulletController bc = theRealBullet.GetComponent<BulletController>();
			bc.origin = BulletController.BulletOrigin.Enemy;
			bc.CollisionEvent += new BulletController.BulletCollisionHandler(bulletCollisionEventHandler);
			theRealBullet.transform.parent = hand.transform;

			// modify behaviour for pre-punch phase
			enemyController.lookRotationProperties.maxRotationRate = prePunchRotationRate;
			GetComponent<Rigidbody>().drag = prePunchDrag;
			// The pre-punch phase lasts until prePunchTimer calls prePunchFinished.
			prePunchTimer.Start(gameObject, prePunchFinished);
			
		}
		
		protected override void BehaviourCommandUpdate()
		{
			base.BehaviourCommandUpdate();
			
			// On the first update the chosen animation bool stays true; it is cleared on a later
			// one.
			if (!animationTriggered)
			{
				animationTriggered = true;
			}
			else
			{
				//until animation done
				if (!durationTimer.Running)
				{
					selfAnimator.SetBool(chosenAnimationName, false);
					
					durationTimer.Start(gameObject, End);
				}
				
			}
		}
		
		/// <summary>
		/// This restores drag and rotation even if prePunchFinished already did, then lets the base
		/// command finish.
		/// </summary>
		public override void End()
		{
			GetComponent<Rigidbody>().drag = initialDrag;
			enemyController.lookRotationProperties.maxRotationRate = initialRotationRate;
			
			base.End();
		}

		//check wich side is player by using closer distance
		Side whichSideCloser(GameObject targetObject){
			float distBaseLeft = Vector3.Distance (transform.position-(transform.right*5), targetObject.transform.position);
			float distBaseRight = Vector3.Distance (transform.position+(transform.right*5), targetObject.transform.position);
			
			if (Mathf.Abs (distBaseLeft - distBaseRight) < Mathf.Epsilon) {
				return Side.Centre; //something is wrong. just return anything
			} else {
				if (distBaseLeft<distBaseRight){
					return Side.Left;
				}
				else{
					return Side.Right;
				}
			}
		}

		void prePunchFinished(){
			enemyController.lookRotationProperties.maxRotationRate = initialRotationRate;
			GetComponent<Rigidbody>().drag = initialDrag;
			GetComponent<Rigidbody>().AddForce (transform.up * punchVelocityBoost, ForceMode.VelocityChange);
		}

		void bulletCollisionEventHandler(GameObject sender, BulletCollisionEventArgs eventArgs){
			// The handler unsubscribes itself, so each bullet sets QuitPunching at most once.
			sender.GetComponent<BulletController> ().CollisionEvent -= bulletCollisionEventHandler;
			GetComponent<Animator>().SetBool(UrsaAnimationProperties.QuitPunching,true);
		}
	}
