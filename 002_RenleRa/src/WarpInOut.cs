/*
 * Plays a ship's warp-in and warp-out sequences as timed coroutines that hide or show the ship's
 * parts, spawn effect prefabs, set Animator triggers, play audio and shake the camera. WarpIn and
 * WarpOut start at most one sequence at a time, guarded by the warping flags. Each sequence can
 * raise Will and Did warp events around its steps and calls a completion handler near its end.
 * shipAudioController must be assigned before either call, and a GameObject tagged CameraShaker
 * must exist, since both are used without null checks.
 */
using System;
using System.Collections;
using UnityEngine;

public class WarpInOut : MonoBehaviour
{
    private static readonly string WarpInAnimationTriggerName = "ShipWarpAppear";
    private static readonly string WarpOutAnimationTriggerName = "ShipWarpDisappear";
    private static readonly string WarpOutSafeRoomAnimationTriggerName = "ShipWarpSafeRoomDisappear";
    /// <summary>
    /// Seconds to wait after setting the warp-out trigger before the vanish particles and hide. The
    /// coroutine waits on these numbers rather than on the clip, so a change to a clip's length
    /// needs a matching change here.
    /// </summary>
    private static readonly float WarpOutAnimationLength = 2.5f;
    private static readonly float WarpOutSafeRoomAnimationLength = 1.617f;

    public enum WarpOutType
    {
        Normal,
        SafeRoom
    };

    public GameObject warpEntrancePrefab; // Enter prefabs in editor;
    public GameObject warpExitPrefab;
    public GameObject warpVanishParticlesPrefab;
    public GameObject[] hideableObjects;

    private bool warpingIn;
    private bool warpingOut;
    private Animator warpAnimator;

    public bool warping
    {
        get { return warpingIn || warpingOut; }
    }

    public ShipAudioController shipAudioController { get; set; }

    private void Awake()
    {
        warpAnimator = GetComponent<Animator>();
    }

    public void WarpIn(bool triggerEvents, Action completionHandler)
    {
        // A call made while any warp runs is dropped silently, along with its completion handler
        // and events.
        if (warping)
        {
            return;
        }

        StartCoroutine(warpInCoroutine(triggerEvents, completionHandler));
    }

    public void WarpOut(bool triggerEvents, WarpOutType warpOutType, Action completionHandler)
    {
        if (warping)
        {
            return;
        }

        StartCoroutine(warpOutCoroutine(triggerEvents, warpOutType, completionHandler));
    }

    /// <summary>
    /// Runs for 3 seconds in total: hidden for 1 s, then entrance effect and audio, 1 s more, then
    /// unhide and the appear trigger. A minor shake follows 0.45 s later and the handler 0.55 s
    /// after that. The entrance effect is placed at z = -15 at the ship's x and y.
    /// </summary>
    private IEnumerator warpInCoroutine(bool triggerEvents, Action completionHandler)
    {
        if (triggerEvents)
        {
            EventManager.SharedInstance.Raise(new WarpEvent(gameObject, WarpEvent.Type.WillWarpIn));
        }

        warpingIn = true;

        HideObject();

        yield return new WaitForSeconds(1f);

        shipAudioController.PlayWarpInAudio();
        Instantiate(warpEntrancePrefab, new Vector3(transform.position.x, transform.position.y, -15), Quaternion.identity);

        yield return new WaitForSeconds(1f);

        UnhideObject();

        warpAnimator.SetTrigger(WarpInAnimationTriggerName);

        yield return new WaitForSeconds(0.45f);

        GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(CameraShakeAnimationType.Minor);

        yield return new WaitForSeconds(0.55f);

        // The handler runs while warpingIn is still true, so a WarpIn or WarpOut started from
        // inside it is ignored by the guard.
        if (completionHandler != null)
        {
            completionHandler();
        }

        warpingIn = false;

        if (triggerEvents)
        {
            EventManager.SharedInstance.Raise(new WarpEvent(gameObject, WarpEvent.Type.DidWarpIn));
        }
    }

    private IEnumerator warpOutCoroutine(bool triggerEvents, WarpOutType warpOutType, Action completionHandler)
    {
        if (triggerEvents)
        {
            EventManager.SharedInstance.Raise(new WarpEvent(gameObject, WarpEvent.Type.WillWarpOut));
        }

        warpingOut = true;

        var warpAnimationTrigger = warpOutType == WarpOutType.Normal ? WarpOutAnimationTriggerName : WarpOutSafeRoomAnimationTriggerName;
        warpAnimator.SetTrigger(warpAnimationTrigger);

        var animationLegnth = warpOutType == WarpOutType.Normal ? WarpOutAnimationLength : WarpOutSafeRoomAnimationLength;
        // A normal warp-out starts its audio 1 s in and lasts 2.5 + 0.5 = 3 s. A safe-room
        // warp-out starts its audio at once and lasts 1.617 + 0.5 = 2.117 s.
        float audioDelay = warpOutType == WarpOutType.Normal ? 1 : 0;
        shipAudioController.PlayWarpOutAudioDelayed(audioDelay);

        yield return new WaitForSeconds(animationLegnth);

        Instantiate(warpVanishParticlesPrefab, transform.position, Quaternion.identity);

        GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(CameraShakeAnimationType.Medium);

        HideObject();

        yield return new WaitForSeconds(0.5f);

        // As in warp-in, warpingOut is still true here, so a new warp requested from the handler
        // is dropped.
        if (completionHandler != null)
        {
            completionHandler();
        }

        warpingOut = false;

        if (triggerEvents)
        {
            EventManager.SharedInstance.Raise(new WarpEvent(gameObject, WarpEvent.Type.DidWarpOut));
        }
    }

    /// <summary>
    /// Hides by moving each listed object to local z -10000 instead of deactivating it.
    /// UnhideObject puts every one back at local zero, so any other starting local offset is lost.
    /// </summary>
    public void HideObject()
    {
        var farAway = new Vector3(0, 0, -10000);

        foreach (var obj in hideableObjects)
        {
            obj.transform.localPosition = farAway;
        }
    }

    public void UnhideObject()
    {
        var resetPos = new Vector3(0, 0, 0);

        foreach (var obj in hideableObjects)
        {
            obj.transform.localPosition = resetPos;
        }
    }
}
