using UnityEngine;

/// <summary>
/// Shakes the camera: the animator plays the shake animations, rumbles and sway, and a directional
/// shake kicks the camera by an offset that then eases back.
/// </summary>
public class CameraShakerController : MonoBehaviour
{
	/// <summary>
	/// How fast a directional kick eases back: each frame this times the frame time of it is undone.
	/// </summary>
	public float directionalShakeRecovery = 10f;

	private Animator animator;
	private Vector3 directionalOffset;

	void Awake()
	{
		animator = GetComponent<Animator>();
	}

	void LateUpdate()
	{
		Vector3 previousOffset = directionalOffset;
		directionalOffset = Vector3.Lerp(directionalOffset, Vector3.zero, Mathf.Clamp01(directionalShakeRecovery * Time.deltaTime));
		// Applied as a change so the animated position underneath is kept.
		transform.localPosition += directionalOffset - previousOffset;
	}

	public void ShakeCameraAnimation(CameraShakeAnimationType animationType, bool vibrate = true)
	{
		animator.SetTrigger(animationType.ToString());
	}

	public void ShakeCameraDirectional(Vector3 offset)
	{
		directionalOffset += offset;
		transform.localPosition += offset;
	}

	public void BeginRumble()
	{
		animator.SetBool("Rumble", true);
	}

	public void EndRumble()
	{
		animator.SetBool("Rumble", false);
	}

	public void BeginSwaying()
	{
		animator.SetBool("Swaying", true);
	}

	public void EndSwaying()
	{
		animator.SetBool("Swaying", false);
	}

	public void PlayTutorialIntroRumble()
	{
		animator.SetTrigger("TutorialIntroRumble");
	}
}
