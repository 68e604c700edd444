/*
 * Shows one row of upgrade buttons as locked or unlocked: locking dims the row's CanvasGroup and
 * optional line to 0.3 alpha and stops each button submitting, while unlocking restores full alpha
 * and lets every button submit again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeRowController : MonoBehaviour {

	// ------------ Properties ------------ 
	public UpgradeManager.Rank unlockAtRank;
	public Image horizontalLine;
	public UpgradeButtonController[] buttons;
	
	// ------------ Private Variables ------------ 
	private static readonly float LockedAlpha = .3f;
	private CanvasGroup canvasGroup;
	

	// ------------ Unity Calls ------------ 
	
	public void Awake()
	{
		canvasGroup = GetComponent<CanvasGroup>();
	}


	// ------------ Public Methods ------------ 
	
	public void LockRow ()
	{
		canvasGroup.alpha = LockedAlpha;
		// The line is optional, and its color is reset to white, so any other tint is replaced.
		if(horizontalLine != null)
		{
			horizontalLine.color = new Color(1,1,1,LockedAlpha);
		}
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].SetCanSubmit(false);
		}
	}
	
	public void UnlockRow ()
	{
		canvasGroup.alpha = 1;
		if(horizontalLine != null)
		{
			horizontalLine.color = new Color(1,1,1,1);
		}
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].SetCanSubmit(true);
		}
	}
}
