/*
 * Runs the end-of-level results screen: level title, completion time, collected icons, MacGuffin
 * total and rank. PlaceholderReplaced must already have received the icon and rank bar
 * replacements, because Setup reads them at once in presequenceSetup to show the previous results.
 * StartSequence then animates from those previous values to the new ones, while SkipSequence jumps
 * straight to the final state. In Update, a press during the animation spawns a fresh copy from
 * missionCompletePrefabContainer and skips it. After the animation, a press either opens the
 * store, when the rank allows more upgrades than are unlocked, or starts the next level.
 */
#region Using Statements
using UnityEngine;
using System.Collections;
using System;
#endregion

public class NormalLevelMissionCompleteController : MonoBehaviour, IPlaceholderReplacementNotificationHandler
{	
	private CampaignLaunchOptions launchOptions;
	private int currentLevelNumber;
	private CampaignLevelLoadProperties loadProperties;
	private LevelCompletionData levelCompletionData;
	
	/// <summary>
	/// Size of each icon array. presequenceSetup treats previous-best slots 0 to 4 as regular icons
	/// and slots 5 to 9 as bonus icons.
	/// </summary>
	private const int NumberOfIcons = 5;
	/// <summary>
	/// The delays and durations below are in seconds and set the pacing of completionSequence.
	/// </summary>
	private const float SequenceStartDelay = 0.75f;
	private const float MissionCompleteScaleInDuration = 0.35f;
	/// <summary>
	/// The title label starts at this scale and shrinks to its authored scale over
	/// MissionCompleteScaleInDuration.
	/// </summary>
	private static readonly Vector3 MissionCompleteInitialScale = new Vector3(15f, 15f, 1f);
	private const float ShowLevelTitleDelay = 0.5f;
	private const float ShowTimeCountDelay = 0.7f;
	private const float TimeCountDuration = 1.2f;
	private const float NewRecordShowDelay = 0.2f;
	private const float NewRecordPostShowDelay = 0.25f;
	private const float ShowIconsDelay = 0.5f;
	private const float CountMacGuffinsDelay = 0.25f;
	private const float DelayBetweenIcons = 0.15f;
	private const float ShowTotalMacGuffinsDelay = 0.4f;
	private const float IncrementTotalMacGuffinsDelay = 0.5f;
	private const float DelayBetweenIncrementingTotalMacGuffins = 0.15f;
	private const float ContinuePromptDelay = 1.1f;
	/// <summary>
	/// Font size used for the rank and next-upgrade labels in Russian and Italian.
	/// </summary>
	private const int SmallerRankFontSize = 30;
	
	/// <summary>
	/// Each placeholder's index in this array decides which slot of macGuffinsRescuedIcons its
	/// replacement fills. The bonus arrays pair up the same way.
	/// </summary>
	public GameObject[] macGuffinsRescuedIconPlaceholders;
	private GameObject[] macGuffinsRescuedIcons = new GameObject[NumberOfIcons];
	public GameObject[] bonusMacGuffinsIconPlaceholders;
	private GameObject[] bonusMacGuffinsIcons = new GameObject[NumberOfIcons];
	public GameObject totalMacGuffinsIconPlaceholder;
	
	public GameObject nextUpgradeMacGuffinIconPlaceholder;
	public GameObject rankProgressBarPlaceholder;
	public Transform missionCompleteLabelTransform;
	public GameObject missionCompleteLine;
	public GameObject levelTitleContainer;
	public GameObject timeCountContainer;
	public GameObject newRecord;
	public GameObject iconsContainer;
	public GameObject totalMacGuffinsContainer;
	public GameObject continuePromptContainer;
	
	public TextMesh levelTitleTextMesh;
	public TextMesh completionTimeTextMesh;
	public TextMesh totalMacGuffinsTextMesh;
	public TextMesh rankTextMesh;
	public TextMesh nextUpgradeLabelTextMesh;
	public TextMesh nextUpgradeTextMesh;
	
	private RankProgressBarController rankProgressBarController;
	
	public Transform rainbowPlaceholderTransform;
	public GameObject rainbowPrefab;
	public GameObject missionCompletePrefabContainer;
	
	/// <summary>
	/// True while completionSequence runs, so Update treats a press as a skip instead of an exit.
	/// </summary>
	private bool animating;
	/// <summary>
	/// Set by the first exit press, so later presses are ignored through canPollForInput.
	/// </summary>
	private bool exiting;
	
	public AudioClip[] musicTracks;
	
	public AudioSource audioTitleSparkles;
	public AudioSource audioNewLine;
	public AudioSource audioTimeCalculating;
	public AudioSource audioTimeNewRecord;
	public AudioSource audioRankUp;
	public GameObject audioMacGuffinRegularPrefab;
	public GameObject audioMacGuffinNewPrefab;
	public GameObject audioMacGuffinTotalIncreasePrefab;
	
	public GameObject titleParticlesPrefab;
	public GameObject newMacGuffinParticlesPrefab;
	public GameObject macGuffinTotalIncreaseParticlesPrefab;
	public GameObject rankUpParticlesPrefab;
	
	public GameObject storeMenuControllerPrefab;

	void OnEnable()
	{
	}
	
	void OnDisable()
	{
	}

	void Update()
	{
		if (canPollForInput)
		{
			if ((Controls.GetButtonDown("1P Jump")) ||
			    (Controls.GetButtonDown("2P Jump")) ||
			    (Input.GetKeyDown(KeyCode.Return)))
			{
				// The new copy starts from the prefab's unaltered state, so the partly played
				// animation on this object is discarded rather than unwound.
				if (animating)
				{
					GameObject newMissionCompleteGO = Instantiate(missionCompletePrefabContainer.GetComponent<PrefabContainer>().prefab, transform.position, Quaternion.identity) as GameObject;
					newMissionCompleteGO.GetComponent<NormalLevelMissionCompleteController>().Setup(launchOptions, currentLevelNumber, loadProperties, levelCompletionData);
					
					newMissionCompleteGO.GetComponent<NormalLevelMissionCompleteController>().SkipSequence();
					
					// This object is destroyed once the copy is set up, which leaves only the
					// finished screen.
					Destroy(gameObject);
				}
				else
				{
					exiting = true;
					int numberOfUpgradesUnlocked = SaveDataManager.SharedInstance.currentSaveSlot.globalData.selectedUpgrades.GetNumberOfUpgradesUnlocked();
					UpgradeManager.Rank currentRank = UpgradeManager.GetRank(SaveDataManager.SharedInstance.currentSaveSlot.GetMaximumNumberOfMacGuffinsCollected());
					// The rank's integer value is compared with the number of unlocked upgrades.
					// The store opens only when fewer upgrades are unlocked than that value;
					// otherwise the next level starts directly.
					if (numberOfUpgradesUnlocked < (int)currentRank)
					{
						GameObject storeMenuControllerGO = Instantiate<GameObject>(storeMenuControllerPrefab);
						StoreMenuController storeMenuController = storeMenuControllerGO.GetComponent<StoreMenuController>();
						storeMenuController.LaunchStore(launchOptions, currentLevelNumber + 1, loadProperties);
						
						Destroy(gameObject);
					}
					else
					{
						GameManager.SharedInstance.StartCampaignLevel(launchOptions, currentLevelNumber + 1, loadProperties);
					}
				}
			}
		}
	}
	
	private bool canPollForInput
	{
		get
		{
			// Starts true and is and-ed with each blocking condition; exiting is the only one.
			bool returnValue = true;
			returnValue &= !exiting;
			return returnValue;
		}
	}
	
	/// <summary>
	/// Must run before StartSequence or SkipSequence, because both read the stored completion data.
	/// </summary>
	public void Setup(CampaignLaunchOptions launchOptions, int currentLevelNumber, CampaignLevelLoadProperties loadProperties, LevelCompletionData levelCompletionData)
	{
		this.launchOptions = launchOptions;
		this.currentLevelNumber = currentLevelNumber;
		this.loadProperties = loadProperties;
		this.levelCompletionData = levelCompletionData;
		
		presequenceSetup();
	}
	
	private void presequenceSetup()
	{
		// Level numbers are one-based, so level 3 reads levels[2]. The title is the world name,
		// the number, a colon and the subtitle.
		levelTitleTextMesh.text = string.Format("{0} {1}: {2}", Localizer.SharedInstance.GetStringValue(launchOptions.world.displayNameKey), currentLevelNumber, Localizer.SharedInstance.GetStringValue(launchOptions.world.levels[currentLevelNumber - 1].levelSubtitleKey));
		
		// Not the prettiest way of determining whether to show macguffins as previously collected, but whatever.
		for (int i = 0; i < levelCompletionData.previousBestNumberOfMacGuffinsCollectedInLevel; i++)
		{
			// Example: a previous best of 7 greys all five regular icons and bonus icons 0 and 1.
			// Counts above 10 mark nothing more.
			if (i < 5)
			{
				macGuffinsRescuedIcons[i].GetComponent<MissionCompleteMacGuffinIconController>().iconColor = MissionCompleteMacGuffinIconController.IconColor.Grey;
			}
			else if (i < 10)
			{
				bonusMacGuffinsIcons[i - 5].GetComponent<MissionCompleteMacGuffinIconController>().iconColor = MissionCompleteMacGuffinIconController.IconColor.Grey;
			}
		}
		
		// The total, rank, next-upgrade count and bar start at the previous values, so the
		// sequence can count up from them.
		totalMacGuffinsTextMesh.text = levelCompletionData.previousTotalMacGuffins.ToString();
		UpgradeManager.Rank currentRank = UpgradeManager.GetRank(levelCompletionData.previousTotalMacGuffins);
		rankTextMesh.text = String.Format(Localizer.SharedInstance.GetStringValue("GUI.MissionComplete.Rank"), UpgradeManager.GetRankString(currentRank));
		updateNextUpgradeTextMesh(currentRank);
		
		// Passing false here makes an exact rank threshold show as an empty bar.
		rankProgressBarController.SetProgress(levelCompletionData.previousTotalMacGuffins, false);
		
		Language language = Localizer.SharedInstance.currentLanguage;
		// These two languages get the smaller font on the rank and next-upgrade labels.
		if ((language == Language.ru_ru) ||
		    (language == Language.it_it))
		{
			rankTextMesh.fontSize = nextUpgradeLabelTextMesh.fontSize = SmallerRankFontSize;
		}
	}
	
	/// <summary>
	/// Puts every element in its end state at once. It leaves animating false, so the next press
	/// exits.
	/// </summary>
	public void SkipSequence()
	{
		audioNewLine.Play();
		
		// completionTime is cast to float here, and convertToMinutesSeconds later drops its
		// fractional seconds.
		completionTimeTextMesh.text = convertToMinutesSeconds((float)levelCompletionData.completionTime);
		if (levelCompletionData.completionTimeIsNewBest)
		{
			newRecord.SetActive(true);
		}
		
		int macGuffinCount = 0;
		// Every regular icon turns white, and particles go only on icons past the previous best.
		foreach (GameObject icon in macGuffinsRescuedIcons)
		{
			macGuffinCount++;
			
			icon.GetComponent<MissionCompleteMacGuffinIconController>().iconColor = MissionCompleteMacGuffinIconController.IconColor.White;
			if (macGuffinCount > levelCompletionData.previousBestNumberOfMacGuffinsCollectedInLevel)
			{
				Transform iconTransform = icon.GetComponent<Transform>();
				GameObject particles = Instantiate(newMacGuffinParticlesPrefab, iconTransform.position, Quaternion.identity) as GameObject;
				particles.GetComponent<Transform>().parent = iconTransform;
			}
		}
		
		// The collected count minus the five regular icons, capped at five; zero or a negative
		// value lights no bonus icons. Example: with a previous best of 6 and 8 collected, bonus
		// icons 0 to 2 light up. Icons 1 and 2 get particles because their running counts, 7 and
		// 8, exceed 6.
		int numberOfBonusMacGuffins = Mathf.Min(levelCompletionData.numberOfMacGuffinsCollectedInLevel - 5, 5);
		for (int i = 0; i < numberOfBonusMacGuffins; i++)
		{
			macGuffinCount++;
			bonusMacGuffinsIcons[i].GetComponent<MissionCompleteMacGuffinIconController>().iconColor = MissionCompleteMacGuffinIconController.IconColor.White;
			if (macGuffinCount > levelCompletionData.previousBestNumberOfMacGuffinsCollectedInLevel)
			{
				Transform iconTransform = bonusMacGuffinsIcons[i].GetComponent<Transform>();
				GameObject particles = Instantiate(newMacGuffinParticlesPrefab, iconTransform.position, Quaternion.identity) as GameObject;
				particles.GetComponent<Transform>().parent = iconTransform;
			}
		}
		
		// Only collection beyond the previous best adds to the total. Example: a previous total of
		// 40, a best of 6 and 8 now gives 42, while a lower count adds nothing.
		int numberOfExtraMacGuffinsCollected = Mathf.Max(0, levelCompletionData.numberOfMacGuffinsCollectedInLevel - levelCompletionData.previousBestNumberOfMacGuffinsCollectedInLevel);
		totalMacGuffinsTextMesh.text = (levelCompletionData.previousTotalMacGuffins + numberOfExtraMacGuffinsCollected).ToString();
		if (levelCompletionData.numberOfMacGuffinsCollectedInLevel > levelCompletionData.previousBestNumberOfMacGuffinsCollectedInLevel)
		{
			GameObject particles = Instantiate(macGuffinTotalIncreaseParticlesPrefab, totalMacGuffinsTextMesh.GetComponent<Transform>().position, Quaternion.identity) as GameObject;
			particles.GetComponent<Transform>().parent = totalMacGuffinsTextMesh.GetComponent<Transform>();
		}
		
		UpgradeManager.Rank oldRank = UpgradeManager.GetRank(levelCompletionData.previousTotalMacGuffins);
		UpgradeManager.Rank newRank = UpgradeManager.GetRank(levelCompletionData.previousTotalMacGuffins + numberOfExtraMacGuffinsCollected);
		// Rank-up particles appear only when the credited MacGuffins cross into a different rank.
		if (newRank != oldRank)
		{
			GameObject particles = Instantiate(rankUpParticlesPrefab, rankProgressBarController.GetComponent<Transform>().position, Quaternion.identity) as GameObject;
			particles.transform.parent = rankProgressBarController.transform;
		}
		rankTextMesh.text = String.Format(Localizer.SharedInstance.GetStringValue("GUI.MissionComplete.Rank"), UpgradeManager.GetRankString(newRank));
		updateNextUpgradeTextMesh(newRank);
		// Passing true makes landing exactly on a new rank's threshold show a full bar.
		rankProgressBarController.SetProgress(levelCompletionData.previousTotalMacGuffins + numberOfExtraMacGuffinsCollected, true);
	}
	
	public void StartSequence()
	{
		StartCoroutine(completionSequence());
	}
	
	private IEnumerator completionSequence()
	{
		// Cleared only at the end, so any press before then goes through the skip branch in
		// Update.
		animating = true;
		
		// Reset visibility of elements.
		missionCompleteLabelTransform.GetComponent<Renderer>().enabled = false;
		missionCompleteLine.SetActive(false);
		levelTitleContainer.SetActive(false);
		timeCountContainer.SetActive(false);
		iconsContainer.SetActive(false);
		totalMacGuffinsContainer.SetActive(false);
		continuePromptContainer.SetActive(false);
		
		yield return new WaitForSeconds(SequenceStartDelay);
		
		missionCompleteLabelTransform.GetComponent<Renderer>().enabled = true;
		// The authored scale is read before it is overwritten, so the label can shrink back to it.
		Vector3 missionCompleteFinalScale = missionCompleteLabelTransform.localScale;
		missionCompleteLabelTransform.localScale = MissionCompleteInitialScale;
		// The delegate gets the elapsed time, and dividing by the duration gives the 0 to 1
		// fraction for the lerp.
		yield return StartCoroutine(CoroutineUtilities.UpdateBasedCoroutine(MissionCompleteScaleInDuration, delegate(float elapsedTime, float deltaTime)
		{
			missionCompleteLabelTransform.localScale = Vector3.Lerp(MissionCompleteInitialScale, missionCompleteFinalScale, elapsedTime/MissionCompleteScaleInDuration);
		}));
		// Set again afterwards so the label ends exactly at its final scale, whatever the last
		// elapsed value was.
		missionCompleteLabelTransform.localScale = missionCompleteFinalScale;
		
		Instantiate(titleParticlesPrefab, missionCompleteLabelTransform.position, Quaternion.identity);
		
		audioTitleSparkles.Play();
		
		missionCompleteLine.SetActive(true);
		
		yield return new WaitForSeconds(ShowLevelTitleDelay);
		
		levelTitleContainer.SetActive(true);
		audioNewLine.Play();
		
		yield return new WaitForSeconds(ShowTimeCountDelay);
		
		timeCountContainer.SetActive(true);
		audioNewLine.Play();
		audioTimeCalculating.Play();
		yield return StartCoroutine(CoroutineUtilities.UpdateBasedCoroutine(TimeCountDuration, delegate(float elapsedTime, float deltaTime)
		{
			// Counts the shown time up from zero to the completion time over TimeCountDuration.
			float time = Mathf.Lerp(0f, (float)levelCompletionData.completionTime, elapsedTime/TimeCountDuration);
			completionTimeTextMesh.text = convertToMinutesSeconds(time);
		}));
		audioTimeCalculating.Stop();
		
		// This branch adds its two delays only when a best time was set.
		if (levelCompletionData.completionTimeIsNewBest)
		{
			yield return new WaitForSeconds(NewRecordShowDelay);
			
			newRecord.SetActive(true);
			newRecord.GetComponent<Animation>().Play();
			audioTimeNewRecord.Play();
			
			yield return new WaitForSeconds(NewRecordPostShowDelay);
		}
		
		yield return new WaitForSeconds(ShowIconsDelay);
		
		iconsContainer.SetActive(true);
		audioNewLine.Play();
		
		yield return new WaitForSeconds(CountMacGuffinsDelay);
		
		int levelMacGuffinsCount = 0;
		// Follows the same icon rules as SkipSequence, but the icons animate one at a time. Icons
		// past the previous best get the new-MacGuffin sound and particles, the others get the
		// regular sound, and DelayBetweenIcons separates each icon from the next.
		foreach (GameObject icon in macGuffinsRescuedIcons)
		{
			levelMacGuffinsCount++;
			
			icon.GetComponent<MissionCompleteMacGuffinIconController>().AnimateIconColor(MissionCompleteMacGuffinIconController.IconColor.White);
			
			if (levelMacGuffinsCount > levelCompletionData.previousBestNumberOfMacGuffinsCollectedInLevel)
			{
				Transform iconTransform = icon.GetComponent<Transform>();
				Instantiate(audioMacGuffinNewPrefab, iconTransform.position, Quaternion.identity);
				
				GameObject particles = Instantiate(newMacGuffinParticlesPrefab, iconTransform.position, Quaternion.identity) as GameObject;
				particles.GetComponent<Transform>().parent = iconTransform;
			}
			else
			{
				Instantiate(audioMacGuffinRegularPrefab, icon.GetComponent<Transform>().position, Quaternion.identity);
			}
			
			yield return new WaitForSeconds(DelayBetweenIcons);
		}
		
		// The bonus count is computed the same way as in SkipSequence.
		int numberOfBonusMacGuffins = Mathf.Min(levelCompletionData.numberOfMacGuffinsCollectedInLevel - 5, 5);
		for (int i = 0; i < numberOfBonusMacGuffins; i++)
		{
			levelMacGuffinsCount++;
			
			bonusMacGuffinsIcons[i].GetComponent<MissionCompleteMacGuffinIconController>().AnimateIconColor(MissionCompleteMacGuffinIconController.IconColor.White);
			
			if (levelMacGuffinsCount > levelCompletionData.previousBestNumberOfMacGuffinsCollectedInLevel)
			{
				Transform iconTransform = bonusMacGuffinsIcons[i].GetComponent<Transform>();
				Instantiate(audioMacGuffinNewPrefab, iconTransform.position, Quaternion.identity);
				
				GameObject particles = Instantiate(newMacGuffinParticlesPrefab, iconTransform.position, Quaternion.identity) as GameObject;
				particles.GetComponent<Transform>().parent = iconTransform;
			}
			else
			{
				Instantiate(audioMacGuffinRegularPrefab, bonusMacGuffinsIcons[i].GetComponent<Transform>().position, Quaternion.identity);
			}
			
			yield return new WaitForSeconds(DelayBetweenIcons);
		}
		
		yield return new WaitForSeconds(ShowTotalMacGuffinsDelay);
		
		totalMacGuffinsContainer.SetActive(true);
		audioNewLine.Play();
		
		// The total counts up only when the level beat its previous best; otherwise it stays at
		// the previous total.
		if (levelCompletionData.numberOfMacGuffinsCollectedInLevel > levelCompletionData.previousBestNumberOfMacGuffinsCollectedInLevel)
		{
			yield return new WaitForSeconds(IncrementTotalMacGuffinsDelay);
			
			int currentTotalMacGuffinsCount = levelCompletionData.previousTotalMacGuffins;
			// Example: a previous total of 40, a best of 6 and 8 now ticks the total to 41 and
			// then to 42, DelayBetweenIncrementingTotalMacGuffins apart.
			int numberOfExtraMacGuffinsToCredit = (levelCompletionData.numberOfMacGuffinsCollectedInLevel - levelCompletionData.previousBestNumberOfMacGuffinsCollectedInLevel);
			GameObject macGuffinTotalIncreaseParticles = Instantiate(macGuffinTotalIncreaseParticlesPrefab, totalMacGuffinsTextMesh.GetComponent<Transform>().position, Quaternion.identity) as GameObject;
			macGuffinTotalIncreaseParticles.transform.parent = totalMacGuffinsTextMesh.transform;
			UpgradeManager.Rank previousRank = UpgradeManager.GetRank(currentTotalMacGuffinsCount);
			for (int i = 0; i < numberOfExtraMacGuffinsToCredit; i++)
			{
				currentTotalMacGuffinsCount++;
				totalMacGuffinsTextMesh.text = currentTotalMacGuffinsCount.ToString();
				
				Instantiate(audioMacGuffinTotalIncreasePrefab, totalMacGuffinsTextMesh.GetComponent<Transform>().position, Quaternion.identity);
				
				UpgradeManager.Rank currentRank = UpgradeManager.GetRank(currentTotalMacGuffinsCount);
				rankTextMesh.text = String.Format(Localizer.SharedInstance.GetStringValue("GUI.MissionComplete.Rank"), UpgradeManager.GetRankString(currentRank));
				// Compares with the rank from the step before, so the rank-up effects fire once,
				// on the increment that crosses a threshold.
				if (currentRank != previousRank)
				{
					GameObject rankUpParticles = Instantiate(rankUpParticlesPrefab, rankProgressBarController.GetComponent<Transform>().position, Quaternion.identity) as GameObject;
					rankUpParticles.transform.parent = rankProgressBarController.transform;
					
					audioTimeNewRecord.Play();
					audioRankUp.Play();
				}
				previousRank = currentRank;
				
				updateNextUpgradeTextMesh(currentRank);
				rankProgressBarController.SetProgress(currentTotalMacGuffinsCount, true);
				yield return new WaitForSeconds(DelayBetweenIncrementingTotalMacGuffins);
			}
		}
		
		yield return new WaitForSeconds(ContinuePromptDelay);
		
		continuePromptContainer.SetActive(true);
		
		// From here on, a press exits instead of skipping.
		animating = false;
	}
	
	/// <summary>
	/// The time is cut to whole seconds before it is split. Example: 125.7 gives 2 and 5, shown as
	/// 2:05 because the seconds are padded to two digits.
	/// </summary>
	private string convertToMinutesSeconds(float levelTime)
	{
		// Currently no need to handle remainders, but presenting the details in the way that the design wants is gonna take some clever string manipulation.
		return ((int)levelTime/60).ToString() + ":" + ((int)levelTime%60).ToString("D2");
	}
	
	private void updateNextUpgradeTextMesh(UpgradeManager.Rank currentRank)
	{
		int nextRankRequirement = UpgradeManager.MacGuffinsRequiredForNextRank(currentRank);
		if (nextRankRequirement == -1) // This is the max rank.
		{
			nextUpgradeTextMesh.text = "-";
		}
		else
		{
			nextUpgradeTextMesh.text = nextRankRequirement.ToString();
		}
	}
	
	public void PlaceholderReplaced(GameObject placeholder, GameObject replacement)
	{
		// A replacement is matched to its placeholder by reference, and it fills the icon slot at
		// the placeholder's position in its array. So each placeholder array must be ordered like
		// its icon array and hold at most NumberOfIcons entries.
		if (Array.Exists(macGuffinsRescuedIconPlaceholders, delegate(GameObject go) { return go.Equals(placeholder); } ))
		{
			macGuffinsRescuedIcons[Array.IndexOf(macGuffinsRescuedIconPlaceholders, placeholder)] = replacement;
		}
		else if (Array.Exists(bonusMacGuffinsIconPlaceholders, delegate(GameObject go) { return go.Equals(placeholder); } ))
		{
			bonusMacGuffinsIcons[Array.IndexOf(bonusMacGuffinsIconPlaceholders, placeholder)] = replacement;
		}
		else if (placeholder == totalMacGuffinsIconPlaceholder)
		{
			// The total and next-upgrade icons are only set to white; they are not stored.
			replacement.GetComponent<MissionCompleteMacGuffinIconController>().iconColor = MissionCompleteMacGuffinIconController.IconColor.White;
		}
		else if (placeholder == nextUpgradeMacGuffinIconPlaceholder)
		{
			replacement.GetComponent<MissionCompleteMacGuffinIconController>().iconColor = MissionCompleteMacGuffinIconController.IconColor.White;
		}
		else if (placeholder == rankProgressBarPlaceholder)
		{
			// presequenceSetup, SkipSequence and completionSequence all need this reference.
			rankProgressBarController = replacement.GetComponent<RankProgressBarController>();
		}
	}
}
