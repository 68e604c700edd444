/*
 * Defines events that mark the start and finish of a warp unlock, plus an end-of-level sequence
 * that plays it. The background darkens, playing particle systems pause and the time scale drops
 * to zero. A beamer team is then aimed at the tagged sealed warp exit while the camera mount eases
 * to it, watches it shatter and eases back. Waits and camera motion use an added
 * TimeScaleIndependentUpdate, so they advance at time scale zero. Input, darkener, particles, time
 * scale and the HUD camera are restored before the completion handler runs, and the finished event
 * is raised after it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Raised after the first delay, just before input is disabled and time is frozen.
/// </summary>
public class WarpUnlockSequenceStartedEvent : GameEvent
{

}

/// <summary>
/// Raised last, after the completion handler has returned.
/// </summary>
public class WarpUnlockSequenceFinishedEvent : GameEvent
{

}

public class EndOfLevelWarpUnlockSequence : EndOfLevelSequence
{
    private static readonly float DelayBeforeDarkening = 0.2f;

    private static readonly float DelayBeforeBeamersAppear = 0.3f;
    private static readonly float DelayBeforeCameraMovesToWarpExit = 2.2f;
    private static readonly float CameraMovementTimeToWarpExit = 2.0f;

    private static readonly float DelayBeforeStartShattering = 0.1f;
    private static readonly float DelayBeforeHidingBeams = 0.7f;

    private static readonly float DelayBeforeCameraLeavesWarpExit = 1.2f;
    private static readonly float CameraMovementTimeFromWarpExit = 2.2f;

    private static readonly float DelayBeforeFinishing = 0.1f;

    public GameObject friendBeamerTeamPrefab;

    /// <summary>
    /// Replaces the base no-op. It returns at once while the coroutine runs over later frames.
    /// </summary>
    public override void StartSequence(Action completionHandler)
    {
        StartCoroutine(warpUnlock(completionHandler));
    }

    private IEnumerator warpUnlock(Action completionHandler)
    {
        // Records whether this sequence hid the HUD camera, so the end only re-enables a camera it
        // turned off.
        bool hudCameraDisabled = false;
        if (WorldMapController.SharedSceneInstance.visibleInAnyForm)
        {
            GameObject.FindWithTag("HudCamera").GetComponent<Camera>().enabled = false;
            hudCameraDisabled = true;
        }

        // Added per run and destroyed near the end. Its waits and deltaTime keep running after the
        // time scale is pushed to zero.
        TimeScaleIndependentUpdate independentUpdate = gameObject.AddComponent<TimeScaleIndependentUpdate>();

        yield return StartCoroutine(independentUpdate.TimeScaleIndependentWaitForSeconds(DelayBeforeDarkening));

        EventManager.SharedInstance.Raise(new WarpUnlockSequenceStartedEvent());
		
        Controls.playerInputEnabled = false;
		GameObject.FindWithTag("BackgroundCamera").GetComponent<BGDarkenerController>().SetDarkener(true);
        // Pausing happens before the time scale is pushed. The returned list holds only the
        // systems that were playing, so resuming later does not start systems that were already
        // stopped.
        List<ParticleSystem> pausedParticleSystems = pauseActiveParticleSystems();
        // Paired with the PopTimeScale call near the end, which uses the same source key.
        TimeManager.PushTimeScale(0, TimeManager.TimeScaleSource.WarpUnlockSequence);

        GameObject.FindWithTag("SealedWarpExit").GetComponent<SealedWarpController>().BecomeTimeIndependent();

		yield return StartCoroutine(independentUpdate.TimeScaleIndependentWaitForSeconds(DelayBeforeBeamersAppear));
		
		// The team spawns 17 units along +z from the ship's current position.
		GameObject friendBeamerTeam = Instantiate(friendBeamerTeamPrefab, GameObject.FindWithTag("Ship").transform.position + Vector3.forward * 17, Quaternion.identity) as GameObject;
        friendBeamerTeam.GetComponent<FriendBeamerTeamController>().SetTarget(GameObject.FindWithTag("SealedWarpExit"));
		
		yield return StartCoroutine(independentUpdate.TimeScaleIndependentWaitForSeconds(DelayBeforeCameraMovesToWarpExit));

        Transform sealedWarpExitTransform = GameObject.FindWithTag("SealedWarpExit").transform;
        sealedWarpExitTransform.gameObject.GetComponent<SealedWarpController>().beamerSparks.SetActive(true);
		
		Transform cameraMountTransform = GameObject.FindWithTag("CameraMount").transform;
		// Saved as the destination of the return move.
		Vector3 previousCameraMountPosition = cameraMountTransform.position;
        
		float cameraMovementTimeElapsed = 0;
		// Each frame adds unscaled delta and eases the mount from its saved start toward the warp
		// exit's position, which is re-read every frame.
		while (cameraMovementTimeElapsed < CameraMovementTimeToWarpExit)
		{
			yield return null;
			cameraMovementTimeElapsed += independentUpdate.deltaTime;
			cameraMountTransform.position = MathUtilities.Ease(previousCameraMountPosition, sealedWarpExitTransform.position, 
			                                                   cameraMovementTimeElapsed, CameraMovementTimeToWarpExit, true, MathUtilities.EaseInOutCubic);
		}
		
		yield return StartCoroutine(independentUpdate.TimeScaleIndependentWaitForSeconds(DelayBeforeStartShattering));
        sealedWarpExitTransform.GetComponent<SealedWarpController>().Shatter();
		
		yield return StartCoroutine(independentUpdate.TimeScaleIndependentWaitForSeconds(DelayBeforeHidingBeams));

        friendBeamerTeam.GetComponent<FriendBeamerTeamController>().HideBeams();
        Destroy(friendBeamerTeam);
		
		yield return StartCoroutine(independentUpdate.TimeScaleIndependentWaitForSeconds(DelayBeforeCameraLeavesWarpExit));
		
		cameraMovementTimeElapsed = 0;
		// The return move starts wherever the first move left the mount.
		Vector3 warpExitCameraMountPosition = cameraMountTransform.position;
        
		while (cameraMovementTimeElapsed < CameraMovementTimeFromWarpExit)
		{
			yield return null;
			cameraMovementTimeElapsed += independentUpdate.deltaTime;
			cameraMountTransform.position = MathUtilities.Ease(warpExitCameraMountPosition, previousCameraMountPosition, 
			                                                   cameraMovementTimeElapsed, CameraMovementTimeFromWarpExit, true, MathUtilities.EaseInOutCubic);
		}
		
		yield return StartCoroutine(independentUpdate.TimeScaleIndependentWaitForSeconds(DelayBeforeFinishing));
		
		GameObject.FindWithTag("BackgroundCamera").GetComponent<BGDarkenerController>().SetDarkener(false);
		
		Destroy(independentUpdate);
        
        TimeManager.PopTimeScale(TimeManager.TimeScaleSource.WarpUnlockSequence);
		Controls.playerInputEnabled = true;
        // Resumes only the systems paused at the start. Entries destroyed during the sequence read
        // as null under Unity's equality check and are skipped.
        resumeParticleSystems(pausedParticleSystems);

        if (hudCameraDisabled) GameObject.FindWithTag("HudCamera").GetComponent<Camera>().enabled = true;

        // A null completionHandler is allowed and is simply skipped.
        if (completionHandler != null) completionHandler();

        EventManager.SharedInstance.Raise(new WarpUnlockSequenceFinishedEvent());
    }

    /// <summary>
    /// Collects the particle systems that FindObjectsOfType returns and pauses each one that is
    /// playing, along with its children. The paused systems are returned so the end of the sequence
    /// can resume exactly those.
    /// </summary>
    private List<ParticleSystem> pauseActiveParticleSystems()
    {
        ParticleSystem[] particleSystems = FindObjectsOfType<ParticleSystem>();
        List<ParticleSystem> pausedParticleSystems = new List<ParticleSystem>();

        for (int i = 0; i < particleSystems.Length; i++)
        {
            ParticleSystem particleSystem = particleSystems[i];
            if (particleSystem.isPlaying)
            {
                particleSystem.Pause(true);
                pausedParticleSystems.Add(particleSystem);
            }
        }

        return pausedParticleSystems;
    }

    private void resumeParticleSystems(List<ParticleSystem> particleSystems)
    {
        for (int i = 0; i < particleSystems.Count; i++)
        {
            ParticleSystem particleSystem = particleSystems[i];
            // Play(true) also restarts the children that Pause(true) stopped.
            if (particleSystem != null) particleSystem.Play(true);
        }
    }
}
