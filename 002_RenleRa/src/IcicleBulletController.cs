/*
 * Holds an icicle bullet in place while it grows, then releases it. Awake saves and zeroes the
 * bullet's speed and acceleration and picks a random final scale. Start runs the stationary timer,
 * which restores motion, alongside a coroutine that grows the scale.
 */
using UnityEngine;

public class IcicleBulletController : MonoBehaviour {
	
	public CoroutineTimer stationaryTimer;
	public float growthDuration;
	public Rangef initialScaleRange;
	
	private BulletController bulletController;
	private float initialSpeed;
	private float initialAcceleration;
	private Vector3 initialScale;
	
	private static readonly Vector3 startingScale = new Vector3(0.3f, 0.3f, 0.3f);
	
	void Awake() {
		bulletController = GetComponent<BulletController>();
		
		initialSpeed = bulletController.speed;
		bulletController.speed = 0f;
		
		initialAcceleration = bulletController.acceleration;
		bulletController.acceleration = 0f;
		
		// Example: an authored scale of 1 and a random factor of 1.5 give a final scale of 1.5,
		// reached from 0.3 after growthDuration.
		initialScale = transform.localScale * initialScaleRange.RandomValue();
		transform.localScale = startingScale;
	}
	
	void Start() {
		stationaryTimer.Start(this.gameObject, () => {
			beginMoving();
		});
		
		StartCoroutine(CoroutineUtilities.UpdateBasedCoroutine(growthDuration, (elapsedTime, deltaTime) => {
			transform.localScale = Vector3.Lerp(startingScale, initialScale, elapsedTime / growthDuration);
		}));
	}
	
	void beginMoving() {
		bulletController.speed = initialSpeed;
		bulletController.acceleration = initialAcceleration;
	}
	
}
