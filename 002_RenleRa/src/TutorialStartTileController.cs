/*
 * Drives a tutorial sequence through chained event handlers and CoroutineTimer delays. Buttons and
 * pod cases arrive through PlaceholderReplaced, which maps each button to a restraint and
 * subscribes to button and pod-case events; triggering all mapped buttons retracts the restraints.
 * In single-player mode the hidden CPU player is revealed through a pet carrier, three AI targets
 * must be destroyed, and then enemies warp in; other modes warp enemies in right after the
 * restraints open. Enemy deaths, counted in numberOfEnemiesDestroyed, decide where the next enemy
 * warps in and when the shield and engine pods slide into view. A restart after death skips the
 * whole sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MoreLinq;

public class TutorialStartTileController : MonoBehaviour, IPlaceholderReplacementNotificationHandler {

	public GameObject topLeftRestraint;
	public GameObject topRightRestraint;
	public GameObject bottomLeftRestraint;
	public GameObject bottomRightRestraint;

	public GameObject topLeftRestraintButtonSpawner;
	public GameObject topRightRestraintButtonSpawner;
	public GameObject bottomLeftRestraintButtonSpawner;
	public GameObject bottomRightRestraintButtonSpawner;

	public GameObject shieldPodCasePlaceholder;
	public GameObject enginePodCasePlaceholder;

	public Transform aiTargetPositionsParent;

	public Transform leftEnemySpawnPoint;
	public Transform rightEnemySpawnPoint;
	public Transform topEnemySpawnPoint;

	public GameObject initialFocusTarget;

	public GameObject shieldPowerupPrefab;
	public GameObject enginePowerupPrefab;
	public GameObject enemyWarpPrefab;
	public GameObject enemyPrefab;
	public GameObject steamPrefab;
	public GameObject petCarrierPrefab;
	public GameObject petTargetPrefab;

	/// <summary>
	/// Timings are seconds passed to CoroutineTimer and the coroutines; RestraintRetractionAmount
	/// and RestraintSteamDistance are distances along each restraint's up axis.
	/// </summary>
	private static readonly float RestraintRetractionLength = 2.0f;
	private static readonly float RestraintRetractionAmount = 30.0f;
	private static readonly float DestroyRestraintDelay = 7.0f;
	private static readonly float PetTextDelay = 2.5f;
	private static readonly float SpawnPetCarrierDelay = 0.5f;
	private static readonly float PetCarrierYOffset = -0.8f;
	private static readonly float PetCarrierZOffset = 0.5f;
	private static readonly Vector3 PetAppearOffset = new Vector3(1.3f, 0.0f, 0.0f);
	private static readonly float PetJumpDelay = 0.7f;
	private static readonly float PostPetCarrierTriggerDelay = 1.6f;
	private static readonly float AllAITargetsDestroyedDelay = 0.5f;
	private static readonly float DelayBeforeWarpingInFirstEnemy = 3.0f;
	private static readonly float DelayBeforeWarpingInSecondEnemy = 0.8f;
	private static readonly float DelayBeforeWarpingInSubsequentEnemies = 1.7f;
	/// <summary>
	/// Pod cases are offset by this on placement (shield +x, engine -x) and moved by its negation
	/// in showPodCoroutine, so each pod ends where it was placed.
	/// </summary>
	private static readonly Vector3 AmountToMovePodCase = new Vector3(70.0f, 0.0f, 0.0f);
	private static readonly float ShowPodDuration = 5.0f;
	private static readonly float RestraintSteamDistance = -31.0f;
	private static readonly float DelayBeforeShowingInitialText = 6.0f;
	private static readonly float DelayBeforeSpawningFirstEnemies = 1.5f;
	private static readonly float DelayBeforeGetShieldText = 1.0f;

	private GameObject shieldPodCase;
	private GameObject enginePodCase;
	/// <summary>
	/// Incremented by aiTargetDeathEventHandler; reaching 3 ends the target phase.
	/// </summary>
	private int numberOfAITargetsDestroyed;
	/// <summary>
	/// Counts enemy deaths; deathEventHandler and poofEventHandler pass it to spawnEnemy to choose
	/// the next spawn point.
	/// </summary>
	private int numberOfEnemiesDestroyed;

	private bool restartingAfterDeath;

	private CameraTarget cameraTarget;
		
	/// <summary>
	/// Holds each button not yet triggered with its restraint; entries are removed as buttons
	/// trigger, and emptying the map starts the next phase.
	/// </summary>
	private Dictionary<GameObject, GameObject> buttonToRestraintMap = new Dictionary<GameObject, GameObject>();

	/// <summary>
	/// Listens for MacGuffinAcquiredEvent only while enabled; OnDisable removes the same handler.
	/// </summary>
	void OnEnable () {
		EventManager.SharedInstance.AddListener<MacGuffinAcquiredEvent>(macGuffinAcquiredEventHandler);
	}

	void OnDisable () {
		EventManager.SharedInstance.RemoveListener<MacGuffinAcquiredEvent>(macGuffinAcquiredEventHandler);
	}

	void Start () {
		CampaignLevelController campaignLevelController = GameObject.FindWithTag(Tags.CampaignLevel).GetComponent<CampaignLevelController>();
		// additionalLevelOptions can be null, so it is checked before reading restartAfterDeath.
		if (campaignLevelController.additionalLevelOptions != null && campaignLevelController.additionalLevelOptions.restartAfterDeath) {
			restartingAfterDeath = true;
		}

		// On a restart the restraints, registered buttons and both pod cases are destroyed and the
		// rest of Start is skipped, so no camera focus, rumble or intro text runs;
		// buttonStateChangedEventHandler also returns early in this mode.
		if (restartingAfterDeath) {
			Destroy(topLeftRestraint);
			Destroy(topRightRestraint);
			Destroy(bottomLeftRestraint);
			Destroy(bottomRightRestraint);

			List<GameObject> buttons = new List<GameObject>(buttonToRestraintMap.Keys);

			for (int i = buttons.Count - 1; i >= 0; i--) {
				GameObject button = buttons[i];
				Destroy(button);
			}

			Destroy(shieldPodCase);
			Destroy(enginePodCase);
			return;
		}

		// In single-player the CPU player starts hidden with its player checker collider off, and
		// player 1 cannot switch input; petCarrierTriggeredEventHandler and its call-to-action
		// dialog undo these.
		if (GameStateManager.SharedInstance.currentGameMode == GameMode.Mode1P) {
			GameObject cpuPlayer = PlayerManager.SharedInstance.GetCPUPlayer();
			cpuPlayer.GetComponent<PlayerAnimator>().hidden = true;
			cpuPlayer.GetComponent<PlayerController>().playerChecker.GetComponent<Collider>().enabled = false;

			PlayerInputController player1InputController = PlayerManager.SharedInstance.GetPlayerInputController(PlayerNumber.Player1);
			player1InputController.inputSwitchDisabled = true;
		}

		cameraTarget = GameObject.FindWithTag(Tags.CameraTarget).GetComponent<CameraTarget>();
		// initialFocusTarget stays registered until enemies first spawn; it is unregistered just
		// before spawnEnemy(0) in both modes.
		cameraTarget.RegisterCameraFocusTarget(initialFocusTarget);

		GameObject.FindWithTag(Tags.CameraShaker).GetComponent<CameraShakerController>().PlayTutorialIntroRumble();

		// The intro dialog opens DelayBeforeShowingInitialText (6 s) after Start.
		CoroutineTimer.RunTimer(DelayBeforeShowingInitialText, gameObject, delegate() {
			SceneSingleton<DialogBox>.SharedSceneInstance.StartTextSequence(Localizer.SharedInstance.GetStringValue("Dialog.Tutorial.Intro"));
		});
	}

	/// <summary>
	/// Plays the restraint's sound, spawns steam 31 units against its up axis, eases it 30 units
	/// along up over 2 s with EaseInCubic, then schedules its destruction 7 s after the slide ends.
	/// Example: at (0,0,0) with up (0,1,0), steam appears at (0,-31,0) and the restraint ends at
	/// (0,30,0).
	/// </summary>
	private void retractRestraint(GameObject restraint) {
		Transform restraintTransform = restraint.GetComponent<Transform>();

		restraint.GetComponent<AudioSource>().Play();
		Instantiate(steamPrefab, restraintTransform.position + restraintTransform.up * RestraintSteamDistance, Quaternion.identity);

		Vector3 initialPosition = restraintTransform.position;
		Vector3 finalPosition = restraintTransform.position + restraintTransform.up * RestraintRetractionAmount;

		StartCoroutine(CoroutineUtilities.UpdateBasedCoroutine(RestraintRetractionLength,
			delegate(float elapsedTime, float deltaTime) {
				restraintTransform.position = MathUtilities.Ease(initialPosition, finalPosition, elapsedTime, RestraintRetractionLength, true, MathUtilities.EaseInCubic);
			}, delegate() {
				Destroy(restraint, DestroyRestraintDelay);
			}
		));
	}

	/// <summary>
	/// Moves the pod in a straight line by amountToMovePodCase over ShowPodDuration; the yield
	/// waits for that movement to end, so the minor camera shake plays only once the pod has
	/// stopped.
	/// </summary>
	private IEnumerator showPodCoroutine(GameObject podToShow, Vector3 amountToMovePodCase) {
		podToShow.GetComponent<AudioSource>().Play();

		Transform podTransform = podToShow.GetComponent<Transform>();
		Vector3 initialPosition = podTransform.position;
		Vector3 finalPosition = podTransform.position + amountToMovePodCase;

		yield return StartCoroutine(CoroutineUtilities.UpdateBasedCoroutine(TutorialStartTileController.ShowPodDuration,
			delegate(float elapsedTime, float deltaTime) {
				podTransform.position = Vector3.Lerp(initialPosition, finalPosition, elapsedTime / TutorialStartTileController.ShowPodDuration);
			}
		));

		CameraShakerController cameraShaker = GameObject.FindWithTag(Tags.CameraShaker).GetComponent<CameraShakerController>();
		cameraShaker.ShakeCameraAnimation(CameraShakeAnimationType.Minor);
	}

	/// <summary>
	/// Places a pet carrier below the ship's first engine control station (y lowered by 0.8, z set
	/// to 0.5) and listens for it being triggered; nothing happens if the ship is missing or
	/// inactive. Example: a station at (4, 2, 9) gives (4, 1.2, 0.5).
	/// </summary>
	private void spawnPetCarrier() {
		GameObject ship = GameObject.FindWithTag(Tags.Ship);
		if (GameObjectUtilities.NotNullAndActive(ship)) {
			IList<GameObject> engineControlStations = ship.GetComponent<ShipController>().GetControlStations(ControlID.Engine);
			GameObject engineControlStation = engineControlStations[0];
			Vector3 positionRelativeToEngineControlStation = engineControlStation.transform.position;
			positionRelativeToEngineControlStation.z = PetCarrierZOffset;
			positionRelativeToEngineControlStation.y += PetCarrierYOffset;

			GameObject petCarrier = (Instantiate(petCarrierPrefab, positionRelativeToEngineControlStation, Quaternion.identity) as GameObject);
			petCarrier.GetComponent<PetCarrierController>().PetCarrierTriggeredEvent += this.petCarrierTriggeredEventHandler;
		}
	}

	/// <summary>
	/// Instantiates one target per child of aiTargetPositionsParent, in child order, yielding what
	/// Extend returns before creating the next; each target's death is routed to
	/// aiTargetDeathEventHandler.
	/// </summary>
	private IEnumerator showAITargets() {
		foreach (Transform positionTransform in aiTargetPositionsParent) {
			GameObject target = Instantiate(petTargetPrefab, positionTransform.position, positionTransform.rotation) as GameObject;
			target.GetComponent<HealthAndDamageNew>().DeathEvent += this.aiTargetDeathEventHandler;
			yield return target.GetComponent<PetTargetController>().Extend();
		}
	}

	/// <summary>
	/// Flashes the alarm and warps in enemies according to how many have died; each spawned enemy's
	/// death is routed to deathEventHandler.
	/// </summary>
	private void spawnEnemy(int numberDestroyed) {
		SceneSingleton<ScreenEffects>.SharedSceneInstance.ShowAlarmFlash();

		Transform spawnTransform = null;

		// With no deaths, two enemies arrive: one at the left point now and one at the right point
		// DelayBeforeWarpingInSecondEnemy (0.8 s) later.
		if (numberDestroyed == 0) {
			GameObject leftEnemyWarp = Instantiate(enemyWarpPrefab, leftEnemySpawnPoint.position, Quaternion.identity) as GameObject;
			leftEnemyWarp.GetComponent<WarpSpawner>().WarpInItems(new List<GameObject>() { enemyPrefab }, true,
				delegate(GameObject spawnedEnemy) {
					spawnedEnemy.GetComponent<HealthAndDamageNew>().DeathEvent += this.deathEventHandler;
				}
			);

			CoroutineTimer.RunTimer(DelayBeforeWarpingInSecondEnemy, gameObject, delegate() {
				GameObject rightEnemyWarp = Instantiate(enemyWarpPrefab, rightEnemySpawnPoint.position, Quaternion.identity) as GameObject;
				rightEnemyWarp.GetComponent<WarpSpawner>().WarpInItems(new List<GameObject>() { enemyPrefab }, true,
					delegate(GameObject spawnedEnemy) {
						spawnedEnemy.GetComponent<HealthAndDamageNew>().DeathEvent += this.deathEventHandler;
					}
				);
			});
			return;
		} else if (numberDestroyed == 2) {
			spawnTransform = topEnemySpawnPoint;
		} else if (numberDestroyed == 3) {
			spawnTransform = leftEnemySpawnPoint;
		} else if (numberDestroyed == 4) {
			spawnTransform = rightEnemySpawnPoint;
		}

		GameObject enemyWarp = Instantiate(enemyWarpPrefab, spawnTransform.position, Quaternion.identity) as GameObject;
		enemyWarp.GetComponent<WarpSpawner>().WarpInItems(new List<GameObject>() { enemyPrefab }, true,
			delegate(GameObject spawnedEnemy) {
				spawnedEnemy.GetComponent<HealthAndDamageNew>().DeathEvent += this.deathEventHandler;
			}
		);
	}

	/// <summary>
	/// Called as each placeholder is swapped for its real object. A button spawner maps the new
	/// button to its restraint and subscribes to its state changes; Dictionary.Add throws if the
	/// same replacement is reported twice. A pod case is stored and pushed 70 units along x (shield
	/// +x, engine -x) until showPodCoroutine moves it back.
	/// </summary>
	public void PlaceholderReplaced(GameObject placeholder, GameObject replacement) {
		if (placeholder == topLeftRestraintButtonSpawner) {
			buttonToRestraintMap.Add(replacement, topLeftRestraint);
			replacement.GetComponent<ButtonController>().ButtonStateChangedEvent += this.buttonStateChangedEventHandler;
		} else if (placeholder == topRightRestraintButtonSpawner) {
			buttonToRestraintMap.Add(replacement, topRightRestraint);
			replacement.GetComponent<ButtonController>().ButtonStateChangedEvent += this.buttonStateChangedEventHandler;
		} else if (placeholder == bottomLeftRestraintButtonSpawner) {
			buttonToRestraintMap.Add(replacement, bottomLeftRestraint);
			replacement.GetComponent<ButtonController>().ButtonStateChangedEvent += this.buttonStateChangedEventHandler;
		} else if (placeholder == bottomRightRestraintButtonSpawner) {
			buttonToRestraintMap.Add(replacement, bottomRightRestraint);
			replacement.GetComponent<ButtonController>().ButtonStateChangedEvent += this.buttonStateChangedEventHandler;
		}

		if (placeholder == shieldPodCasePlaceholder) {
			shieldPodCase = replacement;
			Vector3 shieldPodCaseInitialPosition = shieldPodCase.GetComponent<Transform>().position;
			shieldPodCase.GetComponent<Transform>().position = shieldPodCaseInitialPosition + TutorialStartTileController.AmountToMovePodCase;
			replacement.GetComponent<PowerupPodCaseButtonController>().PowerupPodCaseTriggeredEvent += this.powerupPodCaseTriggeredEventHandler;
		} else if (placeholder == enginePodCasePlaceholder) {
			enginePodCase = replacement;
			Vector3 enginePodCaseInitialPosition = enginePodCase.GetComponent<Transform>().position;
			enginePodCase.GetComponent<Transform>().position = enginePodCaseInitialPosition - TutorialStartTileController.AmountToMovePodCase;
			replacement.GetComponent<PowerupPodCaseButtonController>().PowerupPodCaseTriggeredEvent += this.powerupPodCaseTriggeredEventHandler;
		}
	}

	/// <summary>
	/// Only Triggered transitions of mapped buttons count; each button is unsubscribed and removed
	/// after retracting its restraint, so it acts once.
	/// </summary>
	private void buttonStateChangedEventHandler(GameObject button, ButtonState newState, ButtonState previousState) {
		if (restartingAfterDeath) return;

		if (buttonToRestraintMap.ContainsKey(button) && newState == ButtonState.Triggered) {
			button.GetComponent<ButtonController>().ButtonStateChangedEvent -= this.buttonStateChangedEventHandler;
			retractRestraint(buttonToRestraintMap[button]);
			buttonToRestraintMap.Remove(button);

			// The last restraint opens the next phase: single-player waits PetTextDelay (2.5 s),
			// shows the 1P intro and spawns the pet carrier 0.5 s after it ends; other modes drop
			// the intro camera focus and spawn the first enemies after 1.5 s.
			if (buttonToRestraintMap.Count == 0) {
				if (GameStateManager.SharedInstance.currentGameMode == GameMode.Mode1P) {
					CoroutineTimer.RunTimer(PetTextDelay, gameObject, delegate() {
						SceneSingleton<DialogBox>.SharedSceneInstance.StartTextSequence(Localizer.SharedInstance.GetStringValue("Dialog.Tutorial.1PIntro"), true,
							delegate() {
							CoroutineTimer.RunTimer(SpawnPetCarrierDelay, gameObject, this.spawnPetCarrier);
							}
						);
					});
				} else {
					cameraTarget.UnregisterCameraFocusTarget(initialFocusTarget);
					CoroutineTimer.RunTimer(DelayBeforeSpawningFirstEnemies, gameObject, delegate() {
						spawnEnemy(0);
					});
				}
			}
		}
	}

	/// <summary>
	/// Swaps the pet carrier for the CPU player: both players are set to player 1's height and
	/// placed PetAppearOffset apart around the carrier's x, e.g. carrier x 10 puts the CPU at 11.3
	/// and player 1 at 8.7. Player 1 cannot move or jump until the third AI target dies.
	/// </summary>
	private void petCarrierTriggeredEventHandler(GameObject petCarrier) {
		petCarrier.GetComponent<PetCarrierController>().PetCarrierTriggeredEvent -= this.petCarrierTriggeredEventHandler;

		Vector3 yPetLocation = petCarrier.transform.position;
		Destroy(petCarrier);

		GameObject player1 = PlayerManager.SharedInstance.GetPlayerByNumber(PlayerNumber.Player1);
		GameObject cpuPlayer = PlayerManager.SharedInstance.GetCPUPlayer();

		cpuPlayer.transform.position = new Vector3(yPetLocation.x, player1.transform.position.y, cpuPlayer.transform.position.z) + PetAppearOffset;

		cpuPlayer.GetComponent<PlayerAnimator>().hidden = false;
		cpuPlayer.GetComponent<PlayerAnimator>().PlayPetHappyJump();
		cpuPlayer.GetComponent<PlayerController>().playerChecker.GetComponent<Collider>().enabled = true;
		// CPU collisions are ignored until the call-to-action dialog ends.
		cpuPlayer.GetComponent<PlayerAIMovement>().ignoreCollisions = true;

		player1.transform.position = new Vector3(yPetLocation.x, player1.transform.position.y, player1.transform.position.z) - PetAppearOffset;
		PlayerInputController inputController = player1.GetComponent<PlayerInputController>();
		inputController.movementDisabled = true;
		inputController.inputJumpDisabled = true;

		// A second happy jump follows 0.7 s after the first.
		CoroutineTimer.RunTimer(PetJumpDelay, gameObject, delegate() {
			cpuPlayer.GetComponent<PlayerAnimator>().PlayPetHappyJump();
		});

		// After 1.6 s the call-to-action dialog runs; when it ends, input switching is restored,
		// CPU collisions return and the AI targets start appearing.
		CoroutineTimer.RunTimer(PostPetCarrierTriggerDelay, gameObject, delegate() {
			SceneSingleton<DialogBox>.SharedSceneInstance.StartTextSequence(Localizer.SharedInstance.GetStringValue("Dialog.Tutorial.1PCallToAction"), true,
				delegate() {
					inputController.inputSwitchDisabled = false;
					cpuPlayer.GetComponent<PlayerAIMovement>().ignoreCollisions = false;
					cpuPlayer.GetComponent<PlayerAnimator>().PlayerBubbleGrow();
					StartCoroutine(this.showAITargets());
				}
			);
		});
	}

	/// <summary>
	/// Counts AI target deaths; the third frees player 1's movement and jump, then after 0.5 s
	/// shows two dialog lines and, when they end, starts the enemy phase with spawnEnemy(0).
	/// </summary>
	private void aiTargetDeathEventHandler(GameObject sender, DeathEventArgs eventArgs) {
		sender.GetComponent<HealthAndDamageNew>().DeathEvent -= this.aiTargetDeathEventHandler;
		numberOfAITargetsDestroyed++;

		if (numberOfAITargetsDestroyed == 3) {
			GameObject player1 = PlayerManager.SharedInstance.GetPlayerByNumber(PlayerNumber.Player1);
			player1.GetComponent<PlayerAnimator>().playLoveTouchAnim();

			PlayerInputController inputController = PlayerManager.SharedInstance.GetPlayerInputController(PlayerNumber.Player1);
			inputController.movementDisabled = false;
			inputController.inputJumpDisabled = false;

			CoroutineTimer.RunTimer(TutorialStartTileController.AllAITargetsDestroyedDelay, gameObject, delegate() {
				IList<string> textSequence = new string[] {
					Localizer.SharedInstance.GetStringValue("Dialog.Tutorial.1PWellDone"),
					Localizer.SharedInstance.GetStringValue("Dialog.Tutorial.1PEnemies")
				};

				SceneSingleton<DialogBox>.SharedSceneInstance.StartTextSequence(textSequence, true,
					delegate() {
						cameraTarget.UnregisterCameraFocusTarget(initialFocusTarget);
						spawnEnemy(0);
					}
				);
			});
		}
	}
		
	/// <summary>
	/// Moves the subscription from the pod case to the powerup it spawned, so this handler runs
	/// once per pod case.
	/// </summary>
	private void powerupPodCaseTriggeredEventHandler(GameObject powerupPodCase, GameObject spawnedPowerup) {
		powerupPodCase.GetComponent<PowerupPodCaseButtonController>().PowerupPodCaseTriggeredEvent -= this.powerupPodCaseTriggeredEventHandler;

		spawnedPowerup.GetComponent<PowerupController>().PoofEvent += this.poofEventHandler;
	}

	/// <summary>
	/// Only the shield powerup continues the sequence: 3 s after it poofs, spawnEnemy gets the
	/// current death count; the shield pod is revealed at two deaths with both opening enemies
	/// gone, so this gives spawnEnemy(2), the top point.
	/// </summary>
	private void poofEventHandler(GameObject powerup) {
		powerup.GetComponent<PowerupController>().PoofEvent -= this.poofEventHandler;

		if (powerup.GetComponent<StationEnableProperties>().enableControlID == ControlID.Shield) {
			CoroutineTimer.RunTimer(DelayBeforeWarpingInFirstEnemy, gameObject, delegate() {
				spawnEnemy(this.numberOfEnemiesDestroyed);
			});
		}
	}

	/// <summary>
	/// Drives the rest of the enemy phase by death count: 1 waits, 2 reveals the shield pod after a
	/// dialog, 3 and 4 warp the next enemy in after 1.7 s (left, then right), and 5 reveals the
	/// engine pod.
	/// </summary>
	void deathEventHandler(GameObject sender, DeathEventArgs eventArgs) {
		sender.GetComponent<HealthAndDamageNew>().DeathEvent -= this.deathEventHandler;

		numberOfEnemiesDestroyed++;
		if (numberOfEnemiesDestroyed == 1) {
			// Do nothing, wait for the second one to be destroyed
		} else if (numberOfEnemiesDestroyed == 2) {
			CoroutineTimer.RunTimer(DelayBeforeGetShieldText, gameObject, delegate() {
				SceneSingleton<DialogBox>.SharedSceneInstance.StartTextSequence(Localizer.SharedInstance.GetStringValue("Dialog.Tutorial.GetShield"), true,
					delegate() {
						StartCoroutine(this.showPodCoroutine(shieldPodCase, -TutorialStartTileController.AmountToMovePodCase));
					}
				);
			});
		} else if (numberOfEnemiesDestroyed == 5) {
			// The engine pod was pushed to -x on placement, so moving it by +AmountToMovePodCase
			// returns it to its placed position.
			StartCoroutine(showPodCoroutine(enginePodCase, TutorialStartTileController.AmountToMovePodCase));
		} else {
			CoroutineTimer.RunTimer(DelayBeforeWarpingInSubsequentEnemies, gameObject, delegate() {
				spawnEnemy(numberOfEnemiesDestroyed);
			});
		}
	}

	/// <summary>
	/// Only the first MacGuffin starts the crystal door sequence; later ones are ignored.
	/// </summary>
	private void macGuffinAcquiredEventHandler(MacGuffinAcquiredEvent e) {
		if (e.totalNumberOfMacGuffinsAcquired == 1) {
			GetComponent<CrystalDoorUnlockSequence>().StartSequence(null);
		}
	}
}
