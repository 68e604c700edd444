/*
 * Runs the mission-complete screen: Setup stores launch options and results, fills the texts and
 * places the badge and enemy icons, then StartSequence plays a timed reveal coroutine. A jump or
 * Return press during the reveal swaps this object for a fresh copy from the prefab container, set
 * up and shown finished through SkipSequence. After the reveal, the same press starts the exit: an
 * optional modal, then a fade to the ending cutscene after the last world or to campaign select.
 * The gear icon comes in through the placeholder callback and must be set before the reveal or
 * skip touches it.
 */
using UnityEngine;
using System.Collections;
using System;

public class BossLevelMissionCompleteController : MonoBehaviour, IPlaceholderReplacementNotificationHandler
{
    /// <summary>
    /// Waits and tween lengths for the reveal, in seconds; without a new record the whole run takes
    /// about 0.75 + 0.35 + 0.5 + 0.7 + 1.2 + 0.5 + 0.7 + 1.1 = 5.8 s, and a record adds 0.45 s.
    /// </summary>
    private static readonly float SequenceStartDelay = 0.75f;
    private static readonly float MissionCompleteScaleInDuration = 0.35f;
    /// <summary>
    /// The label starts at this absolute scale and shrinks to whatever scale it was authored with;
    /// z stays 1.
    /// </summary>
    private static readonly Vector3 MissionCompleteInitialScale = new Vector3(15, 15, 1);

    private static readonly float ShowCampaignAndShipTitleDelay = 0.5f;

    private static readonly float ShowTimeCountDelay = 0.7f;
    private static readonly float TimeCountDuration = 1.2f;

    private static readonly float NewRecordShowDelay = 0.2f;
    private static readonly float NewRecordPostShowDelay = 0.25f;

    private static readonly float ShowFriendsAndEnemiesDelay = 0.5f;
    private static readonly float ShowGearIconsDelay = 0.7f;

    private static readonly float ContinuePromptDelay = 1.1f;

    /// <summary>
    /// World-space gaps between a text and its icon, used by the two icon-placement methods.
    /// </summary>
    private static readonly float BadgeIconOffset = 1f;
    private static readonly float EnemyIconOffset = 0.6f;

    private static readonly float FadeOutDuration = 2f;

    public GameObject gearIconPlaceholder;

    public Transform missionCompleteLabelTransform;
    public Transform enemyIconTransform;

    public GameObject missionCompleteLine;
    public GameObject shipBadgeIcon;
    public GameObject levelTitleContainer;
    public GameObject timeCountContainer;
    public GameObject newRecord;
    public GameObject friendsAndEnemiesContainer;
    public GameObject gearIconsContainer;
    public GameObject continuePromptContainer;

    public TextMesh campaignAndShipTextMesh;
    public TextMesh bossTimeTextMesh;
    public TextMesh campaignTimeTextMesh;
    public TextMesh totalMacGuffinsTextMesh;
    public TextMesh enemiesDestroyedTextMesh;

    public AudioClip[] musicTracks;
    public AudioSource audioTitleSparkles;
    public AudioSource audioNewLine;
    public AudioSource audioTimeCalculating;
    public AudioSource audioTimeNewRecord;
    public GameObject audioMacGuffinRegularPrefab;
    public GameObject audioMacGuffinNewPrefab;
    public GameObject audioMacGuffinTotalIncreasePrefab;

    public GameObject titleParticlesPrefab;
    public GameObject newMacGuffinParticlesPrefab;
    public GameObject macGuffinTotalIncreaseParticlesPrefab;
    public GameObject rankUpParticlesPrefab;

    public Material pinkShipBadge;
    public Material yellowShipBadge;
    public Material redShipBadge;

    public GameObject missionCompletePrefabContainer;

    public GameObject modalSkinOneButtonPrefab;

    private CampaignLaunchOptions launchOptions;
    private CampaignCompletionData campaignCompletionData;

    /// <summary>
    /// Set only by PlaceholderReplaced; SkipSequence and the reveal dereference it.
    /// </summary>
    private GameObject gearIcon;

    /// <summary>
    /// True while completionSequence runs; Update uses it to choose between skipping the reveal and
    /// leaving the screen.
    /// </summary>
    private bool animating;

    /// <summary>
    /// Set once leaving starts; it turns input polling off so a second press cannot open another
    /// modal or start another fade.
    /// </summary>
    private bool exiting;

    #region Polling

    /// <summary>
    /// Input is read only while not exiting.
    /// </summary>
    private bool canPollForInput
    {
        get
        {
            var normalInput = true;
            return normalInput && !exiting;
        }
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void Update()
    {
        if (canPollForInput) {
            // Either player's jump button or the Return key acts as both skip and continue.
            if (Controls.GetButtonDown("1P Jump") || Controls.GetButtonDown("2P Jump") || Input.GetKeyDown(KeyCode.Return)) {
                if (animating) {
                    // The copy is created at this object's position and is not given StartSequence
                    // here, so its animating stays false and its next press goes to exit handling.
                    var skippedSequence = Instantiate(missionCompletePrefabContainer.GetComponent<PrefabContainer>().prefab, transform.position, Quaternion.identity) as GameObject;
                    skippedSequence.GetComponent<BossLevelMissionCompleteController>().Setup(launchOptions, campaignCompletionData);
                    skippedSequence.GetComponent<BossLevelMissionCompleteController>().SkipSequence();

                    // This object is destroyed after handing the same launch options and results
                    // to the copy, and its running reveal coroutine stops with it.
                    Destroy(gameObject);
                } else {
                    exiting = true;

                    // A first completion of this world shows the world skin modal; the ship-badge
                    // check is then not reached, so at most one modal appears per exit.
                    if (!campaignCompletionData.worldPreviouslyCompleted) {
                        var modal = Singleton<ModalManager>.SharedInstance.ShowCustomModal(modalSkinOneButtonPrefab, gameObject, string.Empty, string.Empty, string.Empty, true) as ModalSkinController;
                        modal.DismissModalEvent += dismissModalEventHandler;
                        modal.ShowLevelSkin(launchOptions.world);
                    } else if (!campaignCompletionData.previouslyUnlockedShipBadges && SaveDataManager.SharedInstance.currentSaveSlot.campaignData.GetWorldData(launchOptions.world.prefix, false).TotalNumberOfShipBadges() >= Singleton<GameManager>.SharedInstance.shipManager.NumberOfShipsThatAwardBadges()) {
                        var modal = Singleton<ModalManager>.SharedInstance.ShowCustomModal(modalSkinOneButtonPrefab, gameObject, string.Empty, string.Empty, string.Empty, true) as ModalSkinController;
                        modal.DismissModalEvent += dismissModalEventHandler;
                        modal.ShowRobotSkin();
                    } else {
                        // With no modal to show, leaving begins at once.
                        endMissionComplete();
                    }
                }
            }
        }
    }

    #endregion

    #region Setup

    /// <summary>
    /// Must run before StartSequence or SkipSequence, since both read the stored completion data
    /// and rely on the texts it fills.
    /// </summary>
    public void Setup(CampaignLaunchOptions launchOptions, CampaignCompletionData campaignCompletionData)
    {
        this.launchOptions = launchOptions;
        this.campaignCompletionData = campaignCompletionData;

        // An optional background is created at the world origin; it is not parented or tracked
        // here.
        if (campaignCompletionData.backgroundPrefab != null) {
            Instantiate(campaignCompletionData.backgroundPrefab, Vector3.zero, Quaternion.identity);
        }

        presequenceSetup();
    }

    #endregion

    #region Sequence Control

    /// <summary>
    /// Fills the static parts of the screen; the boss time is left to the reveal or to
    /// SkipSequence.
    /// </summary>
    private void presequenceSetup()
    {
        string difficultyString = null;

        if (launchOptions.difficulty == GameDifficulty.Easy) {
            difficultyString = Localizer.SharedInstance.GetStringValue("GUI.Difficulty.Easy");
        } else {
            difficultyString = Localizer.SharedInstance.GetStringValue("GUI.Difficulty.Normal");
        }

        // Title reads world / difficulty / ship; any difficulty other than Easy is shown as
        // Normal.
        campaignAndShipTextMesh.text = string.Format("{0} / {1} / {2}",
                                                     Localizer.SharedInstance.GetStringValue(launchOptions.world.displayNameKey),
                                                     difficultyString,
                                                     Localizer.SharedInstance.GetStringValue(launchOptions.ship.displayNameKey));

        // The ship badge is shown only for runs started from level 1 and only for the three ships
        // with a badge material; other ships leave the icon as authored.
        if (launchOptions.startLevelNumber == 1) {
            Material shipBadgeMaterial = null;

            if (launchOptions.ship.id == ShipManager.DefaultShipID) {
                shipBadgeMaterial = pinkShipBadge;
            } else if (launchOptions.ship.id == ShipManager.DivorcedShipID) {
                shipBadgeMaterial = yellowShipBadge;
            } else if (launchOptions.ship.id == ShipManager.RotatingShipID) {
                shipBadgeMaterial = redShipBadge;
            }

            if (shipBadgeMaterial != null) {
                shipBadgeIcon.SetActive(true);

                shipBadgeIcon.GetComponent<Renderer>().material = shipBadgeMaterial;

                setupShipBadgeIconPosition();
            }
        }

        // Example: a campaign time of 4000 s shows as 66:40.
        campaignTimeTextMesh.text = convertToMinutesSeconds((float)campaignCompletionData.campaignTime);

        totalMacGuffinsTextMesh.text = campaignCompletionData.totalMacGuffinsAcquired.ToString();
        enemiesDestroyedTextMesh.text = campaignCompletionData.totalEnemiesDefeated.ToString();
        setupEnemyIconPosition();
    }

    private void setupShipBadgeIconPosition()
    {
        var iconPosition = shipBadgeIcon.transform.position;

        // Puts the badge left of the title: the title's x minus half its rendered width minus 1
        // unit. Example: title at x 0 with half-width 3 puts the badge at x -4.
        iconPosition.x = campaignAndShipTextMesh.transform.position.x - campaignAndShipTextMesh.GetComponent<Renderer>().bounds.extents.x - BadgeIconOffset;

        shipBadgeIcon.transform.position = iconPosition;
    }

    private void setupEnemyIconPosition()
    {
        var enemiesRenderer = enemiesDestroyedTextMesh.GetComponent<Renderer>();

        var iconPosition = enemyIconTransform.position;

        // The icon goes right of the enemy count: text x plus the text's full rendered width plus
        // half the icon width plus 0.6. Example: text at 2, half-width 1.5, icon half-width 0.25
        // gives 2 + 3 + 0.25 + 0.6 = 5.85.
        iconPosition.x = enemiesDestroyedTextMesh.transform.position.x + enemiesRenderer.bounds.extents.x * 2f + enemyIconTransform.GetComponent<Renderer>().bounds.extents.x + EnemyIconOffset;

        enemyIconTransform.position = iconPosition;
    }

    /// <summary>
    /// Shows the end state of the reveal on an instance that skipped it: the final boss time, the
    /// record marker if earned, and a white gear icon with its particles, without the timed waits.
    /// </summary>
    public void SkipSequence()
    {
        audioNewLine.Play();

        bossTimeTextMesh.text = convertToMinutesSeconds((float)campaignCompletionData.bossTime);

        if (campaignCompletionData.bossTimeIsNewRecord) {
            newRecord.SetActive(true);
        }

        // Sets the colour directly instead of animating it, so the gear is white at once.
        gearIcon.GetComponent<MissionCompleteGearIconController>().iconColor = MissionCompleteGearIconController.IconColor.White;

        var gearIconTransform = gearIcon.GetComponent<Transform>();

        var particles = Instantiate(newMacGuffinParticlesPrefab, gearIconTransform.position, Quaternion.identity) as GameObject;
        // Particles are parented to the gear icon so they follow it.
        particles.GetComponent<Transform>().parent = gearIconTransform;
    }

    public void StartSequence()
    {
        StartCoroutine(completionSequence());
    }

    /// <summary>
    /// Reveals each part in a fixed order, each step waiting on the previous one; animating
    /// brackets the whole run so a press anywhere inside it takes the skip path.
    /// </summary>
    IEnumerator completionSequence()
    {
        animating = true;

        // The label's renderer is disabled rather than its object deactivated, so its transform
        // can still be read and scaled.
        missionCompleteLabelTransform.GetComponent<Renderer>().enabled = false;
        missionCompleteLine.SetActive(false);
        levelTitleContainer.SetActive(false);
        timeCountContainer.SetActive(false);
        friendsAndEnemiesContainer.SetActive(false);
        gearIconsContainer.SetActive(false);
        continuePromptContainer.SetActive(false);

        yield return new WaitForSeconds(SequenceStartDelay);

        missionCompleteLabelTransform.GetComponent<Renderer>().enabled = true;

        // The authored scale must be read before it is replaced by the start scale, or the tween
        // would have nothing to shrink to.
        var finalScale = missionCompleteLabelTransform.localScale;

        missionCompleteLabelTransform.localScale = MissionCompleteInitialScale;

        yield return StartCoroutine(CoroutineUtilities.UpdateBasedCoroutine(MissionCompleteScaleInDuration, (elapsedTime, deltaTime) => {
            missionCompleteLabelTransform.localScale = Vector3.Lerp(MissionCompleteInitialScale, finalScale, elapsedTime / MissionCompleteScaleInDuration);
        }));

        // Set outright after the tween so the label lands exactly on its authored scale even if
        // the last update fell short of the full duration.
        missionCompleteLabelTransform.localScale = finalScale;

        Instantiate(titleParticlesPrefab, missionCompleteLabelTransform.position, Quaternion.identity);
        audioTitleSparkles.Play();

        missionCompleteLine.SetActive(true);

        yield return new WaitForSeconds(ShowCampaignAndShipTitleDelay);

        levelTitleContainer.SetActive(true);

        audioNewLine.Play();

        yield return new WaitForSeconds(ShowTimeCountDelay);

        timeCountContainer.SetActive(true);
        audioNewLine.Play();
        audioTimeCalculating.Play();

        // Counts the boss time up from zero; example: a 400 s boss time shows 3:20 at 0.6 s into
        // the 1.2 s count.
        yield return StartCoroutine(CoroutineUtilities.UpdateBasedCoroutine(TimeCountDuration, (elapsedTime, deltaTime) => {
            var currentTime = Mathf.Lerp(0f, (float)campaignCompletionData.bossTime, elapsedTime / TimeCountDuration);

            bossTimeTextMesh.text = convertToMinutesSeconds(currentTime);
        }));

        // Written outright so the display matches the stored time exactly once the count ends.
        bossTimeTextMesh.text = convertToMinutesSeconds((float)campaignCompletionData.bossTime);

        audioTimeCalculating.Stop();

        // The record marker adds its own 0.2 s and 0.25 s waits only when the boss time is a new
        // record.
        if (campaignCompletionData.bossTimeIsNewRecord) {
            yield return new WaitForSeconds(NewRecordShowDelay);

            newRecord.SetActive(true);
            newRecord.GetComponent<Animation>().Play();

            audioTimeNewRecord.Play();

            yield return new WaitForSeconds(NewRecordPostShowDelay);
        }

        yield return new WaitForSeconds(ShowFriendsAndEnemiesDelay);

        friendsAndEnemiesContainer.SetActive(true);
        audioNewLine.Play();

        yield return new WaitForSeconds(ShowGearIconsDelay);

        gearIconsContainer.SetActive(true);
        audioNewLine.Play();

        // The gear icon plays its white colour animation; this coroutine does not wait for it.
        gearIcon.GetComponent<MissionCompleteGearIconController>().AnimateIconColor(MissionCompleteGearIconController.IconColor.White);

        var iconTransform = gearIcon.GetComponent<Transform>();

        Instantiate(audioMacGuffinNewPrefab, iconTransform.position, Quaternion.identity);
        var particles = Instantiate(newMacGuffinParticlesPrefab, iconTransform.position, Quaternion.identity) as GameObject;
        particles.GetComponent<Transform>().parent = iconTransform;

        yield return new WaitForSeconds(ContinuePromptDelay);

        continuePromptContainer.SetActive(true);

        // From here a press takes the exit path in Update instead of the skip path.
        animating = false;
    }

    private void endMissionComplete()
    {
        // Finds the finished world's position in the world list; a match with the last index sends
        // the player to the ending cutscene.
        var levelIndex = Array.IndexOf(Singleton<GameManager>.SharedInstance.worldManager.worlds, launchOptions.world);

        if (levelIndex == Singleton<GameManager>.SharedInstance.worldManager.worlds.Length - 1) {
            startEndingCutscene();
        } else {
            startCampaignSelect();
        }
    }

    private void startEndingCutscene()
    {
        Singleton<GameManager>.SharedInstance.FadeOutToScreen(FadeOutDuration, false, () => {
            Singleton<GameManager>.SharedInstance.StartEndingCutscene();
        });
    }

    private void startCampaignSelect()
    {
        var selectedWorld = Array.IndexOf(Singleton<GameManager>.SharedInstance.worldManager.worlds, launchOptions.world);
        // A world missing from the list counts as index 0.
        if (selectedWorld == -1) {
            selectedWorld = 0;
        }

        Singleton<GameManager>.SharedInstance.FadeOutToScreen(FadeOutDuration, false, () => {
            // Passes the world index plus one, e.g. index 1 gives 2, together with the difficulty
            // and whether this was the world's first completion.
            Singleton<GameManager>.SharedInstance.StartCampaignSelectMenu(true, selectedWorld + 1, launchOptions.difficulty, false, !campaignCompletionData.worldPreviouslyCompleted);
        });
    }

    #endregion

    #region Prefab Container Replacement Callback

    /// <summary>
    /// Keeps the spawned object that replaced the gear icon placeholder; other placeholders are
    /// ignored.
    /// </summary>
    public void PlaceholderReplaced(GameObject placeholder, GameObject replacement)
    {
        if (placeholder == gearIconPlaceholder) {
            gearIcon = replacement;
        }
    }

    #endregion

    #region Utility

    #region Time Conversion

    /// <summary>
    /// Truncates to whole seconds, then splits into minutes and a two-digit seconds field; example:
    /// 125.7 gives 2:05, 59.9 gives 0:59.
    /// </summary>
    private string convertToMinutesSeconds(float levelTime)
    {
        return ((int)levelTime / 60).ToString() + ":" + ((int)levelTime % 60).ToString("D2");
    }

    #endregion

    #endregion

    #region Callbacks

    void dismissModalEventHandler(GameObject sender, DismissModalEventArgs eventArgs)
    {
        var modal = sender.GetComponent<ModalController>();
        // Removes itself from the dismissed modal before moving on, so the handler runs once per
        // modal.
        modal.DismissModalEvent -= dismissModalEventHandler;

        endMissionComplete();
    }

    #endregion
}
