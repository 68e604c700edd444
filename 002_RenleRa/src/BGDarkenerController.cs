using UnityEngine;

/// <summary>
/// Sits on the background camera and dims the background while an unlock sequence plays.
/// </summary>
public class BGDarkenerController : MonoBehaviour
{
	/// <summary>
	/// The dark overlay in front of the background; shown while darkened.
	/// </summary>
	public GameObject darkener;

	public void SetDarkener(bool darkened)
	{
		darkener.SetActive(darkened);
	}
}
