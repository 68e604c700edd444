/*
 * Drives a turret that throws a chained spikeball and reels it back in. Holding fire launches the
 * ball from its attached pose, fires the next cannon in fireOrder, and grows currentLength toward
 * maxLength; releasing fire shrinks it to zero. FixedUpdate moves ballTarget to currentLength
 * along its local y axis and pushes the ball's Rigidbody toward it, while Update lays the chain
 * between chainRoot and the ball and scrolls its texture. The ball reattaches once it is near
 * bulletReattachPoint with fire released and dontReattachTimer finished. A new launch needs
 * canFire, which returns only after fire is released with the ball attached and any cannon wait
 * has ended.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TurretSpikeballFire : MonoBehaviour {
	[Serializable]
	public class FireOrderObject
	{
		public GameObject cannon;
		public float waitTimeAfterFiring;
	}

	public FireOrderObject[] fireOrder;
	public GameObject bulletSpawnPoint;
	public GameObject bulletReattachPoint;
	public GameObject ball;
	public GameObject ballAttached;
	public GameObject ballTarget;
	public GameObject chain;
	public GameObject chainGeo;
	public GameObject chainRoot;
	public GameObject chainBase;
	public GameObject chainTip;
	public float ballTargetOutSpeed;
	public float ballTargetInSpeed;
	public float ballSpeed;
	public float ballInSpeed;
	public float maxBallInSpeed;
	public float launchSpeed;
	public float launchOffset;
	public float ballVelocityRangeBoost;
	public float cameraShakeAmount;
	public float maxLength;
	public float reattachDistance;
	public float shipRepelDistance;
	public float shipRepelForce;
	public CoroutineTimer dontReattachTimer;
	public float ballRotationSpeed;
	public float chainTextureSpeed;
	public bool stayOrientedToChain;
	public Material chainOutMaterial;
	public Material chainInMaterial;
	public GameObject audioSpikeballIn;
	public GameObject audioSpikeballOut;

	/// <summary>
	/// Index into fireOrder of the cannon fireNextCannon fires next; it wraps to 0 after the last
	/// entry.
	/// </summary>
	private int currentCannonIndex = 0;
	/// <summary>
	/// Distance of ballTarget along its local y axis, kept between 0 and maxLength; a launch needs
	/// it to be exactly 0.
	/// </summary>
	private float currentLength = 0.0f;

	private bool ballLaunched = false;
	/// <summary>
	/// Cleared by fireNextCannon during a cannon wait, and set again by fireTimerFired or once fire
	/// is released with the ball attached.
	/// </summary>
	private bool canFire = true;

	private float timeSinceLastRotation;

	private CoroutineTimer fireTimer;

	private TurretCannonInputModuleController inputController;

	private GameObject ship;
	private ShipController shipController;

	private BulletController bulletController;
	private SpikeballController spikeballController;

	private Material chainOutInstance;
	private Material chainInInstance;

	void Start() {
		fireTimer = new CoroutineTimer(0.0f, 0.0f, 0.0f, false);

		// Runtime copies of the chain materials, so the texture offset scrolling changes these
		// instances and not the shared assets.
		chainOutInstance = new Material(chainOutMaterial);
		chainInInstance = new Material(chainInMaterial);

		inputController = GetComponent<TurretCannonInputModuleController>();

		ball.SetActive(false);
		bulletController = ball.GetComponent<BulletController>();
		spikeballController = ball.GetComponent<SpikeballController>();

		// The ball starts with ship collisions off; they are switched on one frame after each
		// launch and off again on reattach.
		ballCantCollideWithShip();

		chain.SetActive(false);

		ship = GameObject.FindWithTag("Ship");
		shipController = ship.GetComponent<ShipController>();
	}

	void Update() {
		if (inputController.CanFireRaw()) {
			if (canFire && currentLength == 0.0f && !ballLaunched) {
				ballAttached.SetActive(false);
				ball.SetActive(true);
				chain.SetActive(true);
				if (audioSpikeballOut) {
					audioSpikeballOut.GetComponent<AudioSource>().Play();
				}

				// Ship collisions are passed as a callback to run on the next frame instead of
				// being switched on here.
				StartCoroutine(CoroutineUtilities.WaitForNextFrame(ballCanCollideWithShip));

				ball.transform.parent = transform;
				ball.transform.position += ballTarget.transform.up * launchOffset;
				// Adding the ship's velocity makes the throw relative to the moving ship.
				ball.GetComponent<Rigidbody>().velocity = ballTarget.transform.up * launchSpeed + ship.GetComponent<Rigidbody>().velocity;

				fireNextCannon();
				// No callback is given; the timer's Running flag only blocks the reattach check
				// for a while after launch.
				dontReattachTimer.Start(gameObject, null);

				ballLaunched = true;

				GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraDirectional(ballAttached.transform.up * cameraShakeAmount);
			}
			// Extends while held, clamped at maxLength: with currentLength 9.9, ballTargetOutSpeed
			// 10, deltaTime 0.02 and maxLength 10, 9.9 + 0.2 exceeds 10, so the length becomes 10.
			if (currentLength + Time.deltaTime * ballTargetOutSpeed > maxLength) {
				currentLength = maxLength;
			}
			else {
				currentLength += Time.deltaTime * ballTargetOutSpeed;
			}
		}
		else {
			// Retracts when released, clamped at exactly 0 so the launch check's comparison with 0
			// can succeed.
			if (currentLength - Time.deltaTime * ballTargetInSpeed < 0.0f) {
				currentLength = 0.0f;
			} else {
				currentLength -= Time.deltaTime * ballTargetInSpeed;
			}
		}

		if (ballLaunched) {
			chainTip.transform.position = ball.transform.position;
			Vector3 dirTowardsSpikeball = (chainTip.transform.position - chainRoot.transform.position).normalized;
			if (inputController.CanFireRaw()) {
				// Strange "=="" behavior: https://docs.unity3d.com/ScriptReference/Object-operator_eq.html
				if (chainGeo.GetComponent<Renderer>().sharedMaterial != chainOutInstance) {
					chainGeo.GetComponent<Renderer>().sharedMaterial = chainOutInstance;
				}
				// Only the y texture offset scrolls and x is kept; the sign flips between
				// extending and retracting so the chain texture runs the other way.
				chainGeo.GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex",
				                                                            new Vector2(chainGeo.GetComponent<Renderer>().sharedMaterial.GetTextureOffset("_MainTex").x,
				            Time.timeSinceLevelLoad * -chainTextureSpeed));
			}
			else {
				// Strange "=="" behavior: https://docs.unity3d.com/ScriptReference/Object-operator_eq.html
				if (chainGeo.GetComponent<Renderer>().sharedMaterial != chainInInstance) {
					chainGeo.GetComponent<Renderer>().sharedMaterial = chainInInstance;
				}
				chainGeo.GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex",
			                                                            new Vector2(chainGeo.GetComponent<Renderer>().sharedMaterial.GetTextureOffset("_MainTex").x,
				            Time.timeSinceLevelLoad * chainTextureSpeed));
			}

			// Spin grows with speed: at speed 8, deltaTime 0.02 and ballRotationSpeed 100 the ball
			// turns 16 degrees about z this frame.
			ball.transform.Rotate(new Vector3(0, 0, ball.GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime * ballRotationSpeed));

			// Only the z part of the turn is applied, so the tip's up axis points at the ball
			// within the XY plane; the base then takes the rotation halfway between root and tip.
			chainTip.transform.Rotate(0.0f, 0.0f, Quaternion.FromToRotation(chainTip.transform.up, dirTowardsSpikeball).eulerAngles.z);
			chainBase.transform.rotation = Quaternion.Lerp(chainRoot.transform.rotation, chainTip.transform.rotation, 0.5f);

			if (stayOrientedToChain) {
				ball.transform.rotation = chainTip.transform.rotation;
				// After copying the tip rotation, the ball is flipped 180 degrees about y.
				ball.transform.Rotate(0.0f, 180.0f, 0.0f);
			}
			
			float distance = Vector3.Distance(ball.transform.position, bulletReattachPoint.transform.position);
			// Reattach needs all three: the ball within reattachDistance, dontReattachTimer
			// finished, and fire released. It puts the ball back under bulletSpawnPoint at zero
			// velocity, shows ballAttached and hides the free ball and chain.
			if (distance < reattachDistance && !dontReattachTimer.Running && !inputController.CanFireRaw()) {
				ballLaunched = false;
				currentLength = 0.0f;
				ball.transform.parent = bulletSpawnPoint.transform;
				ball.transform.localPosition = Vector3.zero;
				ball.transform.rotation = ballTarget.transform.rotation;
				ball.GetComponent<Rigidbody>().velocity = new Vector3(0.0f, 0.0f, 0.0f);

				ballAttached.SetActive(true);
				ballAttached.GetComponent<Animation>().Play();

				ballCantCollideWithShip();

				if (audioSpikeballIn) {
					audioSpikeballIn.GetComponent<AudioSource>().Play();
				}

				ball.SetActive(false);
				chain.SetActive(false);

				GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraDirectional(ballAttached.transform.up * cameraShakeAmount);
			}
		}

		// Because canFire returns only with fire released and the ball attached, holding fire
		// through a reattach does not relaunch.
		if (!canFire && !inputController.CanFireRaw() && !ballLaunched) {
			canFire = true;
		}
	}

	void FixedUpdate() {
		if (ballLaunched) {
			// The target's position is refreshed from currentLength every physics step while the
			// ball is out.
			ballTarget.transform.localPosition = new Vector3(0.0f, currentLength, 0.0f);
			
			Vector3 dir = ballTarget.transform.position - ball.transform.position;
			if(inputController.CanFireRaw()) {
				// dir is not normalized, so the pull grows with the ball's distance from the
				// target.
				ball.GetComponent<Rigidbody>().AddForce(dir * ballSpeed, ForceMode.Acceleration);
			}
			else {
				Vector3 ballVelocity = ball.GetComponent<Rigidbody>().velocity;
				Vector3 shipVelocity = ship.GetComponent<Rigidbody>().velocity;
				Vector3 relativeVelocity = ballVelocity - shipVelocity;
				// While reeling in, the pull applies only while the ball's speed relative to the
				// ship is below maxBallInSpeed; squared values skip a square root, so
				// maxBallInSpeed 20 compares against 400.
				if(relativeVelocity.sqrMagnitude < maxBallInSpeed * maxBallInSpeed) {
					ball.GetComponent<Rigidbody>().AddForce(dir * ballInSpeed, ForceMode.Acceleration);
				}
			}

			if (inputController.CanFireRaw()) {
				// While held, the ball is pushed outward from the ship in proportion to its own
				// speed, so a fast ball is carried further.
				ball.GetComponent<Rigidbody>().AddForce((ball.transform.position - ship.transform.position).normalized * ball.GetComponent<Rigidbody>().velocity.magnitude * ballVelocityRangeBoost, ForceMode.Acceleration);
			}

			float shipDist = Vector3.Distance(ship.transform.position, ball.transform.position);
			// Pushes the ball away from the ship's center whenever it is closer than the ship
			// radius plus shipRepelDistance, whether fire is held or not.
			if (shipDist < shipController.radius + shipRepelDistance) {
				ball.GetComponent<Rigidbody>().AddForce((ball.transform.position - ship.transform.position).normalized * shipRepelForce, ForceMode.Acceleration);
			}
		}
	}

	/// <summary>
	/// Fires the cannon at currentCannonIndex and advances the index with wraparound. A positive
	/// waitTimeAfterFiring blocks launches until fireTimer calls fireTimerFired, while a wait of 0
	/// fires the next entry at once. For entries A (wait 0) and B (wait 0.5) starting at index 0, A
	/// and B both fire, the index returns to 0, and launches wait 0.5 seconds. fireOrder must not
	/// be empty, or the index lookup throws.
	/// </summary>
	private void fireNextCannon() {
		FireOrderObject current = fireOrder[currentCannonIndex];
		current.cannon.GetComponent<CannonController>().Fire(0);
		++currentCannonIndex;
		if (currentCannonIndex >= fireOrder.Length) {
			currentCannonIndex = 0;
		}

		if (current.waitTimeAfterFiring > 0.0f) {
			canFire = false;
			// The one timer object is reused and takes the current entry's wait as its duration
			// before each start.
			fireTimer.TimerDuration = current.waitTimeAfterFiring;
			fireTimer.Start(gameObject, fireTimerFired);
		}
		else {
			fireNextCannon();
		}
	}
	
	void fireTimerFired(){
		canFire = true;
	}

	void OnDestroy() {
		// Materials made with new Material are not freed along with the object, so both copies are
		// destroyed here.
		if (chainOutInstance) {
			Destroy(chainOutInstance);
		}
		if (chainInInstance) {
			Destroy(chainInInstance);
		}
	}

	void ballCantCollideWithShip() {
		// Three flags change together: the bullet passes through and does not impact the ship as a
		// friendly, and the spikeball controller ignores the ship.
		bulletController.friendlyPassThroughProperties.ship = true;
		bulletController.dontImpactShipIfFriendly = true;
		spikeballController.canCollideWithShip = false;
	}

	void ballCanCollideWithShip() {
		bulletController.friendlyPassThroughProperties.ship = false;
		bulletController.dontImpactShipIfFriendly = false;
		spikeballController.canCollideWithShip = true;
	}
}
