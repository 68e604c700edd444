using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The point the camera mount follows: the ship, drawn toward the nearest registered focus target
/// in range, plus the debug offset while the debug override is on.
/// </summary>
public class CameraTarget : MonoBehaviour
{
	public static readonly float DefaultOrthographicSize = 40f;

	private class FocusTargetContainer
	{
		public GameObject target;
		public GameObject focusObject;
		public CameraFocusTarget properties;
	}

	public bool debugEnabled;

	private List<FocusTargetContainer> focusTargets = new List<FocusTargetContainer>();
	private Vector3 debugOffset;
	private float debugZoomFactor = 1f;

	void Update()
	{
		GameObject ship = GameObject.FindWithTag("Ship");
		if (!ship.NotNullAndActive())
		{
			return;
		}

		Vector3 shipPosition = ship.transform.position;
		Vector3 targetPosition = shipPosition;
		float nearestSqrDistance = Mathf.Infinity;

		// Destroyed targets are dropped.
		focusTargets.RemoveAll(container => container.target == null || container.focusObject == null);
		foreach (FocusTargetContainer container in focusTargets)
		{
			// Without properties a target draws the camera halfway to it from any distance.
			float radius = Mathf.Infinity;
			float weight = 0.5f;
			if (container.properties != null)
			{
				radius = container.properties.focusRadius;
				weight = container.properties.focusWeight;
			}

			Vector3 focusPosition = container.focusObject.transform.position;
			float sqrDistance = (focusPosition - shipPosition).sqrMagnitude;
			if (sqrDistance <= radius * radius && sqrDistance < nearestSqrDistance)
			{
				nearestSqrDistance = sqrDistance;
				targetPosition = Vector3.Lerp(shipPosition, focusPosition, weight);
			}
		}

		if (debugEnabled)
		{
			targetPosition += debugOffset;
		}
		transform.position = targetPosition;
	}

	/// <summary>
	/// The camera is drawn to focusObject (target itself when null) using focusProperties, or the
	/// target's own CameraFocusTarget when those are null.
	/// </summary>
	public void RegisterCameraFocusTarget(GameObject target, GameObject focusObject = null, CameraFocusTarget focusProperties = null)
	{
		FocusTargetContainer container = new FocusTargetContainer();
		container.target = target;
		container.focusObject = focusObject != null ? focusObject : target;
		container.properties = focusProperties != null ? focusProperties : target.GetComponent<CameraFocusTarget>();
		focusTargets.Add(container);
	}

	public void UnregisterCameraFocusTarget(GameObject target, GameObject focusObject = null)
	{
		GameObject focus = focusObject != null ? focusObject : target;
		focusTargets.RemoveAll(container => container.target == target && container.focusObject == focus);
	}

	public bool IsCameraFocusTargetRegistered(GameObject target)
	{
		return focusTargets.Exists(container => container.target == target);
	}

	public void AdjustDebugOffset(Vector3 offset)
	{
		debugOffset += offset;
	}

	/// <summary>
	/// Changes the main camera's zoom factor by amount, relative to the default size.
	/// </summary>
	public void AdjustDebugZoom(float amount)
	{
		debugZoomFactor += amount;
		Camera.main.orthographicSize = DefaultOrthographicSize * debugZoomFactor;
	}
}
