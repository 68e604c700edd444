/*
 * Runs the Ursa Major fight's camera, animator inputs and death. Start spawns a health bar, starts
 * the pose-toggling and intro timers, shakes the camera and focuses it on the boss. When the intro
 * timer ends, focus moves to camFocusObject and the attack and movement patterns switch on. Each
 * frame feeds the ship's distance to the Animator and, if enabled, a smoothed signed angle to the
 * ship. Once health hits zero, die runs a single time: it clears asteroids and ClawMissile
 * bullets, waits, ends the health bar, spawns the constellation outro and destroys the boss.
 */
using UnityEngine;
using System.Collections;


public class UrsaMajorBossProperties : MonoBehaviour {


	//DefenseStance
	public GameObject camFocusObject;
	public GameObject camFocusObjectOrigin;
	public CoroutineTimer defensePoseTimer;
	public float deathDelay;
	public bool sendAngletoshipToAnimator;
	private float camFocusObjectRange;
	private bool blocking;

	//Pattern
	public CoroutineTimer introAnimDuration;
	public BehaviourPattern attackPattern;
	public BehaviourPattern movementPattern;

	private float angleToShip;
	private float prevAngleToShip;

	public GameObject bossHealthBar;
	private BossHealthBarController bossHealthBarController;

	private bool deathStarted;
	private string blockingAnim = "Blocking";
	private string angleToShipAnim = "AngleToShip";
	private string dyingAnim = "Dying";

	private Animator animator;
	private HealthAndDamageNew healthAndDamage;
	private GameObject ship;
	private CameraTarget cameraTargetScript;
	public GameObject bossConstellation;

	void Start () 
	{
		healthAndDamage = GetComponent<HealthAndDamageNew>();
		animator = GetComponent<Animator>();
		ship = GameObject.FindWithTag("Ship");

		cameraTargetScript = GameObject.FindWithTag("CameraTarget").GetComponent<CameraTarget>();
		// The range is fixed from the starting offset. With range 4, a ship 10 units away places
		// the focus 4 units toward it; a ship 2 units away places it on the ship.
		camFocusObjectRange = Vector3.Distance(camFocusObjectOrigin.transform.position, camFocusObject.transform.position);
		defensePoseTimer.Start(gameObject,switchPose);
		cameraTargetScript.RegisterCameraFocusTarget(gameObject);
		introAnimDuration.Start(gameObject,introAnimFinished);
		GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(CameraShakeAnimationType.Crash);

		GameObject newBossHealthBar = Instantiate(bossHealthBar,bossHealthBar.transform.position,bossHealthBar.transform.rotation) as GameObject;
		bossHealthBarController = newBossHealthBar.GetComponent<BossHealthBarController>();
		bossHealthBarController.Begin(Localizer.SharedInstance.GetStringValue("World.DisplayName.UrsaMajor").ToUpper(),new HealthAndDamageNew[]{healthAndDamage});
	}

	void Update () 
	{
		float distToShip = Vector3.Distance (ship.transform.position, transform.position);
		animator.SetFloat ("DistToShip", distToShip);

		if (ship.activeSelf)
		{
			camFocusObject.transform.position = Vector3.MoveTowards(camFocusObjectOrigin.transform.position,ship.transform.position,camFocusObjectRange);
		}

		// deathStarted makes die start only once. From then on, drag 100 is reapplied every frame
		// to bring the body to a halt.
		if (healthAndDamage.health <= 0f && !deathStarted) {
			StartCoroutine (die ());
			deathStarted = true;
		}
		if (deathStarted) 
			GetComponent<Rigidbody> ().drag = 100;
	}
	void FixedUpdate(){
		if (sendAngletoshipToAnimator) {

			float rightDist = Vector3.Distance (transform.position + transform.right, ship.transform.position);
			float leftDist = Vector3.Distance (transform.position - transform.right, ship.transform.position);
			Vector3 tot = ship.transform.position - transform.position;
			angleToShip = Vector3.Angle (gameObject.transform.up, tot);
			// Vector3.Angle is 0..180. The angle is made negative when the ship is nearer the left
			// point.
			if (rightDist > leftDist)
				angleToShip *= -1;
			// The value moves 90% of the way from the previous one with wraparound, so going from
			// 0 toward 50 gives 45.
			float exactAngleToShip =	Mathf.LerpAngle (prevAngleToShip, angleToShip, 0.9f);
			animator.SetFloat (angleToShipAnim, exactAngleToShip);
			prevAngleToShip = exactAngleToShip;
		}

	}

	/// <summary>
	/// Flips blocking and keeps the Animator's Blocking bool equal to it.
	/// </summary>
	void switchPose()
	{
		if (blocking)
		{
			animator.SetBool(blockingAnim, false);
			blocking = false;
		}
		else
		{
			animator.SetBool(blockingAnim, true);
			blocking = true;
		}
	}
	void introAnimFinished()
	{
		cameraTargetScript.UnregisterCameraFocusTarget(gameObject);
		// Focus moves from the boss itself to the ship-tracking camFocusObject.
		cameraTargetScript.RegisterCameraFocusTarget(gameObject,camFocusObject);
		attackPattern.enabled = true;
		movementPattern.enabled = true;
	}
	IEnumerator die()
	{
		//start dying animation
		cameraTargetScript.UnregisterCameraFocusTarget(gameObject,camFocusObject);
		// The camera goes back to the boss only while the ship is active.
		if (ship.activeSelf) {
			cameraTargetScript.RegisterCameraFocusTarget (gameObject);
		}
		animator.SetBool(dyingAnim, true);
		if (GameObjectUtilities.NotNullAndActive(ship))
		{
			ship.GetComponent<Rigidbody>().velocity = Vector3.zero;
		}

		foreach (Transform spawnType in FolderManager.SharedInstance.GetFolderTransform(Folder.Misc))
		{
			if (spawnType.CompareTag("Asteroid"))
			{
				Destroy(spawnType.gameObject);
			}
		}
		foreach (Transform spawnType in FolderManager.SharedInstance.GetFolderTransform(Folder.Bullets))
		{
			if (ObjectExtensions.GetCleanName(spawnType) == "ClawMissile")
			{
				Destroy(spawnType.gameObject);
			}
		}
		// ClawMissile bullets are cleared again after the delay, so any left at that point are
		// removed too.
		yield return new WaitForSeconds(deathDelay);

		foreach (Transform bullet in FolderManager.SharedInstance.GetFolderTransform(Folder.Bullets))
		{
			if (ObjectExtensions.GetCleanName(bullet) == "ClawMissile")
			{
				Destroy(bullet.gameObject);
			}
		}
		GameObject healthBar = GameObject.FindWithTag("BossHealthBar");
		// The health bar is found by tag and may be absent.
		if (healthBar != null)
		{
			healthBar.GetComponent<BossHealthBarController>().End();
		}

		GameObject newConstellation = Instantiate(bossConstellation,transform.position,Quaternion.identity) as GameObject;
		// The outro constellation spawns at the boss's position before the boss removes its camera
		// focus and destroys itself.
		newConstellation.GetComponent<UrsaConstellationController>().PlayOutro();
		cameraTargetScript.UnregisterCameraFocusTarget(gameObject);

		Destroy (gameObject);


	}
}
