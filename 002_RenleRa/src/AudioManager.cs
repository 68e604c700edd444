/*
 * Owns the music AudioSource, Animator-driven fades and the mixer snapshots, and survives scene
 * loads. Music and SFX volume settings are turned into mixer attenuation in decibels. Snapshots
 * sit on a stack whose top is the active mix. Start seeds the stack with the unpaused snapshot, so
 * pause, nav and clear calls need Start to have run. Each track request stops the current music
 * and restarts a short shared timer, so only the latest request within the delay gets played.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

public class AudioManager : Singleton<AudioManager>
{
	private static readonly float MinMusicAttenuation = -80;
	private static readonly float MaxMusicAttenuation = 0;
	
	private static readonly float MinSFXAttenuation = -80;
	private static readonly float MaxSFXAttenuation = 0;
	
	public AudioClip introTrack;

	public AudioMixer mixMaster;

	private float cachedSFXAttenuation;

	private AudioSource audioSource;
	private Animator audioAnimator;
	
	private AudioMixerSnapshot pausedSnapshot;
	private AudioMixerSnapshot unpausedSnapshot;
	private AudioMixerSnapshot navSnapshot;
	private AudioMixerSnapshot muteSnapshot;

	/// <summary>
	/// The unpaused snapshot stays at the bottom. Pause, nav and mute push onto the stack, and
	/// ClearSnapshot pops back to the one below.
	/// </summary>
	private Stack<AudioMixerSnapshot> snapshotStack = new Stack<AudioMixerSnapshot>();

	/// <summary>
	/// The timer is stopped before each restart, so a new request cancels a pending one.
	/// </summary>
	private CoroutineTimer playTrackDelay = new CoroutineTimer(0.1f);

	void Awake()
	{
		DontDestroyOnLoad(gameObject);

		audioSource = GetComponent<AudioSource>();
		audioAnimator = GetComponent<Animator>();
	}
	
	void Start()
	{
		pausedSnapshot = mixMaster.FindSnapshot("Paused");
		unpausedSnapshot = mixMaster.FindSnapshot("Unpaused");
		navSnapshot = mixMaster.FindSnapshot("Nav");
		muteSnapshot = mixMaster.FindSnapshot("Mute");

		snapshotStack.Push(unpausedSnapshot);
	}

	public void SetMusicLevel(float level)
	{
		// Level is linear 0 to 10, the settings' range; log10 turns it into a value at or below 1,
		// which is then mapped and clamped into the attenuation range.
		float levelDB = Mathf.Log10(level);
		// For example, level 10 gives log 1, the top of the range at 0 dB, and level 1 gives log
		// 0, the bottom at -80 dB. Level 0 gives negative infinity, which the clamp also pins to
		// -80.
		float attenuationDB = MathUtilities.RescaleToRange(
			0.0f, 1.0f,
			MinMusicAttenuation, MaxMusicAttenuation,
			levelDB,
			true);
		
		mixMaster.SetFloat("MusicLevel", attenuationDB);
	}
	
	public void SetSFXLevel(float level)
	{
		float levelDB = Mathf.Log10(level);
		// Uses the same mapping as the music level but writes the "SFXLevel" mixer parameter.
		float attenuationDB = MathUtilities.RescaleToRange(
			0.0f, 1.0f,
			MinSFXAttenuation, MaxSFXAttenuation,
			levelDB,
			true);
		
		mixMaster.SetFloat("SFXLevel", attenuationDB);
	}
	
	public void FadeIn(float fadeTime)
	{
		// Animator speed is the inverse of the fade time, so a fade time of 2 plays the fade
		// animation at half speed.
		audioAnimator.speed = 1 / fadeTime;
		audioAnimator.SetTrigger("FadeIn");
	}
	
	public void FadeOut(float fadeTime)
	{
		// The trigger is not set when the source is already silent.
		if (audioSource.volume > 0)
		{
			audioAnimator.speed = 1 / fadeTime;
			audioAnimator.SetTrigger("FadeOut");
		}
	}
	
	public void SlowDown(float fadeTime)
	{
		audioAnimator.speed = 1 / fadeTime;
		audioAnimator.SetTrigger("SlowDown");
	}

	public void PlayTitleScreenTrack()
	{
		audioSource.Stop();
		
		playTrackDelay.Stop();
		playTrackDelay.Start(gameObject, delegate {
			// The title track starts after the delay with a 2 second fade-in and loops.
			playTrack(introTrack, 2, true);
		});
	}
	
	public void PlayTracks(AudioClip[] tracks, float fadeTime = 1.0f)
	{
		audioSource.Stop();
		
		playTrackDelay.Stop();
		playTrackDelay.Start(gameObject, delegate
		{
			// When the delay fires, tracks[0] is played looped with the requested fade.
			playTrack(tracks[0], fadeTime, true);
		});
	}
	
	private void playTrack(AudioClip clip, float fadeTime, bool loop)
	{
		// Pitch and loop are reset on every play. A null clip leaves the source stopped with no
		// fade-in.
		audioSource.pitch = 1;
		audioSource.loop = loop;
		
		if (clip != null)
		{
			FadeIn(fadeTime);
			audioSource.clip = clip;
			audioSource.Play();
		}
	}
	
	public bool IsPlayingTrack(AudioClip clip)
	{
		if (audioSource.clip == clip && audioSource.isPlaying)
		{
			return true;
		}
		
		return false;
	}
	
	public void StopTrack()
	{
		audioSource.Stop();
	}

	public void PauseMusicAndSound()
	{
		audioSource.Pause();
		pausedSnapshot.TransitionTo(0);
		// The pause is pushed so that UnpauseMusicAndSound's ClearSnapshot pops it and restores
		// whatever mix was active beneath it.
		snapshotStack.Push(pausedSnapshot);
	}
	
	public void UnpauseMusicAndSound()
	{
		audioSource.UnPause();
		ClearSnapshot(0);
	}

	public void SetNavSnapshot(float transitionTime)
	{
		// Contains scans the whole stack, so repeated calls push the nav snapshot only once, even
		// if a pause sits above it.
		if (snapshotStack.Contains(navSnapshot))
		{
			return;
		}
		else 
		{
			navSnapshot.TransitionTo(transitionTime);
			snapshotStack.Push(navSnapshot);
		}
	}

	public void ClearSnapshot(float transitionTime)
	{
		// Don't clear the unpaused snapshot off the stack
		if (snapshotStack.Count > 1)
		{
			snapshotStack.Pop();
		}
		// After the pop, the new top is applied again. For example, a stack of unpaused, nav,
		// paused returns to nav.
		snapshotStack.Peek().TransitionTo(transitionTime);
	}

	public void Mute(float transitionTime)
	{
		muteSnapshot.TransitionTo(transitionTime);
		// Each call pushes again, so every Mute needs its own ClearSnapshot to undo it.
		snapshotStack.Push(muteSnapshot);
	}
}
