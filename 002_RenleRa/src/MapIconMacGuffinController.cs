/*
 * Minimap icon for a MacGuffin tile: the count (1 to 4) and the bordered flag pick a cell of a 3x3
 * sprite sheet, and hiding is counted rather than stored as a plain flag. When the level has a
 * PointsOfInterestController and this object carries a MapDiscovery, Awake sets the discovery up
 * and hides the icon. The discovered event, subscribed only while enabled, then reveals the icon
 * and turns off the highlight plane.
 */
using UnityEngine;
using System;

public class MapIconMacGuffinController : MonoBehaviour, IBorderControl, IMapIcon {

    // References
    public GameObject plane;
    public GameObject planeHolder;
    public GameObject powerupHighlightPlane;

    // State
    private int _numberOfMacGuffins = 1;
    public int numberOfMacGuffins {
        get {
            return _numberOfMacGuffins;
        }
        set {
            // Out-of-range counts throw instead of clamping; the minimap removes the icon rather
            // than setting zero.
            if (value < 1 || value > 4) {
                throw new Exception("Number of MacGuffins must be between 1 and 4 (inclusive)");
            }

            if (_numberOfMacGuffins == value) {
                return;
            }

            _numberOfMacGuffins = value;

            refreshIcon();
        }
    }

    private bool _bordered;
    public bool bordered {
        get {
            return _bordered;
        }
        set {
            if (_bordered == value) {
                return;
            }

            _bordered = value;

            refreshIcon();
        }
    }

    private CountedBoolean hiddenCount;
    public bool hidden {
        set {
            if (value) {
                // Hide and show requests adjust a counter instead of overwriting a flag. The
                // renderer follows the counter's boolean value, so hides from the minimap and from
                // discovery are tracked separately.
                hiddenCount++;
            } else {
                hiddenCount--;
            }

            plane.GetComponent<Renderer>().enabled = !hiddenCount;
        }
    }


    // Private component references
    private SpriteSheet3x3 spriteSheet;

    // IMapIcon implementation
    public GameObject displayObject {
        get {
            return planeHolder;
        }
    }


    private void Awake() {
        // Grab component references
        spriteSheet = plane.GetComponent<SpriteSheet3x3>();

        GameObject levelDetails = GameObject.FindWithTag("LevelDetails");
        if (levelDetails != null && levelDetails.GetComponent<PointsOfInterestController>() != null && GetComponent<MapDiscovery>() != null) {
            GetComponent<MapDiscovery>().Setup();

            // Hide icon until discovered
            hidden = true;
        }
    }

    private void OnEnable() {
        // Register for MapDiscovery.DiscoveredEvent
        MapDiscovery mapDiscovery = GetComponent<MapDiscovery>();
        if (mapDiscovery != null) {
            mapDiscovery.DiscoveredEvent += discoveredEventHandler;
        }
    }

    private void OnDisable() {
        // Deregister for MapDiscovery.DiscoveredEvent
        MapDiscovery mapDiscovery = GetComponent<MapDiscovery>();
        if (mapDiscovery != null) {
            mapDiscovery.DiscoveredEvent -= discoveredEventHandler;
        }
    }


    private void refreshIcon() {
        // Cells 0-3 are unbordered counts 1-4 and cells 4-7 the bordered ones; for example, three
        // MacGuffins bordered gives (3-1)+4 = 6.
        spriteSheet.textureIndex = (numberOfMacGuffins - 1) + (bordered ? 4 : 0);
    }


    // Event handlers
    private void discoveredEventHandler(GameObject discoveredObject) {
        hidden = false;
        powerupHighlightPlane.SetActive(false);
    }

}
