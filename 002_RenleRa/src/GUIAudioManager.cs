/*
 * Plays interface sound effects from a singleton that survives scene changes, using one AudioPool
 * per UI action. Each public Play method passes its pool to playPool, which calls that pool's
 * Play. PlayPause also starts the AudioSource on the same object, and StopMusic stops that source.
 * The pools are public fields that must be assigned, and the AudioSource is looked up in Awake, so
 * both must exist before any Play call.
 */
using UnityEngine;

public class GUIAudioManager : Singleton<GUIAudioManager>
{
	public AudioPool movePool;
	public AudioPool swipePool;
	public AudioPool confirmPool;
	public AudioPool cancelPool;
	public AudioPool launchMissionPool;
	public AudioPool pausePool;
	public AudioPool unpausePool;
	public AudioPool characterDoorOpenPool;
	public AudioPool characterDoorClosePool;
	public AudioPool characterConfirmPlayer1Pool;
	public AudioPool characterConfirmPlayer2Pool;
	public AudioPool characterSwipePool;
	public AudioPool campaignSwipePool;
	public AudioPool shipSwipePool;
	public AudioPool upgradeCancelPool;

	private AudioSource audioSource;

	private void Awake()
	{
		DontDestroyOnLoad(gameObject); //prevents GUIAudioManager from being destroyed between scenes

		audioSource = GetComponent<AudioSource>();
	}

	public void PlayMove()
	{
		playPool(movePool);
	}

	public void PlaySwipe()
	{
		playPool(swipePool);
	}

	public void PlayConfirm()
	{
		playPool(confirmPool);
	}

	public void PlayCancel()
	{
		playPool(cancelPool);
	}

	public void PlayLaunchMission()
	{
		playPool(launchMissionPool);
	}

	public void PlayPause()
	{
		playPool(pausePool);
		// Pausing plays both its pool and the object's own AudioSource; PlayUnpause plays only its
		// pool, so the source keeps playing until StopMusic is called.
		audioSource.Play();
	}

	public void PlayUnpause()
	{
		playPool(unpausePool);
	}

	public void PlayCharacterDoorOpen()
	{
		playPool(characterDoorOpenPool);
	}

	public void PlayCharacterDoorClose()
	{
		playPool(characterDoorClosePool);
	}

	public void PlayCharacterPlayer1Confirm()
	{
		playPool(characterConfirmPlayer1Pool);
	}

	public void PlayCharacterPlayer2Confirm()
	{
		playPool(characterConfirmPlayer2Pool);
	}

	public void PlayCharacterSwipe()
	{
		playPool(characterSwipePool);
	}

	public void PlayCampaignSwipe()
	{
		playPool(campaignSwipePool);
	}

	public void PlayShipSwipe()
	{
		playPool(shipSwipePool);
	}

	public void PlayUpgradeCancel()
	{
		playPool(upgradeCancelPool);
	}

	public void StopMusic()
	{
		audioSource.Stop();
	}

	/// <summary>
	/// Every pool sound goes through this one method.
	/// </summary>
	private void playPool(AudioPool audioPool)
	{
		audioPool.Play();
	}
}
