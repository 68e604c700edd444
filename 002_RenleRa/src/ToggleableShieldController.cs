/*
 * Raises and lowers a shield by easing a plane's scale between 0.01 and 1 over half a second of
 * scaled time. The shield's sphere collider and the listed opposite colliders are kept in opposite
 * states. Each call cancels any running animation first. Raising shows the plane at once and swaps
 * the colliders at the end; lowering swaps the colliders at once and hides the plane at the end.
 */
using System.Collections;
using UnityEngine;

public class ToggleableShieldController : MonoBehaviour {
    private CoroutineWrapper runningCoroutine;
    private SphereCollider sphereCollider;

    private static readonly float RaiseLowerDuration = 0.5f;

    public Collider[] collidersToToggleOpposite;
    public GameObject plane;

    void Awake() {
        sphereCollider = GetComponent<SphereCollider>();
    }

    void Start() {
        foreach (var wall in collidersToToggleOpposite)
            wall.enabled = false;
    }

    public void RaiseShield() {
        if (runningCoroutine != null)
            runningCoroutine.Cancel();

        plane.GetComponent<Renderer>().enabled = true;
        runningCoroutine = this.StartCoroutineWrapper(raiseLowerCoroutine(Vector3.one * 0.01f, Vector3.one, () => {
            sphereCollider.enabled = true;
            foreach (var wall in collidersToToggleOpposite)
                wall.enabled = false;

            runningCoroutine = null;
        }));
    }

    public void LowerShield() {
        if (runningCoroutine != null) {
            runningCoroutine.Cancel();
        }

        sphereCollider.enabled = false;
        foreach (var wall in collidersToToggleOpposite)
            wall.enabled = true;

        runningCoroutine = this.StartCoroutineWrapper(raiseLowerCoroutine(Vector3.one, Vector3.one * 0.01f, () => {
            plane.GetComponent<Renderer>().enabled = false;
            runningCoroutine = null;
        }));
    }

    IEnumerator raiseLowerCoroutine(Vector3 startScale, Vector3 endScale, System.Action completionHandler) {
        var planeTransform = plane.GetComponent<Transform>();

        float elapsedTime = 0;
        while (elapsedTime < RaiseLowerDuration) {
            // The coroutine yields before each step, so the first scale change lands a frame after
            // the call. Because time is scaled, a time scale of 0 halts the animation.
            yield return null;
            elapsedTime += Time.deltaTime;

            planeTransform.localScale = MathUtilities.Ease(startScale, endScale, elapsedTime, RaiseLowerDuration,
                                                        true, MathUtilities.EaseOutCubic);
        }

        if (completionHandler != null)
            completionHandler();
    }
}
