/*
 * Debug keyboard control of the camera target: 7 and 8 move its offset right and left by one unit,
 * and 9 and 0 move it up and down. The bracket keys change zoom by 0.05. GetKeyDown fires once per
 * press, so holding a key does not repeat.
 */
using UnityEngine;

public class CameraOverride : MonoBehaviour
{
	static readonly float OffsetAmount = 1.0f;
	static readonly float ZoomFactorAmount = 0.05f;

	CameraTarget cameraTarget;

	// Use this for initialization
	void Start()
	{
		// Needs an object tagged as the camera target that carries a CameraTarget component.
		cameraTarget = GameObject.FindWithTag(Tags.CameraTarget).GetComponent<CameraTarget>();
	}
	
	// Update is called once per frame
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Alpha7))
			cameraTarget.AdjustDebugOffset(OffsetAmount * Vector3.right);

		if (Input.GetKeyDown(KeyCode.Alpha8))
			cameraTarget.AdjustDebugOffset(-OffsetAmount * Vector3.right);

		if (Input.GetKeyDown(KeyCode.Alpha9))
			cameraTarget.AdjustDebugOffset(OffsetAmount * Vector3.up);

		if (Input.GetKeyDown(KeyCode.Alpha0))
			cameraTarget.AdjustDebugOffset(-OffsetAmount * Vector3.up);

		if (Input.GetKeyDown(KeyCode.LeftBracket))
			cameraTarget.AdjustDebugZoom(ZoomFactorAmount);

		if (Input.GetKeyDown(KeyCode.RightBracket))
			cameraTarget.AdjustDebugZoom(-ZoomFactorAmount);
	}
}
