/*
 * Scrolls a credits panel upward each frame while making sure the credits track is playing, then
 * leaves the screen. Start caches the panel's RectTransform, decides how many controllers may
 * speed up the scroll, and starts the scroll coroutine. Update sets the speed that the coroutine
 * reads, and endCredits picks the next screen from returnToCampaign.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Class in charge of the credits screen functionality
/// </summary>
public class CreditsController : MonoBehaviour
{
	public GameObject creditsContainer;
	public AudioClip creditMusic;

	/// <summary>
	/// Both speeds are anchored-position units added once per frame, not per second, so the scroll
	/// rate follows the frame rate.
	/// </summary>
	private static readonly float MinScrollSpeed = 1.5f;
	private static readonly float MaxScrollSpeed = 20.0f;

	private float creditsContainerHeight;
	private float scrollSpeed;
	private RectTransform creditsContainerTransform;
	private int activeControllerCount = 1;

	public bool returnToCampaign { get; set; }

	private void OnEnable()
	{
	}

	private void OnDisable()
	{
	}

	private void Start()
	{
		creditsContainerTransform = creditsContainer.GetComponent<RectTransform>() as RectTransform;

		// The check stops an already playing credits track from being restarted.
		if(!AudioManager.SharedInstance.IsPlayingTrack(creditMusic))
		{
			AudioManager.SharedInstance.PlayTracks(new AudioClip[] { creditMusic }, 1.0f);
		}

		// returnToCampaign is read only here, so it must be set before Start runs; only a campaign
		// return in two-player mode adds the second controller.
		if(returnToCampaign)
		{
			if(GameStateManager.SharedInstance.currentGameMode == GameMode.Mode2P)
			{
				activeControllerCount = 2;
			}
			else
			{
				activeControllerCount = 1;
			}
		}
		else
		{
			activeControllerCount = 1;
		}

		StartCoroutine(scrollCredits());
	}

	private void Update()
	{
		// Holding jump on any counted controller sets the fast speed for this frame only; when no
		// one holds it, the next Update sets the slow speed again.
		for(int controllerIndex = 0; controllerIndex < activeControllerCount; ++controllerIndex)
		{
			PlayerNumber playerNumber = (PlayerNumber) controllerIndex;
			
			if(Controls.GetButton(PlayerManager.ControlString(playerNumber, Controls.ControlJumpBaseName)))
			{
				scrollSpeed = MaxScrollSpeed;
				return;
			}
		}

		scrollSpeed = MinScrollSpeed;
	}

	private IEnumerator scrollCredits()
	{
		// The loop ends once the panel has risen by its own height; for example, a height of 900
		// takes 600 frames at 1.5 per frame and 45 frames at 20.
		while(creditsContainerTransform.anchoredPosition.y < creditsContainerTransform.sizeDelta.y)
		{
			yield return null;
			// x is forced to 0 on every step, so any horizontal offset set on the panel is lost
			// after the first move.
			creditsContainerTransform.anchoredPosition = new Vector2(0.0f, creditsContainerTransform.anchoredPosition.y + scrollSpeed);
		}

		endCredits();
	}

	private void endCredits()
	{
		if(returnToCampaign)
		{
			GameManager.SharedInstance.StartCampaignSelectMenu(true, GameManager.SharedInstance.worldManager.worlds.Length, GameDifficulty.Normal, false, false);
		}
		else
		{
			GameManager.SharedInstance.StartTitleScreen();
		}
	}
}
