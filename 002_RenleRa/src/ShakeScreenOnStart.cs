using UnityEngine;

/// <summary>
/// On Start, plays the configured shake animation on the CameraShaker-tagged object, with optional
/// vibration.
/// </summary>
public class ShakeScreenOnStart : MonoBehaviour {
	public CameraShakeAnimationType animationType;
	public bool vibrate = true;

	void Start() {
		GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(animationType, vibrate);
	}
}
