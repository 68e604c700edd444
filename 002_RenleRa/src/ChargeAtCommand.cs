/*
 * Makes an enemy charge. Begin starts a wind-up with a slower turn rate, preChargeAtDrag and the
 * pre-charge animation until preChargeAtTimer fires. preChargeAtDone then launches the enemy along
 * its up axis and attaches a bullet at each spawn point. The charge ends when chargeAtTimer fires
 * or any attached bullet reports a collision. End then removes the bullets, slows the enemy,
 * rebounds it away from the ship, restores its settings and raises EndChargeEvent.
 */
using System.Linq;
using UnityEngine;

public class ChargeAtCommand : BehaviourCommand {
	public delegate void BeginChargeEventHandler();
	public delegate void EndChargeEventHandler();
	public event BeginChargeEventHandler BeginChargeEvent;
	public event EndChargeEventHandler EndChargeEvent;

	public string commandName;
	
	public float preChargeAtRotationRate;
	
	public float chargeAtVelocityBoost;
	
	public float preChargeAtDrag;
	
	public CoroutineTimer preChargeAtTimer;
	
	public CoroutineTimer chargeAtTimer;
	
	public GameObject[] bulletSpawnPoints;
	
	public GameObject bullet;
	
	public float reboundForce;
	
	public GameObject audioPrecharge;
	
	public GameObject audioCharge;
	
	public bool ignoreShipEnemyPusherWhenCharging; // If this option is set, what calls this command needs to handle the pushing.
	
	private Animator animator;

	private float initialDrag;
	
	private float initialRotationRate;
	
	private EnemyController enemyController;
	
	private bool chargeHappened;
	
	private bool cancelling;
	
	private GameObject[] activeBullets;
	
	private GameObject ship;
	
	private bool initialIgnoreShipEnemyPusher;
	
	protected virtual void Start() {
		animator = GetComponent<Animator>();
		
		enemyController = GetComponent<EnemyController>();
		
		// The initial turn rate, drag and pusher flag are captured once here and restored after
		// each wind-up or charge.
		initialRotationRate = enemyController.lookRotationProperties.maxRotationRate;
		initialDrag = GetComponent<Rigidbody>().drag;
		initialIgnoreShipEnemyPusher = enemyController.ignoreShipEnemyPusher;
		
		// There is one slot per spawn point, reused on every charge.
		activeBullets = new GameObject[bulletSpawnPoints.Length];

		ship = GameObject.FindWithTag("Ship");
	}
	
	public override void Begin (GameObject targetObject, BehaviourCommandFinishedDelegate finishedDelegate)
	{
		base.Begin (targetObject, finishedDelegate);
		
		// The flag is reset on each run so the first bullet collision of this charge can end it.
		cancelling = false;
		
		enemyController.lookRotationProperties.maxRotationRate = preChargeAtRotationRate;
		
		animator.SetBool(AnimationProperties.PreChargeAt, true);
		
		if (audioPrecharge) {
			audioPrecharge.GetComponent<AudioSource>().Play();
		}
		
		preChargeAtTimer.Start(gameObject, preChargeAtDone);
		
		GetComponent<Rigidbody>().drag = preChargeAtDrag;
		
		if (BeginChargeEvent != null) {
			BeginChargeEvent();
		}
	}
	
	protected virtual void preChargeAtDone() {
		// chargeHappened stops a second launch while a charge is underway; End clears it.
		if (!chargeHappened) {
			animator.SetBool(AnimationProperties.PreChargeAt, false);
			animator.SetBool(AnimationProperties.ChargeAt, true);
			
			if (audioCharge) {
				audioCharge.GetComponent<AudioSource>().Play();
			}

			enemyController.lookRotationProperties.maxRotationRate = initialRotationRate;
			GetComponent<Rigidbody>().drag = initialDrag;
			// Zeroing velocity before the VelocityChange makes the charge speed exactly
			// chargeAtVelocityBoost along transform.up, whatever the enemy was doing before.
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			
			GetComponent<Rigidbody>().AddForce(transform.up * chargeAtVelocityBoost, ForceMode.VelocityChange);
			
			for (int i = 0; i < bulletSpawnPoints.Length; i++) {
				var bulletInstance = Instantiate(bullet, bulletSpawnPoints[i].transform.position, bulletSpawnPoints[i].transform.rotation) as GameObject;
				// Parenting keeps each bullet at its spawn point as the enemy moves.
				bulletInstance.transform.parent = bulletSpawnPoints[i].transform;
				
				bulletInstance.GetComponent<BulletController>().origin = BulletController.BulletOrigin.Enemy;
				bulletInstance.GetComponent<BulletController>().CollisionEvent += bulletCollisionEventHandler;
				
				activeBullets[i] = bulletInstance;
			}
			
			if (ignoreShipEnemyPusherWhenCharging) {
				enemyController.ignoreShipEnemyPusher = true;
			}
			
			chargeHappened = true;
			chargeAtTimer.Start(gameObject, endCharge);
		}
	}
	
	private void bulletCollisionEventHandler(GameObject sender, BulletCollisionEventArgs eventArgs) {
		// Several bullets can collide, and the cancelling flag lets only the first collision end
		// the charge.
		if (!cancelling) {
			cancelling = true;
			sender.GetComponent<BulletController>().CollisionEvent -= bulletCollisionEventHandler;
			
			animator.SetBool(AnimationProperties.ChargeAt, false);
			
			End();
		}
	}
	
	public override void End ()
	{
		for (int i = 0; i < activeBullets.Length; i++) {
			Destroy(activeBullets[i]);
		}
		
		// This halves the current velocity: (10,0,0) gets a change of (-5,0,0), leaving (5,0,0)
		// before the rebound push.
		GetComponent<Rigidbody>().AddForce(GetComponent<Rigidbody>().velocity*-0.5f, ForceMode.VelocityChange);
		rebound(reboundForce);
		
		// Both timers are stopped so an early end, such as a bullet hit, does not trigger
		// preChargeAtDone or endCharge later.
		chargeAtTimer.Stop();
		preChargeAtTimer.Stop();
		
		animator.SetBool(AnimationProperties.ChargeAt, false);
		
		if (ignoreShipEnemyPusherWhenCharging) {
			enemyController.ignoreShipEnemyPusher = initialIgnoreShipEnemyPusher;
		}
		
		chargeHappened = false;
		
		if (EndChargeEvent != null) {
			EndChargeEvent();
		}
		
		base.End ();
	}
	
	private void endCharge() {
		End();
	}

	/// <summary>
	/// Pushes the enemy away from the player along the X/Y plane.
	/// </summary>
	/// <param name="velocity">Velocity change to apply.</param>
	private void rebound(float velocity) {
		// The vector points from the ship to this enemy, so the push is away from the ship. Z is
		// zeroed after normalizing, so any Z difference shortens the push.
		var vectorToPlayer = (transform.position - ship.transform.position).normalized;
		// Create same vector, but only on the X and Y axes
		vectorToPlayer = new Vector3(vectorToPlayer.x,vectorToPlayer.y,0);

		GetComponent<Rigidbody>().AddForce(vectorToPlayer * velocity, ForceMode.VelocityChange);
	}
}
