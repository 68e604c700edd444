/*
 * Draws the minimap's icons around the ship. Icons are grouped by type, and every frame each one
 * is placed on the map plane at its tracked object's offset from the ship, scaled by the camera's
 * orthographic size, or pinned to the rim and bordered when out of range. Icons are added and
 * removed through AddIcon, GetIcon and RemoveIcon, mostly in response to warp-exit and
 * MacGuffin-count events. MacGuffin icons are also re-sorted by distance every 0.4 s of unscaled
 * time, and their z-depth and scale follow that order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class MinimapController : SceneSingleton<MinimapController> {

    // Constants
    public enum IconType {
        MacGuffin,
        WarpExit,
        Other
    }

    // The z value of the map MacGuffin icons' sprites closest to the center of the map
    private static readonly float MacGuffinMapIconBaseZValue = 1f;

    // The amount that the map MacGuffin icons' sprites will differ in z value
    private static readonly float MacGuffinMapIconDistanceSortSpread = 0.5f;

    // How much bigger the closest map MacGuffin icon gets
    private static readonly float ClosestMacGuffinMapIconScaleFactor = 1.4f;

    // Time between when changes to the map icon stack and when sorting begins
    private static readonly float SortDelay = 0.4f;

    // Setter properties
    public GameObject minimapPlane;
    public GameObject outlinePlane;
    public Camera minimapCamera;
    public GameObject iconParent;
    public GameObject macGuffinIconPrefab;
    public GameObject warpExitIconPrefab;

    // State
    private float timeSinceSort;

    private bool _hidden;
    public bool hidden {
        get {
            return _hidden;
        }
        set {
            // Store hidden as property since other objects may want to check its value
            _hidden = value;

            //  Minimap Display
            minimapPlane.GetComponent<Renderer>().enabled = !_hidden;
            outlinePlane.GetComponent<Renderer>().enabled = !_hidden;

            // Minimap Icons
            foreach (Transform icon in iconParent.GetComponent<Transform>()) {
                // Forward the flag to every icon currently parented under iconParent.
                icon.GetInterface<IMapIcon>().hidden = _hidden;
            }
        }
    }

    // Private properties
    private Dictionary<IconType, List<IconContainer>> iconDictionary = new Dictionary<IconType, List<IconContainer>>(new AOTUtilities.EnumComparer<IconType>());

    // Private component references
    private Transform shipTransform;

    private void Start() {
        // Grab component references
        shipTransform = GameObject.FindWithTag("Ship").transform;

        // Hide if level settings disable the minimap
        GameObject levelDetails = GameObject.FindWithTag("LevelDetails");
        if (levelDetails != null) {
            // Hidden only when the level's HUD settings turn the minimap off; with no LevelDetails
            // object the minimap stays visible.
            if (!levelDetails.GetComponent<LevelDetailsContainer>().hudProperties.showMinimap) {
                hidden = true;
            }
        }
    }

    private void OnEnable() {
        // Register for MapIconEvents
        EventManager.SharedInstance.AddListener<AvailableMacGuffinsChangedEvent>(availableMacGuffinsChangedEventHandler);
        EventManager.SharedInstance.AddListener<WarpExitCreatedEvent>(warpExitCreatedEventHandler);
    }

    private void OnDisable() {
        // Deregister for MapIconEvents
        EventManager.SharedInstance.RemoveListener<AvailableMacGuffinsChangedEvent>(availableMacGuffinsChangedEventHandler);
        EventManager.SharedInstance.RemoveListener<WarpExitCreatedEvent>(warpExitCreatedEventHandler);
    }


    /// <summary>
    /// Bundles an icon with the interfaces Update needs, fetched once when the icon is added.
    /// </summary>
    private class IconContainer {
        public GameObject icon;
        public IMapIcon mapIcon;
        public ITrackingObjectProvider trackingObjectProvider;
        public IBorderControl borderControl;
    }

    private void Update() {
        // Update icon positions
        foreach (IconType iconType in iconDictionary.Keys) {
            foreach(IconContainer icon in iconDictionary[iconType]) {
                updateIcon(icon);
            }
        }

        // Sort the MacGuffins by distance to the ship
        List<IconContainer> macGuffinIconContainers;
        if (iconDictionary.TryGetValue(IconType.MacGuffin, out macGuffinIconContainers)) {
            // Unscaled time keeps the re-sort running while the game is paused or slowed.
            timeSinceSort += Time.unscaledDeltaTime;
            if (timeSinceSort > SortDelay) {
                timeSinceSort = 0;
                macGuffinIconContainers.Sort((x, y) => {
                    // Entries whose tracked object is gone sort before all others. The rest are
                    // ordered by squared distance to the ship, nearest first, so no square roots
                    // are needed.
                    if (x.trackingObjectProvider.trackingObject == null && y.trackingObjectProvider.trackingObject == null) {
                        return 0;
                    }

                    if (x.trackingObjectProvider.trackingObject == null) {
                        return -1;
                    }

                    if (y.trackingObjectProvider.trackingObject == null) {
                        return 1;
                    }

                    Vector3 relativeX = x.trackingObjectProvider.trackingObject.transform.position - shipTransform.position;
                    float dxSqrMagnitude = relativeX.sqrMagnitude;

                    Vector3 relativeY = y.trackingObjectProvider.trackingObject.transform.position - shipTransform.position;
                    return dxSqrMagnitude.CompareTo(relativeY.sqrMagnitude);
                });
            }

            // Set z-values of MacGuffin icons
            for (int i = 0; i < macGuffinIconContainers.Count; ++i) {
                IconContainer macGuffinIconContainer = macGuffinIconContainers[i];
                Transform macGuffinIconTransform = macGuffinIconContainer.icon.GetComponent<MapIconMacGuffinController>().plane.transform;
                Vector3 macGuffinPlanePosition = macGuffinIconTransform.position;
                macGuffinPlanePosition.z = MacGuffinMapIconBaseZValue + MacGuffinMapIconDistanceSortSpread / macGuffinIconContainers.Count * (macGuffinIconContainers.Count - i);
                macGuffinIconTransform.position = macGuffinPlanePosition;

                // Scale the closest MacGuffin icon
                if (i == 0) {
                    macGuffinIconContainer.icon.transform.localScale = Vector3.one * ClosestMacGuffinMapIconScaleFactor;
                } else {
                    macGuffinIconContainer.icon.transform.localScale = Vector3.one;
                }
            }
        }
    }


    /// <summary>
    /// Instantiates the prefab under iconParent, caches its IMapIcon and the border-control
    /// component of the given type, files it under iconType and positions it at once. Throws if any
    /// existing icon, of any type, already uses the same tracking provider.
    /// </summary>
    public GameObject AddIcon(GameObject iconPrefab, IconType iconType, ITrackingObjectProvider trackingObjectProvider, Type borderControlType) {

        // Prevent duplicate icons of the same tracking object
        foreach (IconType type in iconDictionary.Keys) {
            if (iconDictionary[type].Any(container => {
                return container.trackingObjectProvider == trackingObjectProvider;
            })) {
                throw new Exception("An icon with this tracking object provider already exists!");
            }
        }

        // Create icon
        GameObject icon = (GameObject)Instantiate(iconPrefab);

        // Child to icon parent
        icon.transform.parent = iconParent.transform;

        IconContainer iconContainer = new IconContainer();

        // Store in container
        iconContainer.icon = icon;
        iconContainer.mapIcon = icon.GetInterface<IMapIcon>();
        iconContainer.trackingObjectProvider = trackingObjectProvider;
        iconContainer.borderControl = icon.GetComponent(borderControlType) as IBorderControl;

        // The new icon is already parented, so it is included when every icon's bounce animation
        // restarts, which keeps all icons in step.
        resetIconBounceAnimations();

        // Add to dictionary
        if (!iconDictionary.ContainsKey(iconType)) {
            // Lists are created lazily, so a type key exists only after its first icon.
            iconDictionary[iconType] = new List<IconContainer>();
        }
        iconDictionary[iconType].Add(iconContainer);

        // Position
        updateIcon(iconContainer);

        // Hide if map is hidden
        if (hidden) {
            // New icons follow the minimap's hidden state; a visible map leaves the icon's own
            // state untouched.
            iconContainer.mapIcon.hidden = hidden;
        }

        // Done
        return iconContainer.icon;
    }

    /// <summary>
    /// Linear search across all types by provider reference; returns null when none matches.
    /// </summary>
    public GameObject GetIcon(ITrackingObjectProvider trackingObjectProvider) {
        foreach (IconType iconType in iconDictionary.Keys) {
            int matchingIconIndex = iconDictionary[iconType].FindIndex(iconContainer => {
                return iconContainer.trackingObjectProvider == trackingObjectProvider;
            });

            if (matchingIconIndex != -1) {
                return iconDictionary[iconType][matchingIconIndex].icon;
            }
        }

        return null;
    }

    /// <summary>
    /// Removes the first icon whose GameObject matches. Nothing happens when none does, since
    /// removeIcon is only reached with a found index.
    /// </summary>
    public void RemoveIcon(GameObject icon) {
        foreach (IconType iconType in iconDictionary.Keys) {
            int matchingIconIndex = iconDictionary[iconType].FindIndex(iconContainer => {
                return iconContainer.icon == icon;
            });

            if (matchingIconIndex != -1) {
                removeIcon(iconType, matchingIconIndex);
                // Only the first match is removed.
                break;
            }
        }
    }

    public void RemoveIcon(ITrackingObjectProvider trackingObjectProvider) {
        foreach (IconType iconType in iconDictionary.Keys) {
            int matchingIconIndex = iconDictionary[iconType].FindIndex(iconContainer => {
                return iconContainer.trackingObjectProvider == trackingObjectProvider;
            });

            if (matchingIconIndex != -1) {
                removeIcon(iconType, matchingIconIndex);
                break;
            }
        }
    }

    /// <summary>
    /// Destroys the icon's GameObject and drops its container; the -1 branch only logs.
    /// </summary>
    private void removeIcon(IconType iconType, int index) {
        if (index != -1) {
            IconContainer iconContainer = iconDictionary[iconType][index];
            Destroy(iconContainer.icon);
            iconDictionary[iconType].RemoveAt(index);
        } else {
            Debugger.LogWarning("Cannot remove icon, tracking object provider not found");
        }
    }


    private void updateIcon(IconContainer iconContainer) {
        // An entry whose tracking object is null stays in the list but is deactivated until the
        // object returns.
        if (iconContainer.trackingObjectProvider.trackingObject == null) {
            iconContainer.icon.SetActive(false);
            return;
        }

        iconContainer.icon.SetActive(true);

        Vector3 relativePosition = iconContainer.trackingObjectProvider.trackingObject.transform.position - shipTransform.position;
        // Inside the camera's orthographic size, the offset maps linearly onto half the plane's
        // width; for example, size 10, distance 5 and plane scale 4 place the icon 5/10*4/2 = 1
        // unit from centre.
        if (relativePosition.sqrMagnitude < minimapCamera.orthographicSize * minimapCamera.orthographicSize) {
            // The icon root follows the tracked object's world position, and only displayObject is
            // moved onto the map.
            iconContainer.icon.transform.position = iconContainer.trackingObjectProvider.trackingObject.transform.position;
            Vector3 iconDisplayPosition = transform.position + relativePosition.normalized * relativePosition.magnitude / minimapCamera.orthographicSize * minimapPlane.transform.localScale.x / 2f;
            iconDisplayPosition.z = 0;
            iconContainer.mapIcon.displayObject.transform.position = iconDisplayPosition;

            // Mask out icons within minimap plane
            iconContainer.borderControl.bordered = false;
        } else {
            iconContainer.icon.transform.position = iconContainer.trackingObjectProvider.trackingObject.transform.position;
            // Out of range, the icon is pinned to the plane's rim in the object's direction, half
            // the plane's x scale from centre, and shown bordered.
            Vector3 iconDisplayPosition = transform.position + relativePosition.normalized * minimapPlane.transform.localScale.x / 2f;
            iconDisplayPosition.z = 0;
            iconContainer.mapIcon.displayObject.transform.position = iconDisplayPosition;

            // Unmask icons outside of minimap plane
            iconContainer.borderControl.bordered = true;
        }
    }

    private void resetIconBounceAnimations() {
        foreach (Transform icon in iconParent.transform) {
            Animation bounceAnimation = icon.GetComponentInChildren<Animation>();
            // Stopping first rewinds the bounce, so Play starts it from the beginning.
            bounceAnimation.Stop();
            bounceAnimation.Play();
        }
    }


    // Event handlers
    private void warpExitCreatedEventHandler(WarpExitCreatedEvent e) {
        // Tracks the exit tile's warp exit through its SelfTrackingObjectProvider and uses the
        // basic material-swapping border control.
        AddIcon(warpExitIconPrefab,
                IconType.WarpExit,
                e.exitTileObject.GetComponent<ExitTile>().warpExit.GetComponent<SelfTrackingObjectProvider>(),
                typeof(MapIconBasicBorderController));
    }

    private void availableMacGuffinsChangedEventHandler(AvailableMacGuffinsChangedEvent e) {
        // The tile controller itself is the tracking provider, so each MacGuffin tile has one
        // icon, created on its first change event.
        GameObject iconObject = GetIcon(e.macGuffinTileController);
        if (iconObject == null) {
            iconObject = AddIcon(macGuffinIconPrefab,
                IconType.MacGuffin,
                e.macGuffinTileController,
                typeof(MapIconMacGuffinController));
        }

        // A positive remaining count updates the icon, which accepts 1 to 4 and throws otherwise;
        // zero or less removes it.
        if (e.macGuffinTileController.numberOfMacGuffinsRemaining > 0) {
            iconObject.GetComponent<MapIconMacGuffinController>().numberOfMacGuffins = e.macGuffinTileController.numberOfMacGuffinsRemaining;
        } else {
            RemoveIcon(iconObject);
        }
    }

}
