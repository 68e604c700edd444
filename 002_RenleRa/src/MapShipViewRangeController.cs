/*
 * Sizes the ship's view-range circle on the map from the minimap camera's zoom, and replays the
 * parent's popup animation each time the world map is shown.
 */
using UnityEngine;

public class MapShipViewRangeController : MonoBehaviour {

    // Setter properties
    public float solidCircleAreaRatio;

    // Constants
    private static readonly string AnimationStateName = "MapShipViewRangePopup";

    // State
    private TimeScaleIndependentAnimation mapShipViewAnimation;

    private void Start() {
        GameObject minimap = GameObject.FindWithTag("Minimap");
        // The scale is twice the camera's orthographic size divided by the ratio; for example,
        // size 10 and ratio 0.5 give a scale of 40.
        transform.localScale = Vector3.one * minimap.GetComponent<MinimapController>().minimapCamera.orthographicSize / solidCircleAreaRatio * 2;
        mapShipViewAnimation = transform.parent.GetComponent<TimeScaleIndependentAnimation>();
    }

    private void OnEnable() {
        EventManager.SharedInstance.AddListener<WorldMapDidShowEvent>(worldMapDidShowEventHandler);
    }

    private void OnDisable() {
        EventManager.SharedInstance.RemoveListener<WorldMapDidShowEvent>(worldMapDidShowEventHandler);
    }


    private void worldMapDidShowEventHandler(WorldMapDidShowEvent e) {
        mapShipViewAnimation.Play(AnimationStateName, null);
    }

}
