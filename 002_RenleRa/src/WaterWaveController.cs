using UnityEngine;

/// <summary>
/// A wave raised by Cetus that runs round its water planet along a path, starting a little behind
/// Cetus's head. It is removed when it reaches the end of the path or when Cetus is defeated.
/// </summary>
public class WaterWaveController : MonoBehaviour
{
	private CetusController parentCetus;

	public void RegisterParentCetus(GameObject cetus)
	{
		parentCetus = cetus.GetComponent<CetusController>();
		parentCetus.AllSegmentsDestroyedEvent += cetusDefeated;
	}

	/// <summary>
	/// The wave rises at the path's start facing away from the planet centre; after delay seconds
	/// it follows the path at speed, turning with it.
	/// </summary>
	public void Grow(BezierPath path, Transform planetTransform, float speed, float delay)
	{
		transform.position = path.startPoint;
		transform.AlignUpAxisToVector(transform.position - planetTransform.position);

		CoroutineTimer.RunTimer(delay, gameObject, delegate {
			MoveAlongBezierPath mover = gameObject.AddComponent<MoveAlongBezierPath>();
			mover.MoveAlongPath(path, speed, true, delegate { Destroy(gameObject); });
		});
	}

	void OnDestroy()
	{
		parentCetus.AllSegmentsDestroyedEvent -= cetusDefeated;
	}

	private void cetusDefeated(GameObject cetus)
	{
		Destroy(gameObject);
	}
}
