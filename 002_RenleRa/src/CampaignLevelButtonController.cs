/*
 * Fills in one campaign level button: its title, rescued-friend icons with hard-mode stars, four
 * best-time labels and an optional gear icon. The `unlocked` property is what locks or unlocks the
 * button. Awake must have run before `unlocked` is set, because the setter uses the Animator and
 * Button that Awake fetches.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CampaignLevelButtonController : MonoBehaviour
{
	public Text levelTitle;
	public FriendsRescued[] friendsRescued;
	public Text anyNormalText;
	public Text anyHardText;
	public Text allNormalText;
	public Text allHardText;
	public Image gearIcon;

	[Serializable]
	public class FriendsRescued
	{
		public Image friendIcon;
		public GameObject starIcon;
	}

	private bool _unlocked;

	private Animator animator;
	private Button button;

	// Monobehaviour

	void Awake()
	{
		animator = GetComponent<Animator>();
		button = GetComponent<Button>();
	}

	// Public

	public void SetFriends(int completed, int completedHard)
	{
		// Slot i is white when i < completed and black otherwise, and its star shows only when i <
		// completedHard. For example, three slots with completed = 2 and completedHard = 1 give
		// white, white, black, with a star on the first slot only.
		for (int i = 0; i < friendsRescued.Length; i++)
		{
			if (i < completed)
			{
				friendsRescued[i].friendIcon.color = new Color(1f, 1f, 1f, 1f);
			}
			else
			{
				friendsRescued[i].friendIcon.color = new Color(0f, 0f, 0f, 1f);
			}
			friendsRescued[i].starIcon.SetActive(i < completedHard);
		}
	}

	public void SetLevelTitle(int levelNumber, string title, bool completed)
	{
		if (completed)
		{
			levelTitle.text = levelNumber + ". " + title;
		}
		else
		{
			// An uncompleted level hides its real title but still shows its number, e.g. "3. ? ?
			// ?".
			levelTitle.text = levelNumber + ". ? ? ?";
		}		
	}


	public void SetTimes(float anyNormal, float anyHard, float allNormal, float allHard)
	{
		// A time of zero or less leaves the label's existing text untouched, so no "0:00" is ever
		// written.
		if (anyNormal > 0)
		{
			anyNormalText.text = convertToMinutesSeconds(anyNormal);
		}

		if (anyHard > 0)
		{
			anyHardText.text = convertToMinutesSeconds(anyHard);
		}

		if (allNormal > 0)
		{
			allNormalText.text = convertToMinutesSeconds(allNormal);
		}

		if (allHard > 0)
		{
			allHardText.text = convertToMinutesSeconds(allHard);
		}
	}

	public void SetGearIcon(bool completed)
	{
		if (gearIcon != null)
		{
			if (completed)
			{
				gearIcon.color = new Color(1f, 1f, 1f, 1f);
			}
			else
			{
				gearIcon.color = new Color(0f, 0f, 0f, 1f);
			}
		}
	}

	private string convertToMinutesSeconds(float levelTime)
	{
		// The cast truncates to whole seconds before splitting. For example, 125.7 becomes 125,
		// which gives "2:05", and D2 pads the seconds to two digits.
		return ((int)levelTime / 60) + ":" + ((int)levelTime % 60).ToString("D2");
	}

	public bool unlocked
	{
		get
		{
			return _unlocked;
		}
		set
		{
			// Setting this one property drives both the Animator's Unlocked flag and the Button's
			// interactability, so the two stay in step.
			animator.SetBool("Unlocked", value);
			button.interactable = value;

			_unlocked = value;
		}
	}
}
