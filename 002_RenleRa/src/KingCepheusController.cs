/*
 * Glues the King Cepheus boss's parts together. Awake spawns a separate shield that tracks the
 * boss, and Start creates a health bar with the localized name and starts eye blinks. FixedUpdate
 * pushes the boss back toward a centering sphere whenever it leaves it. When the blink command is
 * about to fire, the shield explodes and reforms 2.5 seconds later. Death closes the health bar
 * and drops any pending reform. Outside code calls SetArenaProperties and
 * SetCenteringForceProperties after spawning.
 */
using UnityEngine;

public class KingCepheusController : MonoBehaviour
{
	#region Inspector Variables
	
	public Transform			leftEyeBoneTransform;
	public Transform			rightEyeBoneTransform;
	/// <summary>
	/// The timer is set in the inspector and started in Start. eyeBlink only triggers the animation
	/// while health is above zero.
	/// </summary>
	public CoroutineTimer		eyeBlinkTimer;
	
	public Transform			behaviourCommandSequencesContainer;
	
	public GameObject			soccerShieldPrefab;
	public GameObject			healthBarPrefab;
	
	public AudioSource[]		audioShoots;
	public float				delayBetweenShootAudios;

	public float				stayInArenaForce;
	
	#endregion
	#region Member Variables

	private static readonly float DelayBeforeReformingShield		= 2.50f;

	private GameObject soccerShield;
	private GameObject healthBar;
	private CoroutineTimer reformShieldTimer;
	private SphereDefiner centeringForceSphere;
	private Animator selfAnimator;
	private HealthAndDamageNew healthAndDamage;
	private Transform selfTransform;
	private Rigidbody selfRigidbody;
	
	#endregion
	#region Event Handlers

	private void OnEnable()
	{
		GetComponent<HealthAndDamageNew>().DeathEvent += deathEventHandler;
		GetComponent<ArenaBlinkCommand>().BlinkWillOccurEvent += blinkWillOccurEventHandler;
		// Every ShootCommand on the object is subscribed, though bulletInstantiatedEventHandler
		// does nothing.
		var shootCommands = GetComponents<ShootCommand>();
		foreach (var command in shootCommands)
		{
			command.BulletInstantiatedEvent += bulletInstantiatedEventHandler;
		}
	}
	
	private void OnDisable()
	{
		GetComponent<HealthAndDamageNew>().DeathEvent -= deathEventHandler;
		GetComponent<ArenaBlinkCommand>().BlinkWillOccurEvent -= blinkWillOccurEventHandler;
		var shootCommands = GetComponents<ShootCommand>();
		foreach (var command in shootCommands)
		{
			command.BulletInstantiatedEvent -= bulletInstantiatedEventHandler;
		}
	}

	#endregion
	#region Operations
	
	private void Awake()
	{
		selfAnimator = GetComponent<Animator>();
		healthAndDamage = GetComponent<HealthAndDamageNew>();
		selfTransform = GetComponent<Transform>();
		selfRigidbody = GetComponent<Rigidbody>();
		
		// The shield is a separate object, not a child, and it is given this transform through
		// parentTransform.
		soccerShield = Instantiate(
			soccerShieldPrefab, GetComponent<Transform>().position, Quaternion.identity
		) as GameObject;
		soccerShield.GetComponent<SoccerShieldController>().parentTransform = GetComponent<Transform>();
	}
	
	private void Start()
	{
		// The health bar uses the prefab's own position and rotation rather than the boss's.
		healthBar = Instantiate(
			healthBarPrefab, healthBarPrefab.transform.position, healthBarPrefab.transform.rotation
		) as GameObject;
		healthBar.GetComponent<BossHealthBarController>().Begin(
			Localizer.SharedInstance.GetStringValue("World.DisplayName.KingCepheus").ToUpper(),
			new[] { GetComponent<HealthAndDamageNew>() }
		);
		
		eyeBlinkTimer.Start(gameObject, eyeBlink);
	}
	
	private void FixedUpdate()
	{
		// centeringForceSphere stays null until SetCenteringForceProperties is called. The
		// direction is normalized, so the push has a constant size of stayInArenaForce however far
		// outside the boss is, and Acceleration mode ignores mass.
		if (centeringForceSphere != null && centeringForceSphere.Contains(selfTransform.position) == false)
		{
			selfRigidbody.AddForce(
				(centeringForceSphere.position - selfTransform.position).normalized * stayInArenaForce,
				ForceMode.Acceleration
			);
		}
	}
	
	public void SetArenaProperties(SphereDefiner includeSphere)
	{
		var blinkCommand = GetComponent<ArenaBlinkCommand>();
		// A single include sphere is passed, with null for the second argument.
		blinkCommand.SetupBlinkArea(new[] { includeSphere }, null);
	}
	
	public void SetCenteringForceProperties(SphereDefiner centeringForceSphere)
	{
		this.centeringForceSphere = centeringForceSphere;
	}
	
	private void eyeBlink()
	{
		if (healthAndDamage.health > 0)
		{
			selfAnimator.SetTrigger("EyeBlink");
		}
	}
	
	public void CancelRunningAttackSequences()
	{
		// Only sequences found among the container's children that are currently running get
		// cancelled.
		var sequences = behaviourCommandSequencesContainer.GetComponentsInChildren<BehaviourCommandSequence>();
		foreach (var sequence in sequences)
		{
			if (sequence.running)
			{
				sequence.Cancel();
			}
		}
	}

	/// <summary>
	/// This is invoked by name from animation events, as are the other Mecanim methods.
	/// </summary>
	private void MecanimEventCameraShakeMedium()
	{
		GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(
			CameraShakeAnimationType.Medium
		);
	}

	private void MecanimEventCameraShakeMinor()
	{
		GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(
			CameraShakeAnimationType.Minor
		);
	}
	
	/// <summary>
	/// Source i starts i × delayBetweenShootAudios seconds later. For example, three sources with a
	/// 0.1 delay start at 0, 0.1 and 0.2 seconds. Each source needs a PitchRandomizer.
	/// </summary>
	private void MecanimEventAudioShoot()
	{
		for (var i = 0; i < audioShoots.Length; i++)
		{
			audioShoots[i].GetComponent<PitchRandomizer>().RandomizePitch();
			audioShoots[i].PlayDelayed(i * delayBetweenShootAudios);
		}
	}
	
	private void bulletInstantiatedEventHandler(GameObject sender, GameObject instantiatedBullet)
	{
	}
	
	private void deathEventHandler(GameObject sender, DeathEventArgs e)
	{
		healthBar.GetComponent<BossHealthBarController>().End();
		// Stopping the timer keeps the shield from reforming after death.
		if (reformShieldTimer != null && reformShieldTimer.Running)
		{
			reformShieldTimer.Stop();
		}
	}

	private void blinkWillOccurEventHandler()
	{
		soccerShield.GetComponent<SoccerShieldController>().Explode();

		// The timer is created once and reused. Restarting it resets the 2.5 second delay, so a
		// second blink before the reform pushes the reform later.
		if (reformShieldTimer != null)
		{
			if (reformShieldTimer.Running)
			{
				reformShieldTimer.Stop();
			}
		}
		else
		{
			reformShieldTimer = new CoroutineTimer(DelayBeforeReformingShield);
		}
		reformShieldTimer.Start(gameObject, () => { soccerShield.GetComponent<SoccerShieldController>().Reform(); });
	}
	
	#endregion
}
