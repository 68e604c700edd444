/*
 * While enabled, listens to this object's HealthAndDamageNew death event, and on death plays the
 * configured animation on the object tagged CameraShaker.
 */
using UnityEngine;

public class ShakeScreenOnDeath : MonoBehaviour {
	public CameraShakeAnimationType animationType;
	
	void OnEnable() {
		GetComponent<HealthAndDamageNew>().DeathEvent += deathEventHandler;
	}
	
	void OnDisable() {
		GetComponent<HealthAndDamageNew>().DeathEvent -= deathEventHandler;
	}

	void deathEventHandler(GameObject sender, DeathEventArgs eventArgs) {
		GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(animationType);
	}
}
