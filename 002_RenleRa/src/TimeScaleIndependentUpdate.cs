using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimeScaleIndependentUpdate : MonoBehaviour {
    /// <summary>
    /// When true, deltaTime is 0 while the game is paused, so subclasses stop advancing.
    /// </summary>
    public bool pauseWhenGameIsPaused = true;

    /// <summary>
    /// We cache in the deltaTime because Time.unscaledDeltaTime is actually incorrect under many circumstances such as when the game is paused.
    /// </summary>
    public float deltaTime { get; private set; }

    protected virtual void Awake() { }

    /// <summary>
    /// Subclasses must call base.Update first so deltaTime holds this frame's value before they use
    /// it.
    /// </summary>
    protected virtual void Update() {
        if (pauseWhenGameIsPaused && GameStateManager.SharedInstance.isPaused)
            deltaTime = 0;
        else
            deltaTime = Time.unscaledDeltaTime;
    }

    /// <summary>
    /// Waits a number of seconds on this component's deltaTime; it needs this component's Update to
    /// run, and frames while paused do not count.
    /// </summary>
    public IEnumerator TimeScaleIndependentWaitForSeconds(float seconds) {
        float elapsedTime = 0f;
        while (elapsedTime < seconds) {
            yield return null;
            elapsedTime += deltaTime;
        }
    }
}
