using UnityEngine;
using System.Collections.Generic;

//! The TimeManager class manages time scales.
public static class TimeManager {
    public enum TimeScaleSource {
        BaseTimeScale,
        Pause,
        WorldMapOverlay,
        AINavigationOverlay,
        ShipDestroyed,
        WarpUnlockSequence,
        VulnerableEngineAppearanceAnimation,
        CetusVulnerableHeadSequence,
        KnockPlayerOutOfStation
    }

    /// <summary>
    /// Stacked sources are keyed by TimeScaleSource; the top of the stack sets Time.timeScale and
    /// each source holds at most one entry.
    /// </summary>
    public static float currentTimeScale { get { return Time.timeScale; } }

    public static float fixedDeltaTime {
        get {
            // Returns 0 while time is stopped, so fixed-step code gets no motion during a pause.
            if (!timeScaleActive)
                return 0f;
            else
                return Time.fixedDeltaTime;
        }
    }

    public static bool timeScaleActive {
        get { return Time.timeScale > 0.0f; }
    }

    private static RandomAccessStack<TimeScaleSource> TimeScaleStack = new RandomAccessStack<TimeScaleSource>();
    private static Dictionary<TimeScaleSource, float> TimeScaleDictionary = new Dictionary<TimeScaleSource, float>(new AOTUtilities.EnumComparer<TimeScaleSource>());

    public static void PushTimeScale(float timeScale, TimeScaleSource source) {
        //! We want to allow for replacing time scale overrides from the same source.
        if (TimeScaleDictionary.ContainsKey(source))
            TimeScaleStack.Remove(source);

        TimeScaleStack.Push(source);
        TimeScaleDictionary[source] = timeScale;

        // A push always takes effect at once, even when it only replaces a source that was lower
        // in the stack.
        setTimeScale(timeScale);
    }

    public static void PopTimeScale(TimeScaleSource source) {
        if (!TimeScaleDictionary.ContainsKey(source))
            return;

        //! The overriding time scale must be popped, but if it's not at the top of the stack,
        //! we don't want to revert to the other time scales yet.
        if (TimeScaleStack.Peek() == source) {
            TimeScaleStack.Pop();
            // Peek after Pop assumes another source remains; ResetTimeScale keeps BaseTimeScale at
            // the bottom for this, so it must not be popped.
            setTimeScale(TimeScaleDictionary[TimeScaleStack.Peek()]);
        }
        //! Remove from the middle of the stack, effective when the source wants to stop overriding the
        //! time scale while not at the top of the stack.
        else {
            TimeScaleStack.Remove(source);
        }

        TimeScaleDictionary.Remove(source);
    }

    /// <summary>
    /// Drops every override and restores a normal time scale of 1.
    /// </summary>
    public static void ResetTimeScale() {
        TimeScaleStack.Clear();
        TimeScaleDictionary.Clear();
        PushTimeScale(1f, TimeScaleSource.BaseTimeScale);
    }

    private static void setTimeScale(float timeScale) {
        Time.timeScale = timeScale;
        // The fixed step scales with time scale so physics runs the same number of steps per real
        // second. Example: scale 0.5 halves the step.
        Time.fixedDeltaTime = GameManager.FixedTimeStep * Time.timeScale;
    }
}
