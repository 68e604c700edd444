using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A run of Bezier curves travelled one after another; also builds circles from quarter arcs.
/// </summary>
public class BezierPath
{
	/// <summary>
	/// Control point distance, as a fraction of the radius, for a cubic curve close to a quarter
	/// circle: 4/3 * tan(90 degrees / 4).
	/// </summary>
	private static readonly float QuarterCircleControlFactor = 0.5522847f;

	public List<BezierCurve> curves;

	public BezierPath()
	{
		curves = new List<BezierCurve>();
	}

	public BezierPath(BezierCurve curve)
	{
		curves = new List<BezierCurve>();
		curves.Add(curve);
	}

	/// <summary>
	/// A full circle round center that starts and ends at startPoint, turning about axis.
	/// </summary>
	public static BezierPath CircularBezierPath(Vector3 center, Vector3 startPoint, Vector3 axis, bool clockwise)
	{
		return CircularBezierPathPartial(center, startPoint, axis, clockwise, 4);
	}

	/// <summary>
	/// numberOfQuarters quarter circles round center, starting at startPoint.
	/// </summary>
	public static BezierPath CircularBezierPathPartial(Vector3 center, Vector3 startPoint, Vector3 axis, bool clockwise, int numberOfQuarters)
	{
		BezierPath path = new BezierPath();
		Vector3 normal = axis.normalized;
		Vector3 radius = startPoint - center;

		for (int i = 0; i < numberOfQuarters; i++)
		{
			// A quarter turn about the axis: counterclockwise is normal x radius.
			Vector3 nextRadius = Vector3.Cross(normal, radius) + normal * Vector3.Dot(normal, radius);
			if (clockwise)
				nextRadius = -Vector3.Cross(normal, radius) + normal * Vector3.Dot(normal, radius);

			Vector3 arcStart = center + radius;
			Vector3 arcEnd = center + nextRadius;
			path.curves.Add(new BezierCurve(arcStart, arcStart + nextRadius * QuarterCircleControlFactor, arcEnd + radius * QuarterCircleControlFactor, arcEnd));
			radius = nextRadius;
		}

		return path;
	}

	public Vector3 startPoint
	{
		get { return curves[0].start; }
	}

	/// <summary>
	/// Runs the path backwards from its end.
	/// </summary>
	public void Reverse()
	{
		curves.Reverse();
		for (int i = 0; i < curves.Count; i++)
			curves[i] = curves[i].Reversed();
	}

	public void Append(IEnumerable<BezierCurve> moreCurves)
	{
		curves.AddRange(moreCurves);
	}
}
