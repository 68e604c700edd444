/*
 * Shows a horizontal carousel of ship previews, one per ship in ShipManager, and launches the
 * campaign with the chosen ship. Start builds the previews 450 units apart inside
 * shipPreviewGroup; OnMove changes shipIndex, the slide coroutine moves the group and cross-fades
 * the old and new preview, then updateShipButton refreshes the text, diagnostic lines and arrows.
 * Unlock state comes from the save slot's selectedUpgrades, and OnSubmit starts the game only for
 * an unlocked ship, using the world, difficulty and start level the caller assigned. The stage
 * must be set before the view appears, since its CampaignWorldStageController toggles the computer
 * screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShipSelectViewController : HubViewController
{
    public Text shipButtonText;

    public Text shipPreviewText;

    public NavigationArrowButtonController navigationArrowButtonController;

    public GameObject upgradeGroup;

    public GameObject turretUpgrade;

    public GameObject shieldUpgrade;

    public GameObject engineUpgrade;

    public GameObject YamatoUpgrade;

    public GameObject shipPreviewGroup;

    public GameObject shipPreviewPrefab;

    public GameObject badgeWarning;

    /// <summary>
    /// showShipLines enables exactly one of these layouts for an unlocked ship, picked by ship id.
    /// </summary>
    public ShipDiagnostics defaultLayout;
    public ShipDiagnostics divorcedLayout;
    public ShipDiagnostics engineLayout;

    /// <summary>
    /// Preview i sits at x = i * 450 inside the group, and a slide moves the group to -shipIndex *
    /// 450. Example: shipIndex 2 puts the group at x = -900.
    /// </summary>
    private static readonly float ShipPreviewWidth = 450f;

    /// <summary>
    /// Length of a slide, compared against summed Time.deltaTime.
    /// </summary>
    private static readonly float TransitionTime = 0.3f;

    public World selectedWorld { get; set; }

    public int selectedStartLevelNumber { get; set; }

    public GameDifficulty selectedDifficulty { get; set; }

    private CoroutineWrapper slideTransition;

    /// <summary>
    /// Index into shipManager.ships and shipPreviews, kept within 0 to shipCount - 1 by OnMove.
    /// </summary>
    private int shipIndex = 0;

    private int shipCount;

    private GameObject[] shipPreviews;

    private ShipManager shipManager;

    private RectTransform shipPreviewGroupRectTransform;

    protected override void Start () {
        base.Start();
        shipManager = Singleton<GameManager>.SharedInstance.shipManager;
        shipCount = shipManager.ships.Length;
        shipPreviews = new GameObject[shipCount];
        shipPreviewGroupRectTransform = shipPreviewGroup.GetComponent<RectTransform>();
        for (int i = 0; i < shipCount; i++)
        {
            GameObject shipPreview = (GameObject)Instantiate(shipPreviewPrefab);
            shipPreview.transform.SetParent(shipPreviewGroup.transform, false);
            shipPreview.GetComponent<RectTransform>().anchoredPosition = new Vector2(i * ShipPreviewWidth, 0);
            shipPreview.GetComponent<ShipPreviewController>().SetPreviewImage(i, isShipUnlocked(shipManager.ships[i]));
            // Every preview starts transparent; updateShipButton makes the current one visible.
            shipPreview.GetComponent<CanvasGroup>().alpha = 0;
            shipPreviews[i] = shipPreview;
        }

        // Upgrade icons follow flags in the save slot and are set once here.
        UpgradeSaveData upgradeData = SaveDataManager.SharedInstance.currentSaveSlot.globalData.selectedUpgrades;
        turretUpgrade.SetActive(upgradeData.turrets);
        shieldUpgrade.SetActive(upgradeData.shield);
        engineUpgrade.SetActive(upgradeData.engine);
        YamatoUpgrade.SetActive(upgradeData.yamato);

        updateShipButton();
    }

    public override void ViewWillAppear ()
    {
        base.ViewWillAppear();
        CampaignWorldStageController stageController = stage.GetComponent<CampaignWorldStageController>();
        stageController.SetComputerScreenVisible(true);
    }

    public override void ViewDidDisappear ()
    {
        CampaignWorldStageController stageController = stage.GetComponent<CampaignWorldStageController>();
        stageController.SetComputerScreenVisible(false);
        base.ViewDidDisappear();
    }

    public void OnSubmit (BaseEventData eventData)
    {
        // The selected button plays its Pressed animation whether or not the ship is unlocked.
        eventData.selectedObject.GetComponent<Animator>().SetTrigger("Pressed");

        if (isShipUnlocked(shipManager.ships[shipIndex]))
        {
            Singleton<GUIAudioManager>.SharedInstance.PlayLaunchMission();
            EventSystem.current.sendNavigationEvents = false;

            CampaignLaunchOptions campaignLaunchOptions = new CampaignLaunchOptions(
                selectedWorld, shipManager.ships[shipIndex], selectedDifficulty, selectedStartLevelNumber
            );

            // Resume data is cleared and saved before starting; StartGame runs in the write
            // callback even if the write fails.
            if (SaveDataManager.SharedInstance.currentSaveSlot.globalData.resumeData != null) {
                SaveDataManager.SharedInstance.currentSaveSlot.globalData.resumeData = null;
                SaveDataManager.SharedInstance.WriteUserSaveData(delegate(Exception exception){
                    if (exception != null) {
                        Debugger.Log("Error saving data: " + exception.Message);
                    }

                    Singleton<GameManager>.SharedInstance.StartGame(campaignLaunchOptions);
                });
            } else {
                Singleton<GameManager>.SharedInstance.StartGame(campaignLaunchOptions);
            }
        } else {
            // A locked ship only plays its locked animation and the cancel sound; nothing starts.
            shipPreviews[shipIndex].GetComponent<ShipPreviewController>().PlayLockedAnimation();
            Singleton<GUIAudioManager>.SharedInstance.PlayUpgradeCancel();
        }
    }

    public void OnCancel (BaseEventData eventData) {
        Singleton<GUIAudioManager>.SharedInstance.PlayCancel();
        navigationController.Pop();
    }

    public void OnMove (BaseEventData eventData) {
        PlayerAxisEventData playerEventData = (PlayerAxisEventData)eventData;

        // Moves past either end only clamp shipIndex with no sound or slide. Example: with 3 ships
        // and shipIndex 1, Right sets it to 2 and slides from preview 1; a second Right leaves it
        // at 2.
        if (playerEventData.moveDir == MoveDirection.Left) {
            if (shipIndex > 0) {
                Singleton<GUIAudioManager>.SharedInstance.PlayShipSwipe();
                shipIndex--;
                eventData.selectedObject.GetComponent<Animator>().SetTrigger("Pressed");
                // After the decrement, shipIndex + 1 is the preview being left.
                setShipPosition(shipIndex + 1);
            } else {
                shipIndex = 0;
            }
        } else if (playerEventData.moveDir == MoveDirection.Right) {
            if (shipIndex < shipCount - 1) {
                Singleton<GUIAudioManager>.SharedInstance.PlayShipSwipe();
                shipIndex++;
                eventData.selectedObject.GetComponent<Animator>().SetTrigger("Pressed");
                setShipPosition(shipIndex - 1);
            } else {
                shipIndex = shipCount - 1;
            }
        }
    }

    private void setShipPosition (int fromIndex)
    {
        // Any slide still running is cancelled so only one coroutine writes the group position and
        // alphas.
        if (slideTransition != null)
        {
            slideTransition.Cancel();
        }
        slideTransition = this.StartCoroutineWrapper(slide(fromIndex));
    }

    private IEnumerator slide (int fromIndex)
    {
        // Navigation stays off until the slide ends, so moves are not taken mid-slide, and the
        // upgrades are hidden for the duration.
        EventSystem.current.sendNavigationEvents = false;
        float currentTime = 0f;
        GameObject fromShip = shipPreviews[fromIndex];
        GameObject toShip = shipPreviews[shipIndex];
        float fromValue = shipPreviewGroup.GetComponent<RectTransform>().anchoredPosition.x;
        upgradeGroup.SetActive(false);
        while (currentTime < TransitionTime)
        {
            // Each pass waits a frame, then adds Time.deltaTime; the alphas change linearly while
            // x is eased through EaseInOutQuadratic.
            yield return 0;
            currentTime += Time.deltaTime;
            fromShip.GetComponent<CanvasGroup>().alpha = 1 - (currentTime / TransitionTime);
            toShip.GetComponent<CanvasGroup>().alpha = currentTime / TransitionTime;
            float x = MathUtilities.EaseInOutQuadratic(currentTime, fromValue, -shipIndex * ShipPreviewWidth, TransitionTime);
            shipPreviewGroupRectTransform.anchoredPosition = new Vector2(x, shipPreviewGroupRectTransform.anchoredPosition.y);
        }
        // Final values are set exactly, since the loop stops on the first frame past
        // TransitionTime rather than on it.
        shipPreviewGroupRectTransform.anchoredPosition = new Vector2(-shipIndex * ShipPreviewWidth, shipPreviewGroupRectTransform.anchoredPosition.y);
        fromShip.GetComponent<CanvasGroup>().alpha = 0;
        toShip.GetComponent<CanvasGroup>().alpha = 1;
        // Upgrades are shown again before updateShipButton, which hides them once more when the
        // landed ship is locked.
        upgradeGroup.SetActive(true);
        EventSystem.current.sendNavigationEvents = true;
        updateShipButton();
    }

    private void updateShipButton ()
    {
        Ship ship = shipManager.ships[shipIndex];
        // Needed after Start, where every preview was created transparent.
        shipPreviews[shipIndex].GetComponent<CanvasGroup>().alpha = 1;
        if (isShipUnlocked(ship))
        {
            shipButtonText.text = localize(ship.displayNameKey);
            shipPreviewText.text = localize(ship.descriptionKey);
            showShipLines(ship);
            // The badge warning shows for unlocked ships whose awardShipBadge is false.
            badgeWarning.SetActive(!ship.awardShipBadge);
        }
        else
        {
            shipButtonText.text = "? ? ?";
            shipPreviewText.text = localize("GUI.HubScreen.ShipLockedDescription");
            upgradeGroup.SetActive(false);
            badgeWarning.SetActive(false);
        }

        // The left arrow is hidden at the first ship and the right arrow at the last, matching
        // OnMove's limits.
        if (shipIndex > 0)
        {
            navigationArrowButtonController.ShowNavigationArrow(NavigationArrowButtonController.Direction.Left);
        }
        else
        {
            navigationArrowButtonController.HideNavigationArrow(NavigationArrowButtonController.Direction.Left);
        }

        if (shipIndex < shipCount - 1)
        {
            navigationArrowButtonController.ShowNavigationArrow(NavigationArrowButtonController.Direction.Right);
        }
        else
        {
            navigationArrowButtonController.HideNavigationArrow(NavigationArrowButtonController.Direction.Right);
        }
    }

    private void showShipLines (Ship ship)
    {
        // All three layouts are hidden first so only one shows: DivorcedShipID uses
        // divorcedLayout, RotatingShipID engineLayout, and every other id defaultLayout.
        defaultLayout.SetActive(false);
        divorcedLayout.SetActive(false);
        engineLayout.SetActive(false);
        if (ship.id == ShipManager.DivorcedShipID)
        {
            divorcedLayout.SetActive(true);
        } else if (ship.id == ShipManager.RotatingShipID) {
            engineLayout.SetActive(true);
        } else
        {
            defaultLayout.SetActive(true);
        }
    }

    /// <summary>
    /// The default ship is always unlocked; the others follow their save flag, and an unknown id
    /// counts as locked.
    /// </summary>
    private bool isShipUnlocked (Ship ship) {
        UpgradeSaveData upgradeSaveData = SaveDataManager.SharedInstance.currentSaveSlot.globalData.selectedUpgrades;

        if (ship.id == ShipManager.DefaultShipID) {
            return true;
        } else if (ship.id == ShipManager.DivorcedShipID) {
            return upgradeSaveData.divorcedShip;
        } else if (ship.id == ShipManager.RotatingShipID) {
            return upgradeSaveData.rotatingShip;
        } else if (ship.id == ShipManager.PowerShipID) {
            return upgradeSaveData.powerShip;
        } else if (ship.id == ShipManager.BeamShipID) {
            return upgradeSaveData.beamShip;
        } else if (ship.id == ShipManager.MetalShipID) {
            return upgradeSaveData.metalShip;
        } else {
            return false;
        }
    }

    protected override void dismissModalEventHandler (GameObject sender, DismissModalEventArgs eventArgs)
    {
        base.dismissModalEventHandler(sender, eventArgs);
    }

    /// <summary>
    /// Serializable so the four lines can be assigned in the inspector; SetActive switches them
    /// together.
    /// </summary>
    [Serializable]
    public class ShipDiagnostics {
        public GameObject turretLine;
        public GameObject shieldLine;
        public GameObject engineLine;
        public GameObject yamatoLine;

        public void SetActive(bool value)
        {
            turretLine.SetActive(value);
            shieldLine.SetActive(value);
            engineLine.SetActive(value);
            yamatoLine.SetActive(value);
        }
    }
}
