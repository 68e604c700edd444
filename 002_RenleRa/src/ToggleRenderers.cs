/*
 * Treats a group of renderers as one enabled flag. It reads true only when all are enabled, or
 * when the array is empty.
 */
using UnityEngine;

public class ToggleRenderers : MonoBehaviour {
    public Renderer[] renderers;

    public bool renderersEnabled {
        get {
            foreach (var renderer in renderers)
                if (!renderer.enabled) return false;
            return true;
        }

        set {
            foreach (var renderer in renderers)
                renderer.enabled = value;
        }
    }
}
