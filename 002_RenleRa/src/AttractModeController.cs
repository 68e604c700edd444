/*
 * Ends attract mode on the first sign of a player or a failing ship. Each frame Update checks the
 * demo ship's health and every fire, back, jump and switch button for both players, plus stick
 * axes and any key. When one trips, it fades out over 2 to the title screen. The exiting flag
 * makes this happen once and hides the blinking prompt that OnGUI draws.
 */
using UnityEngine;

public class AttractModeController : MonoBehaviour
{
	public GUIStyle style;
	
	private static readonly float Height = 200;

	private bool exiting;
	
	private HealthAndDamageNew shipHD;

	private void Start()
	{
		shipHD = GameObject.FindWithTag("Ship").GetComponent<HealthAndDamageNew>();
	}

	private void Update()
	{
		if (!exiting)
		{
			if (shipHD.health < 40 ||
				Controls.GetAxis("1P Horizontal", "1P Vertical") > 0.05f ||
				Controls.GetAxis("1P Vertical", "1P Horizontal") > 0.05f ||
				Controls.GetButton("1P Fire") ||
				Controls.GetButton("1P Back") ||
				Controls.GetButton("1P Jump") ||
				Controls.GetAxis("2P Horizontal", "2P Vertical") > 0.05f ||
				Controls.GetAxis("2P Vertical", "2P Horizontal") > 0.05f ||
				Controls.GetButton("1P Switch") ||
				Controls.GetButton("2P Fire") ||
				Controls.GetButton("2P Back") ||
				Controls.GetButton("2P Jump") ||
				Controls.GetButton("2P Switch") ||
				Input.anyKey)
			{
				exiting = true;
				GameManager.SharedInstance.FadeOutToScreen(2, false, GameManager.SharedInstance.StartTitleScreen);
			}
		}
	}

	void OnGUI()
	{
		if (!exiting)
		{
			// Alpha is min(1, sin(6.5t)+1). It stays at 1 while the sine is positive and dips
			// toward 0 as the sine nears -1; for example, a sine of -0.5 gives alpha 0.5. One
			// cycle lasts about 0.97 seconds.
			style.normal.textColor = new Color(1, 1, 1, Mathf.Min(1, Mathf.Sin(6.5f * Time.time) + 1));
			// The label's top sits at 85% of screen height and spans the full width.
			GUI.Label(new Rect(0, Screen.height - Screen.height * 0.15f, Screen.width, Height), "PRESS BUTTON TO PLAY", style);
		}
	}
}
