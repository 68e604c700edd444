/*
 * Draws the level through a dedicated orthographic camera into a render texture shown on a
 * TV-style plane, with icons that follow MacGuffin providers and the warp exit. Start sizes the
 * texture, plane and camera from the tile map plus padding on every side. ShowMap and HideMap each
 * run a single animation coroutine, tracked in animationCoroutine, and refuse to start while one
 * is running. Showing pushes a zero time scale, which hiding, or a ship destruction during a show,
 * pops. Event handlers create, update and destroy icons, Update keeps icons on their tracked
 * objects, and the bottle powerup methods highlight one eligible MacGuffin icon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Provides access to the WorldMap functionality of the current level from static methods.  Will return null if the current level doesn't have a WorldMap.
/// </summary>

public class WorldMapController : SceneSingleton<WorldMapController> {

	/// <summary>
	/// Seconds of unscaled time between pausing the game and starting the show tween.
	/// </summary>
	private static readonly float PauseTimeBeforeShowAnimation = 0.1f;
	/// <summary>
	/// The show tween is timed with TimeScaleIndependentUpdate's deltaTime, because the game is
	/// paused while it runs.
	/// </summary>
	private static readonly float ShowAnimationLength = 0.3f;
	/// <summary>
	/// The hide tween is timed as Time.deltaTime divided by TimeManager.currentTimeScale.
	/// </summary>
	private static readonly float HideAnimationLength = 0.15f;
	/// <summary>
	/// How many of the farthest eligible icons the fallback highlight drops before choosing;
	/// dropping stops once one candidate is left.
	/// </summary>
	private static readonly int NumberOfFurthestMapMarkersToEliminate = 1;

    public GameObject mapTV;
    public GameObject mapPlane;
    public GameObject mapPlaneLoading;
    public Transform moveableObjectsTransform;
    public Transform scalableObjectsTransform;

    public Camera mapCamera;
    /// <summary>
    /// Added on every side: a 30x14 tile map with padding 1 gives a mapLevelSize of 32x16 and an
    /// aspect ratio of 2.
    /// </summary>
    public float mapPaddingInTileUnits;
    public GameObject iconParent;
    public GameObject macGuffinIconPrefab;
    public GameObject warpExitIconPrefab;
    public GameObject backgroundPlane;
    public GameObject audioMapOpen;
    public GameObject audioMapClose;

    class IconContainer {
        public GameObject icon;
        public ITrackingObjectProvider trackingObjectProvider;
    }

    /// <summary>
    /// One container per tracking provider, added on that provider's first
    /// AvailableMacGuffinsChangedEvent and removed when its remaining count reaches zero.
    /// </summary>
    List<IconContainer> macGuffinIconContainers = new List<IconContainer>();

    RenderTexture renderTexture;
    /// <summary>
    /// The width follows from the aspect ratio and is truncated; a 32x16 padded map gives a
    /// 1440x720 texture.
    /// </summary>
    public int renderTextureHeight = 720;

    Vector2 mapLevelSize;

    GameObject warpExitIcon;
    GameObject warpExit;

    /// <summary>
    /// Non-null only while a show or hide coroutine runs; each coroutine's completion delegate
    /// clears it, and animating reads it.
    /// </summary>
    CoroutineWrapper animationCoroutine;

    int numberOfMapBottlePowerupsSpawnedThisLevel;

    void Start () {
        Vector2 levelSize = Vector2.zero;

        CampaignLevelController controller = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();

		levelSize = new Vector2(controller.tileMap.width, controller.tileMap.height);

		mapLevelSize = new Vector2(levelSize.x + mapPaddingInTileUnits*2f, levelSize.y + mapPaddingInTileUnits*2f);

        float mapLevelAspectRatio = mapLevelSize.x / mapLevelSize.y;

        mapTV.GetComponent<MapTVController>().SetAspectRatio(mapLevelAspectRatio);

        renderTexture = new RenderTexture((int)(renderTextureHeight * mapLevelAspectRatio), renderTextureHeight, 0);

        renderTexture.isPowerOfTwo = false;
        renderTexture.filterMode = FilterMode.Bilinear;

        mapCamera.targetTexture = renderTexture;

        mapPlane.GetComponent<Renderer>().material.SetTexture("_MainTex", renderTexture);

        // Only x is rewritten, from the plane's own y scale times the aspect ratio; a y scale of 1
        // and an aspect of 2 give an x scale of 2.
        mapPlane.transform.localScale = new Vector3(mapPlane.transform.localScale.y * mapLevelAspectRatio,
                                                    mapPlane.transform.localScale.y,
                                                    mapPlane.transform.localScale.z);

        mapPlaneLoading.transform.localScale = new Vector3(mapPlaneLoading.transform.localScale.y * mapLevelAspectRatio,
                                                           mapPlaneLoading.transform.localScale.y,
                                                           mapPlaneLoading.transform.localScale.z);

        // With a mapLevelSize of 32x16 and padding 1, the camera goes to x = -15 and y = 7 tile
        // units, each multiplied by TileUnitSize, and keeps its z.
        mapCamera.transform.position = new Vector3(-mapLevelSize.x * LevelTileProperties.TileUnitSize/2f + mapPaddingInTileUnits * LevelTileProperties.TileUnitSize,
                                                   mapLevelSize.y * LevelTileProperties.TileUnitSize/2f - mapPaddingInTileUnits * LevelTileProperties.TileUnitSize,
                                                   mapCamera.transform.position.z);

        // Half the padded height in world units, so the vertical view spans mapLevelSize.y tiles;
        // the aspect then makes the horizontal span mapLevelSize.x tiles.
        mapCamera.orthographicSize = mapLevelSize.y * LevelTileProperties.TileUnitSize / 2f;
        mapCamera.aspect = mapLevelAspectRatio;
        mapCamera.ResetAspect();
    }

    public bool visible {
        get;
        private set;
    }

    public bool animating {
        get {
            return animationCoroutine != null;
        }
    }

    public bool visibleInAnyForm {
        get {
            return visible || animating;
        }
    }

    public bool hasBeenUsed {
        get;
        private set;
    }

    public bool showDefaultGrid {
        get;
        set;
    }

    void OnEnable() {
        EventManager.SharedInstance.AddListener<AvailableMacGuffinsChangedEvent>(availableMacGuffinsChangedEventHandler);
        EventManager.SharedInstance.AddListener<WarpExitCreatedEvent>(warpExitCreatedEventHandler);
        EventManager.SharedInstance.AddListener<ShipWillDestroyEvent>(shipWillDestroyEventHandler);
    }

    void OnDisable() {
        EventManager.SharedInstance.RemoveListener<AvailableMacGuffinsChangedEvent>(availableMacGuffinsChangedEventHandler);
        EventManager.SharedInstance.RemoveListener<WarpExitCreatedEvent>(warpExitCreatedEventHandler);
        EventManager.SharedInstance.RemoveListener<ShipWillDestroyEvent>(shipWillDestroyEventHandler);
    }

    void Update () {
        foreach (IconContainer iconContainer in macGuffinIconContainers) {
            updateIcon(iconContainer.icon, iconContainer.trackingObjectProvider.trackingObject);
        }

        if (warpExitIcon != null) {
            updateIcon(warpExitIcon, warpExit);
        }
	}

    #region Public Methods

    public void ShowMap(Vector3 fromPosition) {
        // Ignored while the map is shown or animating, so a second call cannot start a second
        // tween or push a second time scale.
        if (visible || animating) {
            return;
        }

        // WorldMapWillShowEvent is raised before any state changes, and WorldMapDidShowEvent
        // follows at the end of the coroutine.
        EventManager.SharedInstance.Raise(new WorldMapWillShowEvent());

        // visible flips at once, before the tween, and this is how HideMap and
        // shipWillDestroyEventHandler tell a show from a hide.
        visible = true;
        hasBeenUsed = true;

        animationCoroutine = this.StartCoroutineWrapper(showMapCoroutine(fromPosition), delegate {
            animationCoroutine = null;
        });

        audioMapOpen.GetComponent<AudioSource>().Play();
    }

    IEnumerator showMapCoroutine(Vector3 fromPosition) {
        // Input stays off through the pause and the tween, and is restored just before
        // WorldMapDidShowEvent.
        Controls.playerInputEnabled = false;

        backgroundPlane.SetActive(true);

        Rect orthographicScreenBounds = CameraUtilities.OrthographicScreenBoundsInWorldSpace(GameObject.FindWithTag("HudCamera").GetComponent<Camera>());
        // The width uses the larger screen dimension; Mathf.Max with a single argument is just the
        // height.
        backgroundPlane.GetComponent<Transform>().localScale = new Vector3(Mathf.Max(orthographicScreenBounds.width, orthographicScreenBounds.height), // slightly oversized to avoid black edges
                                                                           Mathf.Max(orthographicScreenBounds.height),
                                                                           backgroundPlane.transform.localScale.z);

        // Pauses the game under the WorldMapOverlay source; hideMapCoroutine or
        // shipWillDestroyEventHandler pops it.
        TimeManager.PushTimeScale(0f, TimeManager.TimeScaleSource.WorldMapOverlay);

        // With the time scale at 0, scaled time would not advance, so the wait and the tween read
        // unscaled time from this temporary component, which is destroyed after the tween.
        TimeScaleIndependentUpdate independentUpdate = gameObject.AddComponent<TimeScaleIndependentUpdate>();

        yield return StartCoroutine(independentUpdate.TimeScaleIndependentWaitForSeconds(PauseTimeBeforeShowAnimation));

        mapTV.SetActive(true);
        mapPlaneLoading.SetActive(true);

        Vector3 toPosition = Vector3.zero;
        Vector3 fromScale = Vector3.one * 0.05f;
        Vector3 toScale = Vector3.one;

        moveableObjectsTransform.position = fromPosition;
        scalableObjectsTransform.localScale = fromScale;

        // Tweens from fromPosition at 5% scale to the origin at full scale; t can pass 1 on the
        // last step, so the exact end values are assigned after the loop.
        float elapsedTime = 0f;

        while (elapsedTime < ShowAnimationLength) {
            yield return null;

            elapsedTime += independentUpdate.deltaTime;

            float t = elapsedTime / ShowAnimationLength;

            moveableObjectsTransform.position = MathUtilities.SmoothStep(fromPosition, toPosition, t);
            scalableObjectsTransform.localScale = MathUtilities.SmoothStep(fromScale, toScale, t);
        }

        UnityEngine.Object.Destroy(independentUpdate);

        moveableObjectsTransform.position = toPosition;
        scalableObjectsTransform.localScale = toScale;

        yield return null;

        if (!showDefaultGrid) {
            mapPlaneLoading.SetActive(false);
        }

        mapPlane.SetActive(true);

        mapCamera.gameObject.SetActive(true);

        iconParent.SetActive(true);

        Controls.playerInputEnabled = true;

        EventManager.SharedInstance.Raise(new WorldMapDidShowEvent());
    }

    public void HideMap(Vector3 toPosition) {
        // Only a fully shown map can be hidden; calls during either animation are ignored.
        if (!visible || animating) {
            return;
        }

        visible = false;

        animationCoroutine = this.StartCoroutineWrapper(hideMapCoroutine(toPosition), delegate {
            animationCoroutine = null;
        });

        audioMapClose.GetComponent<AudioSource>().Play();
    }

    IEnumerator hideMapCoroutine(Vector3 toPosition) {
        // The time scale is popped first, so the game resumes while the map shrinks.
        TimeManager.PopTimeScale(TimeManager.TimeScaleSource.WorldMapOverlay);
        Controls.playerInputEnabled = false;

        // The map plane, camera, icons and background switch off at once, leaving the loading
        // plane visible for the shrink.
        mapPlaneLoading.SetActive(true);

        mapPlane.SetActive(false);

        mapCamera.gameObject.SetActive(false);

        iconParent.SetActive(false);

        backgroundPlane.SetActive(false);

        Vector3 fromPosition = Vector3.zero;

        Vector3 fromScale = Vector3.one;
        Vector3 toScale = Vector3.one * 0.05f;

        float elapsedTime = 0f;

        moveableObjectsTransform.position = fromPosition;
        scalableObjectsTransform.localScale = fromScale;

        while (elapsedTime < HideAnimationLength) {
            yield return null;

            // Dividing by the current time scale turns the scaled delta back into real seconds,
            // matching the unscaled timing of the show tween.
            elapsedTime += Time.deltaTime / TimeManager.currentTimeScale;

            float t = elapsedTime / HideAnimationLength;

            moveableObjectsTransform.position = MathUtilities.SmoothStep(fromPosition, toPosition, t);
            scalableObjectsTransform.localScale = MathUtilities.SmoothStep(fromScale, toScale, t);
        }

        moveableObjectsTransform.position = toPosition;
        scalableObjectsTransform.localScale = toScale;

        yield return null;

        mapTV.SetActive(false);
        mapPlaneLoading.SetActive(false);

        Controls.playerInputEnabled = true;
    }

    /// <summary>
    /// True when at least one icon still has a MapDiscovery component and an inactive
    /// powerupHighlightPlane, the same test HighlightUndiscoveredMacGuffinIcon applies to its
    /// candidates.
    /// </summary>
    public bool CanSpawnMapBottlePowerup() {
        bool canSpawn = false;

        foreach (IconContainer iconContainer in macGuffinIconContainers) {
            if (iconContainer.icon.GetComponent<MapDiscovery>() != null
                && !iconContainer.icon.GetComponent<MapIconMacGuffinController>().powerupHighlightPlane.activeSelf) {
                canSpawn = true;
                break;
            }
        }

        return canSpawn;
    }

    public bool HighlightUndiscoveredMacGuffinIcon() {
        GameObject ship = GameObject.FindWithTag("Ship");
        // Without an active ship there is no distance reference, so nothing is highlighted.
        if (!GameObjectUtilities.NotNullAndActive(ship)) {
            return false;
        }

        GameObject selectedIconObject = null;

        LevelDetailsContainer levelDetailsContainer;
        StartOfLevelSealedExitMacGuffinPanSequence panSequence;
        // The preferred target is the MacGuffin chosen by the level's start pan, when the level's
        // powerup properties ask for it. Once its icon is highlighted it fails the eligibility
        // test, so later calls fall through to the distance-based pick.
        if (GameObject.FindWithTag("LevelDetails").GetComponent<LevelDetailsContainer>(out levelDetailsContainer)
            && levelDetailsContainer.powerupProperties.firstMapMarkerShowsClosestMacGuffin
            && GameObject.FindWithTag("LevelDetails").GetComponent<StartOfLevelSealedExitMacGuffinPanSequence>(out panSequence)
            && panSequence.selectedMacGuffinTrackingObject != null) {
            IconContainer containerToHighlight = this.macGuffinIconContainers.Find(delegate(IconContainer possibleContainer) {
                return possibleContainer.trackingObjectProvider.trackingObject == panSequence.selectedMacGuffinTrackingObject;
            });

            // Find returns null when no container tracks the pan's object; the random pick below
            // is used then.
            if (containerToHighlight != null
                && containerToHighlight.icon.GetComponent<MapDiscovery>() != null
                && containerToHighlight.icon.GetComponent<MapIconMacGuffinController>().powerupHighlightPlane.activeSelf == false) {
                selectedIconObject = containerToHighlight.icon;
            }
        }

        if (selectedIconObject == null) {
            List<IconContainer> sortedIcons = new List<IconContainer>(this.macGuffinIconContainers);
            // Filtering runs backwards so that RemoveAt does not skip the element after each
            // removed one.
            for (int i = sortedIcons.Count - 1; i >= 0; i--) {
                IconContainer container = sortedIcons[i];
                if (container.icon.GetComponent<MapDiscovery>() == null
                    || container.icon.GetComponent<MapIconMacGuffinController>().powerupHighlightPlane.activeSelf) {
                    sortedIcons.RemoveAt(i);
                }
            }

            Vector3 shipPosition = ship.transform.position;
            sortedIcons.Sort(delegate(IconContainer container1, IconContainer container2) {
                float distance1 = Vector3.SqrMagnitude(shipPosition - container1.trackingObjectProvider.trackingObject.transform.position);
                float distance2 = Vector3.SqrMagnitude(shipPosition - container2.trackingObjectProvider.trackingObject.transform.position);
                return distance1.CompareTo(distance2);
            });

            // Drops the farthest candidates but never the last one. With 4 eligible icons and the
            // constant at 1, the farthest goes and 3 remain; with 1 icon, that icon stays.
            for (int numberOfFurthestMapMarkersToEliminate = NumberOfFurthestMapMarkersToEliminate;
                 sortedIcons.Count > 1 && numberOfFurthestMapMarkersToEliminate > 0;
                 numberOfFurthestMapMarkersToEliminate--) {
                sortedIcons.RemoveLast();
            }

            // The loop keeps overwriting selectedIconObject, so the last candidate in shuffled
            // order wins, a random choice among the nearest ones; an empty list leaves it null.
            sortedIcons.Shuffle();
            foreach (IconContainer container in sortedIcons) {
                if (container.icon.GetComponent<MapDiscovery>() != null
                    && container.icon.GetComponent<MapIconMacGuffinController>().powerupHighlightPlane.activeSelf == false) {
                    selectedIconObject = container.icon;
                }
            }

            if (selectedIconObject == null) {
                return false;
            }
        }

        // Activating the highlight plane excludes this icon from later CanSpawnMapBottlePowerup
        // results and highlight candidates.
        selectedIconObject.GetComponent<MapIconMacGuffinController>().powerupHighlightPlane.SetActive(true);
        numberOfMapBottlePowerupsSpawnedThisLevel++;

        return true;
    }

    #endregion

    #region Helper Methods

    /// <summary>
    /// Converts a world position to a position on the map plane; it reads mapPlane's scale and
    /// position at call time, so it depends on Start having scaled the plane.
    /// </summary>
    Vector2 worldPositionToMapPosition(Vector3 worldPosition) {
        float mapPadding = mapPaddingInTileUnits * LevelTileProperties.TileUnitSize;

        // Map-plane units per world unit on each axis: the plane scale divided by the padded map
        // size in world units.
        Vector2 worldTileUnitsToMapTextureUnitsMultiplier = new Vector2(mapPlane.transform.localScale.x / (mapLevelSize.x * LevelTileProperties.TileUnitSize),
                                                                        mapPlane.transform.localScale.y / (mapLevelSize.y * LevelTileProperties.TileUnitSize));

        Vector2 mapPosition = Vector3.zero;
        mapPosition.x = -mapPlane.transform.localScale.x/2f + mapPadding*worldTileUnitsToMapTextureUnitsMultiplier.x + mapPlane.transform.position.x - worldPosition.x*worldTileUnitsToMapTextureUnitsMultiplier.x;
        mapPosition.x *= -1f;
        // Example for y: plane height 1 at y 0, mapLevelSize.y 16, padding 1 and TileUnitSize 1
        // give a multiplier of 0.0625, so world y 0 maps to -0.4375 and world y 14 maps to 0.4375.
        mapPosition.y += -mapPlane.transform.localScale.y/2f + mapPadding*worldTileUnitsToMapTextureUnitsMultiplier.y + mapPlane.transform.position.y + worldPosition.y*worldTileUnitsToMapTextureUnitsMultiplier.y;

        return mapPosition;
    }

    GameObject addIcon(GameObject iconPrefab) {
        GameObject icon = Instantiate(iconPrefab);
        // Icon animation is handed to TimeScaleIndependentAnimation, because icons are seen while
        // the show coroutine holds the time scale at 0.
        icon.GetComponentInChildren<Animation>().playAutomatically = false;
        icon.GetComponentInChildren<TimeScaleIndependentAnimation>().enabled = true;

        // The icon stays under this controller while its display object moves under iconParent, so
        // the display shows and hides with iconParent and is not destroyed along with the icon.
        icon.transform.parent = transform;

        icon.GetInterface<IMapIcon>().displayObject.transform.parent = iconParent.transform;

        return icon;
    }

    void updateIcon(GameObject icon, GameObject trackingObject) {
        // Unity's == treats destroyed objects as null, so the icon of a destroyed target is hidden
        // together with its display object.
        if (trackingObject == null) {
            icon.SetActive(false);
            icon.GetInterface<IMapIcon>().displayObject.SetActive(false);
            return;
        }
        else {
            icon.SetActive(true);
            icon.GetInterface<IMapIcon>().displayObject.SetActive(true);
        }

        icon.transform.position = trackingObject.GetComponent<Transform>().position;
        icon.GetInterface<IMapIcon>().displayObject.GetComponent<Transform>().position = worldPositionToMapPosition(trackingObject.GetComponent<Transform>().position);
    }

    void warpExitCreatedEventHandler(WarpExitCreatedEvent e) {
        // The warp exit is read from the tile's ExitTile component; the event's own warpExit field
        // is not used.
        warpExit = e.exitTileObject.GetComponent<ExitTile>().warpExit;

        GameObject icon = addIcon(warpExitIconPrefab);
        icon.transform.position = warpExit.transform.position;
        icon.GetInterface<IMapIcon>().displayObject.transform.position = worldPositionToMapPosition(warpExit.transform.position);

        warpExitIcon = icon;
    }

    void availableMacGuffinsChangedEventHandler(AvailableMacGuffinsChangedEvent e) {
        IconContainer containerWithMacGuffin = null;
        foreach (IconContainer container in macGuffinIconContainers) {
            if (container.trackingObjectProvider == e.macGuffinTileController) {
                containerWithMacGuffin = container;
                break;
            }
        }

        // The first event for a provider only creates and positions its icon; the remaining count
        // is applied from the next event on.
        if (containerWithMacGuffin == null) {
            containerWithMacGuffin = new IconContainer();
            containerWithMacGuffin.trackingObjectProvider = e.macGuffinTileController;

            containerWithMacGuffin.icon = addIcon(macGuffinIconPrefab);

            macGuffinIconContainers.Add(containerWithMacGuffin);

            updateIcon(containerWithMacGuffin.icon, containerWithMacGuffin.trackingObjectProvider.trackingObject);
            return;
        }

        if (e.macGuffinTileController.numberOfMacGuffinsRemaining > 0) {
            containerWithMacGuffin.icon.GetComponent<MapIconMacGuffinController>().numberOfMacGuffins = e.macGuffinTileController.numberOfMacGuffinsRemaining;
        }
        else {
            // Destroy is deferred to the end of the frame, so the icon can still be asked for its
            // display object, which needs its own Destroy because it was reparented.
            GameObject.Destroy(containerWithMacGuffin.icon);
            GameObject.Destroy(containerWithMacGuffin.icon.GetInterface<IMapIcon>().displayObject);

            macGuffinIconContainers.Remove(containerWithMacGuffin);
        }
    }

    void shipWillDestroyEventHandler(ShipWillDestroyEvent e) { // we don't want to attempt to tween after the ship is destroyed (likely to be at the same time the map is shown, because the player's gun can blow up the ship), because during this interval the DestroySpecifiedObjectsOnEvent objects may be destroyed
        // Only acts mid-animation; the time scale pushed by a cancelled show is popped here.
        if (animationCoroutine != null) {
            animationCoroutine.Cancel();

            // visible is true only during a show animation, since HideMap clears it before its
            // coroutine starts; a cancelled hide has already popped the time scale and hidden the
            // background.
            if (visible) {
                TimeManager.PopTimeScale(TimeManager.TimeScaleSource.WorldMapOverlay);
                backgroundPlane.SetActive(false);
            }

            // From here on, the same objects end up inactive and input enabled, as after a
            // finished hide.
            visible = false;

            mapPlane.SetActive(false);

            mapCamera.gameObject.SetActive(false);

            iconParent.SetActive(false);
            
            mapTV.SetActive(false);
            mapPlaneLoading.SetActive(false);

            Controls.playerInputEnabled = true;
        }
    }

    #endregion
}
