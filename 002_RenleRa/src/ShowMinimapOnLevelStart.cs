/*
 * Unhides the scene's minimap when a LevelWillStartEvent arrives. The listener is added on enable
 * and removed on disable, so it only responds while this component is enabled.
 */
using UnityEngine;

public class ShowMinimapOnLevelStart : MonoBehaviour {

    #region Unity Callbacks

    private void OnEnable() {
        EventManager.SharedInstance.AddListener<LevelWillStartEvent>(levelWillStartEventHandler);
    }

    private void OnDisable() {
        EventManager.SharedInstance.RemoveListener<LevelWillStartEvent>(levelWillStartEventHandler);
    }

    #endregion

    #region Event Handlers

    void levelWillStartEventHandler(LevelWillStartEvent e) {
        SceneSingleton<MinimapController>.SharedSceneInstance.hidden = false;
    }

    #endregion
}
