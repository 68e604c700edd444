using UnityEngine;

/// <summary>
/// Editor drawing helpers for debugging paths in the scene view.
/// </summary>
public static class GizmoUtilities
{
	private static readonly int SegmentsPerCurve = 16;

	public static void DrawBezierPath(BezierPath path)
	{
		foreach (BezierCurve curve in path.curves)
		{
			Vector3 previous = curve.Position(0f);
			for (int i = 1; i <= SegmentsPerCurve; i++)
			{
				Vector3 current = curve.Position((float)i / SegmentsPerCurve);
				Gizmos.DrawLine(previous, current);
				previous = current;
			}
		}
	}
}
