using System.Collections;
using UnityEngine;

/// <summary>
/// Moves the camera mount after the CameraTarget while following is held, and pans it for
/// sequences that take the camera away.
/// </summary>
public class CameraFollow : MonoBehaviour
{
	/// <summary>
	/// Follows only while at least one holder has incremented it.
	/// </summary>
	public CountedBoolean following;
	/// <summary>
	/// How fast the mount closes in: each frame it covers this times the frame time of the distance
	/// left.
	/// </summary>
	public float followSharpness = 8f;

	void LateUpdate()
	{
		if (following)
		{
			transform.position = Vector3.Lerp(transform.position, currentTargetPosition(), Mathf.Clamp01(followSharpness * Time.deltaTime));
		}
	}

	public void SnapToCurrentTargetPosition()
	{
		transform.position = currentTargetPosition();
	}

	/// <summary>
	/// Moves the mount to position over duration, eased in and out unless another ease is given.
	/// </summary>
	public IEnumerator PanToPosition(Vector3 position, float duration, MathUtilities.EaseFunction easeFunction = null)
	{
		if (easeFunction == null)
		{
			easeFunction = MathUtilities.EaseInOutCubic;
		}

		Vector3 startPosition = transform.position;
		float elapsedTime = 0;
		while (elapsedTime < duration)
		{
			transform.position = startPosition + (position - startPosition) * easeFunction(elapsedTime, 0, 1, duration);
			yield return null;
			elapsedTime += Time.deltaTime;
		}
		transform.position = position;
	}

	private Vector3 currentTargetPosition()
	{
		return GameObject.FindWithTag("CameraTarget").transform.position;
	}
}
