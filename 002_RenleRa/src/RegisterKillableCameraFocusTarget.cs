using UnityEngine;

/// <summary>
/// Registers this object as a camera focus target when it starts, focusing on optionalFocusObject
/// when set, and unregisters it when its health runs out.
/// </summary>
public class RegisterKillableCameraFocusTarget : MonoBehaviour
{
	public GameObject optionalFocusObject;

	void Start()
	{
		GetComponent<HealthAndDamageNew>().DeathEvent += deathEventHandler;
		GameObject.FindWithTag("CameraTarget").GetComponent<CameraTarget>().RegisterCameraFocusTarget(gameObject, optionalFocusObject);
	}

	private void deathEventHandler(GameObject sender, DeathEventArgs eventArgs)
	{
		GetComponent<HealthAndDamageNew>().DeathEvent -= deathEventHandler;
		GameObject.FindWithTag("CameraTarget").GetComponent<CameraTarget>().UnregisterCameraFocusTarget(gameObject, optionalFocusObject);
	}
}
