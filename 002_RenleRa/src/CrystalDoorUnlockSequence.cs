/*
 * Plays a cutscene that breaks a crystal door while game time is frozen. A coroutine darkens the
 * background, sets the time scale to zero and spawns a beamer team aimed at the door. It then
 * eases the camera mount to the door, shatters it, and eases the mount back to where it started.
 * All waiting and camera motion run on a TimeScaleIndependentUpdate added to this object, so they
 * keep advancing at time scale zero. The coroutine disables input and pushes a time scale, and it
 * must run to its end to restore both before the completion handler is called.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class CrystalDoorUnlockSequence : MonoBehaviour
{
    /// <summary>
    /// Every delay and duration below is in seconds counted by independentUpdate, not by scaled
    /// game time, so each one still elapses after the time scale is pushed to zero.
    /// </summary>
    private static readonly float DelayBeforeDarkening = 0.2f;

    private static readonly float DelayBeforeBeamersAppear = 0.3f;
    private static readonly float DelayBeforeCameraMovesToWarpExit = 2.2f;
    private static readonly float CameraMovementTimeToWarpExit = 2.0f;

    private static readonly float DelayBeforeStartShattering = 0.1f;
    private static readonly float DelayBeforeHidingBeams = 0.7f;

    private static readonly float DelayBeforeCameraLeavesWarpExit = 1.2f;
    private static readonly float CameraMovementTimeFromWarpExit = 2.2f;

    private static readonly float DelayBeforeFinishing = 0.1f;

    public GameObject crystalDoor;
    public GameObject friendBeamerTeamPrefab;

    public void StartSequence(Action completionHandler)
    {
        StartCoroutine(warpUnlock(completionHandler));
    }

    private IEnumerator warpUnlock(Action completionHandler)
    {
        // Records whether this sequence turned the HUD camera off, so the end only re-enables a
        // camera that it disabled itself.
        bool hudCameraDisabled = false;
        if (WorldMapController.SharedSceneInstance.visibleInAnyForm)
        {
            GameObject.FindWithTag("HudCamera").GetComponent<Camera>().enabled = false;
            hudCameraDisabled = true;
        }

        // A new instance is added on each run and destroyed near the end. Its waits and deltaTime
        // keep running once the time scale is zero.
        TimeScaleIndependentUpdate independentUpdate = gameObject.AddComponent<TimeScaleIndependentUpdate>();

		yield return StartCoroutine(independentUpdate.TimeScaleIndependentWaitForSeconds(DelayBeforeDarkening));

        EventManager.SharedInstance.Raise(new WarpUnlockSequenceStartedEvent());
		
        Controls.playerInputEnabled = false;
		GameObject.FindWithTag("BackgroundCamera").GetComponent<BGDarkenerController>().SetDarkener(true);
        // Paired with the PopTimeScale call near the end, which uses the same source key.
        TimeManager.PushTimeScale(0, TimeManager.TimeScaleSource.WarpUnlockSequence);
		
		yield return StartCoroutine(independentUpdate.TimeScaleIndependentWaitForSeconds(DelayBeforeBeamersAppear));
		
		// The team spawns 17 units along +z from the ship's current position.
		GameObject friendBeamerTeam = Instantiate(friendBeamerTeamPrefab, (Vector3)GameObject.FindWithTag("Ship").transform.position + Vector3.forward * 17, Quaternion.identity) as GameObject;
        friendBeamerTeam.GetComponent<FriendBeamerTeamController>().SetTarget(crystalDoor);
		
		yield return StartCoroutine(independentUpdate.TimeScaleIndependentWaitForSeconds(DelayBeforeCameraMovesToWarpExit));
		
		Transform crystalDoorTransform = crystalDoor.GetComponent<Transform>();
        crystalDoor.GetComponent<CrystalDoorController>().sparksParticles.SetActive(true);
		
		Transform cameraMountTransform = GameObject.FindWithTag("CameraMount").transform;
		// Saved so the second camera move can return the mount to exactly where it began.
		Vector3 previousCameraMountPosition = cameraMountTransform.position;
        
		float cameraMovementTimeElapsed = 0;
		// On each frame, unscaled delta is added to the elapsed time and the mount is eased from
		// its saved start toward the door's position, read fresh on every frame.
		while (cameraMovementTimeElapsed < CameraMovementTimeToWarpExit)
		{
			yield return null;
			cameraMovementTimeElapsed += independentUpdate.deltaTime;
			cameraMountTransform.position = MathUtilities.Ease(previousCameraMountPosition, crystalDoorTransform.position, 
			                                                   cameraMovementTimeElapsed, CameraMovementTimeToWarpExit, true, MathUtilities.EaseInOutCubic);
		}
		
		yield return StartCoroutine(independentUpdate.TimeScaleIndependentWaitForSeconds(DelayBeforeStartShattering));
        crystalDoorTransform.GetComponent<CrystalDoorController>().Shatter();
		
		yield return StartCoroutine(independentUpdate.TimeScaleIndependentWaitForSeconds(DelayBeforeHidingBeams));

        friendBeamerTeam.GetComponent<FriendBeamerTeamController>().HideBeams();
        Destroy(friendBeamerTeam);
		
		yield return StartCoroutine(independentUpdate.TimeScaleIndependentWaitForSeconds(DelayBeforeCameraLeavesWarpExit));
		
		cameraMovementTimeElapsed = 0;
		// The return move starts wherever the first move left the mount, not from the door's
		// position.
		Vector3 warpExitCameraMountPosition = cameraMountTransform.position;
        
		while (cameraMovementTimeElapsed < CameraMovementTimeFromWarpExit)
		{
			yield return null;
			cameraMovementTimeElapsed += independentUpdate.deltaTime;
			cameraMountTransform.position = MathUtilities.Ease(warpExitCameraMountPosition, previousCameraMountPosition, 
			                                                   cameraMovementTimeElapsed, CameraMovementTimeFromWarpExit, true, MathUtilities.EaseInOutCubic);
		}
		
		yield return StartCoroutine(independentUpdate.TimeScaleIndependentWaitForSeconds(DelayBeforeFinishing));
		
		// The door is destroyed before the background, time scale and input are restored, so the
		// completion handler runs after it is gone.
		Destroy(crystalDoor);
		
		GameObject.FindWithTag("BackgroundCamera").GetComponent<BGDarkenerController>().SetDarkener(false);
		
		// Removed only after its last wait has finished, because every yield above depends on it.
		Destroy(independentUpdate);
        
        TimeManager.PopTimeScale(TimeManager.TimeScaleSource.WarpUnlockSequence);
		Controls.playerInputEnabled = true;

        if (hudCameraDisabled) GameObject.FindWithTag("HudCamera").GetComponent<Camera>().enabled = true;

        // A null completionHandler is allowed and is simply skipped.
        if (completionHandler != null) completionHandler();
	}
}
