/*
 * Runs a safe room. It fills spawn points with capsules, scales the items and two warp triggers in
 * over a timed intro, and pulls the ship toward the room center. It reacts once both triggers are
 * on at the same time. The warp triggers arrive through PlaceholderReplaced, which must have run
 * before Start reparents them. Each capsule reports the item it releases; that item is tracked
 * until it poofs and is destroyed with the room if it is still present. When both triggers are on,
 * the room locks them, plays effects, fades its audio, and raises WarpTriggersTriggeredEvent and
 * then the global WarpSafeRoomExitTriggeredEvent.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Raised through EventManager once both warp triggers are active; it carries no data.
/// </summary>
public class WarpSafeRoomExitTriggeredEvent : GameEvent
{
    public WarpSafeRoomExitTriggeredEvent() : base()
    {
    }
}

public class WarpSafeRoomController : MonoBehaviour, IPlaceholderReplacementNotificationHandler
{
    public delegate void WarpTriggersTriggeredEventHandler(GameObject warpSafeRoom);
    public event WarpTriggersTriggeredEventHandler WarpTriggersTriggeredEvent;

    private static readonly float ItemScalerStartingScale = 0.1f;
    private static readonly float ItemScalerDuration = 3f;
    private static readonly float ItemScalerDelay = 1.5f;
    private static readonly float ItemScalerDialogDelay = 7f;
    /// <summary>
    /// The left trigger starts scaling this long after the item step begins, and the right one
    /// starts this much later again; both delays are halved after a death restart.
    /// </summary>
    private static readonly float LeftTriggerScalerDelay = 2.4f;
    private static readonly float RightTriggerScalerDelay = 0.8f;

    /// <summary>
    /// Acceleration applied toward the room center in FixedUpdate whenever the ship is farther away
    /// than CenteringForceAllowableDistance.
    /// </summary>
    private static readonly float CenteringForce = 20f;
    private static readonly float CenteringForceAllowableDistance = 1f;

    public GameObject leftWarpTriggerPlaceholder;
    public GameObject rightWarpTriggerPlaceholder;

    public Transform capsuleHealthSpawnPointsParent;
    public Transform capsuleCrowbarSpawnPointsParent;
    public Transform capsulePresentSpawnPointsParent;

    private GameObject leftWarpTrigger;
    private GameObject rightWarpTrigger;

    public AudioSource audioLoop;
    public float audioFadeInDuration;
    public float audioFadeOutDuration;

    public Transform capsuleHealthScalerTransform;
    public Transform capsulePresentScalerTransform;
    public Transform rightTriggerScalerTransform;
    public Transform leftTriggerScalerTransform;

    /// <summary>
    /// Indexed by level number minus 2 in getNumberOfPresentsToSpawn, so the first entry belongs to
    /// level 2.
    /// </summary>
    public int[] minimumCrystalsPerLevel;
    public GameObject capsulePresentPrefab;
    public GameObject capsuleHealthPrefab;
    public GameObject capsuleCrowbarPrefab;
    public GameObject activatedRainbowVisualsPrefab;

    private float initialVolume;

    private Transform selfTransform;
    private GameObject ship;
    private Transform shipTransform;
    private Rigidbody shipRigidbody;

    /// <summary>
    /// Powerups released from capsules that have not yet poofed; OnDestroy destroys any that
    /// remain.
    /// </summary>
    private List<GameObject> spawnedPowerups = new List<GameObject>();

    #region MonoBehaviour methods

    void Awake()
    {
        selfTransform = GetComponent<Transform>();
        initialVolume = audioLoop.volume;
        // Fades the loop in from silence to its inspector volume over audioFadeInDuration while it
        // plays.
        StartCoroutine(CoroutineUtilities.UpdateBasedCoroutine(audioFadeInDuration, delegate(float elapsedTime, float deltaTime)
        {
            audioLoop.volume = Mathf.Lerp(0f, initialVolume, elapsedTime / audioFadeInDuration);
        }));
        audioLoop.Play();
    }

    /// <summary>
    /// Depends on PlaceholderReplaced having already set leftWarpTrigger and rightWarpTrigger, and
    /// on objects tagged Ship and CampaignLevel being present in the scene.
    /// </summary>
    void Start()
    {
        ship = GameObject.FindWithTag("Ship");
        shipTransform = ship.GetComponent<Transform>();
        shipRigidbody = ship.GetComponent<Rigidbody>();

        SceneSingleton<WorldMapController>.SharedSceneInstance.showDefaultGrid = true;
        foreach (Transform spawnPointTransform in capsuleHealthSpawnPointsParent)
        {
            GameObject capsule = Instantiate(capsuleHealthPrefab, spawnPointTransform.position, Quaternion.identity) as GameObject;
            capsule.GetComponent<Transform>().parent = spawnPointTransform;
            // Every capsule starts at 0.1 health, and its destroyed event goes to
            // capsuleDestroyedEventHandler so the released item can be tracked.
            capsule.GetComponent<HealthAndDamageNew>().health = 0.1f;
            capsule.GetComponent<CapsuleController>().CapsuleDestroyedEvent += capsuleDestroyedEventHandler; // NOTE: this event is unsubscribed on capsule destroyed
        }

        CampaignLevelController campaignController = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();
        GameObject capsulePrefab;

        // The crowbar spawn points get health capsules when the loaded level already has crowbars
        // or crowbar presents, or when this is level 2 or lower of the first world. In every other
        // case they get crowbar capsules.
        if (campaignController.levelLoadProperties != null && campaignController.levelLoadProperties.GetTotalNumberOfCrowbarPresentsAndCrowbars() > 0 ||
            (Array.IndexOf(Singleton<GameManager>.SharedInstance.worldManager.worlds, campaignController.launchOptions.world) == 0 && campaignController.currentLevelNumber <= 2))
        {
            capsulePrefab = capsuleHealthPrefab;
        }
        else
        {
            capsulePrefab = capsuleCrowbarPrefab;
        }

        foreach (Transform spawnPointTransform in capsuleCrowbarSpawnPointsParent)
        {
            GameObject capsule = Instantiate(capsulePrefab, spawnPointTransform.position, Quaternion.identity) as GameObject;
            capsule.GetComponent<Transform>().parent = spawnPointTransform;
            capsule.GetComponent<HealthAndDamageNew>().health = 0.1f;
            capsule.GetComponent<CapsuleController>().CapsuleDestroyedEvent += capsuleDestroyedEventHandler; // NOTE: this event is unsubscribed on capsule destroyed
        }

        int numberOfPresentsToSpawn = getNumberOfPresentsToSpawn();
        // Only the first numberOfPresentsToSpawn spawn points, in child order, get a present; the
        // remaining points stay empty.
        foreach (Transform spawnPointTransform in capsulePresentSpawnPointsParent)
        {
            if (numberOfPresentsToSpawn > 0)
            {
                GameObject capsule = Instantiate(capsulePresentPrefab, spawnPointTransform.position, Quaternion.identity) as GameObject;
                capsule.GetComponent<Transform>().parent = spawnPointTransform;
                capsule.GetComponent<HealthAndDamageNew>().health = 0.1f;
                capsule.GetComponent<CapsuleController>().CapsuleDestroyedEvent += capsuleDestroyedEventHandler; // NOTE: this event is unsubscribed on capsule destroyed
                --numberOfPresentsToSpawn;
            }
        }

        leftWarpTrigger.GetComponent<Transform>().parent = leftTriggerScalerTransform;
        rightWarpTrigger.GetComponent<Transform>().parent = rightTriggerScalerTransform;

        capsuleHealthSpawnPointsParent.parent = capsuleHealthScalerTransform;
        // Crowbar capsules share the health scaler, so both groups grow together.
        capsuleCrowbarSpawnPointsParent.parent = capsuleHealthScalerTransform;
        capsulePresentSpawnPointsParent.parent = capsulePresentScalerTransform;

        // Everything starts at 0.1 scale; safeRoomIntroSequence then grows it to full size.
        capsuleHealthScalerTransform.localScale = new Vector3(ItemScalerStartingScale, ItemScalerStartingScale, ItemScalerStartingScale);
        capsulePresentScalerTransform.localScale = new Vector3(ItemScalerStartingScale, ItemScalerStartingScale, ItemScalerStartingScale);
        leftTriggerScalerTransform.localScale = new Vector3(ItemScalerStartingScale, ItemScalerStartingScale, ItemScalerStartingScale);
        rightTriggerScalerTransform.localScale = new Vector3(ItemScalerStartingScale, ItemScalerStartingScale, ItemScalerStartingScale);

        StartCoroutine(safeRoomIntroSequence());
    }

    void FixedUpdate()
    {
        if (ship.activeSelf)
        {
            // The room position is flattened to z = 0, while the ship keeps its own z. Example: a
            // ship at offset (3, 4) is 5 units away, beyond the 1-unit tolerance, so it receives
            // 20 units/s² toward the center regardless of its mass.
            Vector3 normal = shipTransform.position - new Vector3(selfTransform.position.x, selfTransform.position.y, 0f);
            float normalLengthSq = normal.sqrMagnitude;

            if (normalLengthSq > CenteringForceAllowableDistance * CenteringForceAllowableDistance)
            {
                shipRigidbody.AddForce(-normal.normalized * CenteringForce, ForceMode.Acceleration);
            }
        }
    }

    void OnDestroy()
    {
        // Powerups still in the list were released but never poofed, so they are destroyed along
        // with the room.
        for (int i = spawnedPowerups.Count - 1; i >= 0; --i)
        {
            Destroy(spawnedPowerups[i]);
        }

        spawnedPowerups.Clear();
    }

    #endregion

    #region Private implementation

    /// <summary>
    /// After a death restart, the items appear at full size immediately and the trigger delays are
    /// halved to 1.2 s and then 0.4 s. Otherwise the sequence waits 1.5 s, plus a dialog and 7 s
    /// more on level 2 of the first world, and then starts the 3 s item scaling. That scaling is
    /// started but not awaited, so the left trigger delay runs alongside it.
    /// </summary>
    private IEnumerator safeRoomIntroSequence()
    {
        float delayModifier = 1f;
        CampaignLevelController levelController = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();
        if (levelController.additionalLevelOptions != null && levelController.additionalLevelOptions.restartAfterDeath)
        {
            delayModifier = 0.5f;
            StartCoroutine(scaleUpItems(true));
        }
        else
        {
            if (levelController.currentLevelNumber == 2 && levelController.launchOptions.world == Singleton<GameManager>.SharedInstance.worldManager.worlds[0])
            {
                yield return new WaitForSeconds(ItemScalerDelay);

                SceneSingleton<DialogBox>.SharedSceneInstance.StartTextSequence(Localizer.SharedInstance.GetStringValue("Dialog.WarpSafeRoom.Intro"), true, null);

                yield return new WaitForSeconds(ItemScalerDialogDelay);
            }
            else
            {
                yield return new WaitForSeconds(ItemScalerDelay);
            }

            StartCoroutine(scaleUpItems(false));
        }

        yield return new WaitForSeconds(LeftTriggerScalerDelay * delayModifier);
        StartCoroutine(scaleUpLeftTrigger());

        yield return new WaitForSeconds(RightTriggerScalerDelay * delayModifier);
        StartCoroutine(scaleUpRightTrigger());
    }

    /// <summary>
    /// With skip set, the items jump straight to full size. Otherwise they ease from 0.1 to 1 over
    /// 3 s with SmoothStep, so at 1.5 s the scale is 0.55.
    /// </summary>
    private IEnumerator scaleUpItems(bool skip)
    {
        if (!skip)
        {
            yield return StartCoroutine(CoroutineUtilities.UpdateBasedCoroutine(ItemScalerDuration, delegate(float elapsedTime, float deltaTime)
            {
                float scale = Mathf.SmoothStep(ItemScalerStartingScale, 1f, elapsedTime / ItemScalerDuration);
                capsuleHealthScalerTransform.localScale = new Vector3(scale, scale, scale);
                capsulePresentScalerTransform.localScale = new Vector3(scale, scale, scale);
            }));
        }

        // Ensures exactly full scale whatever the last interpolated value was.
        capsuleHealthScalerTransform.localScale = Vector3.one;
        capsulePresentScalerTransform.localScale = Vector3.one;
    }

    private IEnumerator scaleUpLeftTrigger()
    {
        yield return StartCoroutine(CoroutineUtilities.UpdateBasedCoroutine(ItemScalerDuration, delegate(float elapsedTime, float deltaTime)
        {
            float scale = Mathf.SmoothStep(ItemScalerStartingScale, 1f, elapsedTime / ItemScalerDuration);
            leftTriggerScalerTransform.localScale = new Vector3(scale, scale, scale);
        }));

        leftTriggerScalerTransform.localScale = Vector3.one;
    }

    private IEnumerator scaleUpRightTrigger()
    {
        yield return StartCoroutine(CoroutineUtilities.UpdateBasedCoroutine(ItemScalerDuration, delegate(float elapsedTime, float deltaTime)
        {
            float scale = Mathf.SmoothStep(ItemScalerStartingScale, 1f, elapsedTime / ItemScalerDuration);
            rightTriggerScalerTransform.localScale = new Vector3(scale, scale, scale);
        }));

        rightTriggerScalerTransform.localScale = Vector3.one;
    }

    /// <summary>
    /// Returns the number of presents to spawn: the level's required crystals minus the gems
    /// already socketed, clamped to at least 1 and at most the requirement. Example: level 3 with
    /// minimumCrystalsPerLevel[1] = 3 and 1 socketed gem gives 2, while 5 socketed gems give 1.
    /// Levels beyond the last array entry use a requirement of 1.
    /// </summary>
    private int getNumberOfPresentsToSpawn()
    {
        CampaignLevelController campaignController = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();
        int currentLevelNumber = campaignController.currentLevelNumber;

        int requiredNumberOfGems, actualNumberOfGems;
        if (currentLevelNumber - 1 <= minimumCrystalsPerLevel.Length)
        {
            requiredNumberOfGems = minimumCrystalsPerLevel[currentLevelNumber - 2];
        }
        else
        {
            requiredNumberOfGems = 1;
        }

        if (campaignController.levelLoadProperties != null)
        {
            actualNumberOfGems = campaignController.levelLoadProperties.GetTotalNumberOfSocketedGems();
        }
        else
        {
            actualNumberOfGems = 0;
        }

        return Mathf.Clamp(requiredNumberOfGems - actualNumberOfGems, 1, requiredNumberOfGems);
    }

    /// <summary>
    /// The handler unsubscribes itself, so it acts once per capsule; the released item is then
    /// tracked until it poofs.
    /// </summary>
    private void capsuleDestroyedEventHandler(GameObject capsule, GameObject spawnedItem)
    {
        capsule.GetComponent<CapsuleController>().CapsuleDestroyedEvent -= capsuleDestroyedEventHandler;

        spawnedItem.GetComponent<PowerupController>().PoofEvent += poofEventHandler;
        spawnedPowerups.Add(spawnedItem);
    }

    private void poofEventHandler(GameObject powerup)
    {
        powerup.GetComponent<PowerupController>().PoofEvent -= poofEventHandler;
        spawnedPowerups.Remove(powerup);
    }

    #endregion

    #region IPlaceholderReplacementNotificationHandler

    /// <summary>
    /// Stores each warp trigger as it replaces its placeholder and subscribes to its button
    /// changes; only the right trigger is told that it is the right one.
    /// </summary>
    public void PlaceholderReplaced(GameObject placeholder, GameObject replacement)
    {
        if (placeholder == leftWarpTriggerPlaceholder)
        {
            leftWarpTrigger = replacement;
            leftWarpTrigger.GetComponent<WarpTriggerController>().WarpTriggerButtonStateChangedEvent += warpTriggerButtonStateChangedEventHandler;
        }
        else if (placeholder == rightWarpTriggerPlaceholder)
        {
            rightWarpTrigger = replacement;
            rightWarpTrigger.GetComponent<WarpTriggerController>().WarpTriggerButtonStateChangedEvent += warpTriggerButtonStateChangedEventHandler;
            rightWarpTrigger.GetComponent<WarpTriggerController>().SetAsRightTrigger();
        }
    }

    #endregion

    /// <summary>
    /// Acts only when both triggers report triggered at the same time. Unsubscribing from both
    /// makes the exit sequence run a single time.
    /// </summary>
    private void warpTriggerButtonStateChangedEventHandler()
    {
        WarpTriggerController leftController = leftWarpTrigger.GetComponent<WarpTriggerController>();
        WarpTriggerController rightController = rightWarpTrigger.GetComponent<WarpTriggerController>();

        if (leftController.triggered && rightController.triggered)
        {
            leftController.WarpTriggerButtonStateChangedEvent -= warpTriggerButtonStateChangedEventHandler;
            leftController.SetPermanentlyTriggered();

            rightController.WarpTriggerButtonStateChangedEvent -= warpTriggerButtonStateChangedEventHandler;
            rightController.SetPermanentlyTriggered();

            GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(CameraShakeAnimationType.Medium);

            Instantiate(activatedRainbowVisualsPrefab, GetComponent<Transform>().position, Quaternion.identity);

            StartCoroutine(CoroutineUtilities.UpdateBasedCoroutine(audioFadeOutDuration, delegate(float elapsedTime, float deltaTime)
            {
                audioLoop.volume = Mathf.Lerp(initialVolume, 0f, elapsedTime / audioFadeOutDuration);
            }));

            SceneSingleton<WorldMapController>.SharedSceneInstance.showDefaultGrid = false;

            // Local listeners are notified before the global event is raised.
            if (WarpTriggersTriggeredEvent != null)
            {
                WarpTriggersTriggeredEvent(this.gameObject);
            }

            EventManager.SharedInstance.Raise(new WarpSafeRoomExitTriggeredEvent());
        }
    }
}
