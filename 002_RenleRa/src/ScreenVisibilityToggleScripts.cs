using UnityEngine;

/// <summary>
/// Enables the listed scripts only while the ScreenVisibility on this object reports it visible.
/// </summary>
public class ScreenVisibilityToggleScripts : MonoBehaviour {

    public MonoBehaviour[] scriptsToToggle;

    void OnEnable() {
        GetComponent<ScreenVisibility>().OnscreenEvent += onscreenEventHandler;
        GetComponent<ScreenVisibility>().OffscreenEvent += offscreenEventHandler;
    }

    void OnDisable() {
        GetComponent<ScreenVisibility>().OnscreenEvent -= onscreenEventHandler;
        GetComponent<ScreenVisibility>().OffscreenEvent -= offscreenEventHandler;
    }

    void Start() {
        //we have to do this at the NEXT frame because the ScreenVisibility script handle the OffscreenEvent in its Start method,
        //i.e. the earliest we can tell if we're visible in this current frame.
        StartCoroutine(CoroutineUtilities.WaitForNextFrame(() => {
            toggleScripts(GetComponent<ScreenVisibility>().visible);
        }));
    }

    /// <summary>
    /// Every listed entry must be assigned; a null element fails here.
    /// </summary>
    private void toggleScripts(bool enabled) {
        for (int i = 0; i < scriptsToToggle.Length; ++i)
            scriptsToToggle[i].enabled = enabled;
    }

    /// <summary>
    /// Both events apply the current visible flag rather than a fixed value, so the result always
    /// matches the sender's state.
    /// </summary>
    private void onscreenEventHandler(ScreenVisibility sender) {
        toggleScripts(sender.visible);
    }

    private void offscreenEventHandler(ScreenVisibility sender) {
        toggleScripts(sender.visible);
    }
}
