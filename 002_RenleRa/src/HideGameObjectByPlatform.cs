using UnityEngine;

/// <summary>
/// Class to hide based on a platform
/// </summary>
public class HideGameObjectByPlatform : MonoBehaviour
{
	public Platforms hideOnPlatform;

	private void Awake()
	{
		// Hides on Steam only. Any other selected value leaves the object active.
		if(hideOnPlatform == Platforms.Steam)
		{
			gameObject.SetActive(false);
		}
	}
}
