/*
 * Keeps one upgrade button's submit flag and mirrors it into the Animator's CanSubmit bool;
 * marking the button unlocked turns submitting off and shows its unlocked object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeButtonController : MonoBehaviour {

	// ---------- Enums ----------
	public enum UpgradeType
	{
		GemSlotUnlock,
		ShipUnlock
	}

	// ---------- Properties ------
	public UpgradeType upgradeType;
	public string upgradeTitleKey;
	public string upgradeDescriptionKey;
	public Image upgradeImage;
	public GameObject unlockedGameObject;
	
	// ---------- Private variables ------
	private bool _canSubmit = true;
	private Animator animator;
	
	// ------------ Unity calls ------------ 
	private void Awake()
	{
		animator = GetComponent<Animator>();
	}
	
	// ------------ Public Functions ------------ 
	public bool canSubmit
	{
		get { return _canSubmit; }
		set { _canSubmit = value; }
	}

	public void SetButtonUnlocked ()
	{
		SetCanSubmit(false);
		unlockedGameObject.SetActive(true);
	}

	/// <summary>
	/// Relies on Awake having cached the Animator first; setting the canSubmit property alone would
	/// leave the animation out of step with the flag.
	/// </summary>
	public void SetCanSubmit (bool value)
	{
		canSubmit = value;
		animator.SetBool("CanSubmit",value);
	}
}
