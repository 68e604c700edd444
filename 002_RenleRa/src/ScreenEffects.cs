/*
 * Scene singleton for screen overlays: red vignettes in three strengths, a held stay-damage
 * vignette, an alarm flash with sound, and an underwater vignette shown by activation.
 * BeginRedVignetteStayDamage and EndRedVignetteStayDamage adjust a counter. While it is above
 * zero, Update replays the stay-damage clip whenever the vignette's Animation is idle.
 */
using UnityEngine;

public class ScreenEffects : SceneSingleton<ScreenEffects>
{
	public GameObject redVignette;
	public GameObject underwaterVignette;
	public GameObject alarmFlash;

	public GameObject alarmFlashAudioPrefab;

	/// <summary>
	/// Begin calls not yet matched by End; it is not clamped, so extra End calls take it below
	/// zero.
	/// </summary>
	private int redVignetteStayDamageCount;

	void Update()
	{
		// For example, two Begins and one End leave 1: the Minor clip from End plays out, then the
		// stay clip resumes and loops.
		if (redVignetteStayDamageCount > 0)
		{
			if (!redVignette.GetComponent<Animation>().isPlaying)
			{
				redVignette.GetComponent<Animation>().Play("RedVignetteStayDamage");
			}
		}
	}

	public void ShowRedVignette()
	{
		redVignette.GetComponent<Animation>().Play("RedVignette");
	}

	public void ShowRedVignetteMedium()
	{
		redVignette.GetComponent<Animation>().Play("RedVignetteMedium");
	}

	public void ShowRedVignetteMinor()
	{
		redVignette.GetComponent<Animation>().Play("RedVignetteMinor");
	}

	public void BeginRedVignetteStayDamage()
	{
		redVignetteStayDamageCount++;
		// A one-shot vignette already playing is not cut off; Update starts the stay clip once it
		// finishes.
		if (!redVignette.GetComponent<Animation>().isPlaying)
		{
        	playRedVignetteStayDamageAnimation();
		}
	}

	private void playRedVignetteStayDamageAnimation()
	{
		redVignette.GetComponent<Animation>().Play("RedVignetteStayDamage");
	}

	public void EndRedVignetteStayDamage()
	{
		redVignetteStayDamageCount--;
		// The Minor clip plays even if other stay-damage sources remain, after which Update
		// resumes the stay clip.
		redVignette.GetComponent<Animation>().Play("RedVignetteMinor");
	}

	public void ShowAlarmFlash()
	{
		// While the flash plays, further calls are ignored, so audio instances do not stack.
		if (!alarmFlash.GetComponent<Animation>().isPlaying)
		{
	    	alarmFlash.GetComponent<Animation>().Play("AlarmFlash");

			// instantiate alarm flash audio
			GameObject alarmFlashAudio = Instantiate(alarmFlashAudioPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			Transform alarmFlashAudioTransform = alarmFlashAudio.GetComponent<Transform>();
			
			// set camera position
			alarmFlashAudioTransform.position = GameObject.FindWithTag("MainCamera").GetComponent<Transform>().position;
			alarmFlashAudioTransform.position = new Vector3(alarmFlashAudio.transform.position.x, alarmFlashAudio.transform.position.y, 0f);
	    }
	}

	public void ShowUnderwaterVignette()
	{
		underwaterVignette.SetActive(true);
	}

	public void HideUnderwaterVignette()
	{
		underwaterVignette.SetActive(false);
	}
}
