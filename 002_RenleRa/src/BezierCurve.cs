using UnityEngine;

/// <summary>
/// A cubic Bezier curve through start and end points, shaped by two control points. Lengths and
/// distances along it are measured by sampling.
/// </summary>
public class BezierCurve
{
	private static readonly int LengthSamples = 32;
	private static readonly int ParameterSteps = 256;

	private Vector3 startPoint;
	private Vector3 startControlPoint;
	private Vector3 endControlPoint;
	private Vector3 endPoint;
	private float length = -1f;

	public BezierCurve(Vector3 startPoint, Vector3 startControlPoint, Vector3 endControlPoint, Vector3 endPoint)
	{
		this.startPoint = startPoint;
		this.startControlPoint = startControlPoint;
		this.endControlPoint = endControlPoint;
		this.endPoint = endPoint;
	}

	/// <summary>
	/// The curve leaves start along startTangent and arrives at end moving along endTangent.
	/// </summary>
	public static BezierCurve BezierCurveWithTangents(Vector3 start, Vector3 startTangent, Vector3 end, Vector3 endTangent)
	{
		return new BezierCurve(start, start + startTangent, end - endTangent, end);
	}

	public Vector3 Position(float t)
	{
		float u = 1f - t;
		return u * u * u * startPoint + 3f * u * u * t * startControlPoint + 3f * u * t * t * endControlPoint + t * t * t * endPoint;
	}

	/// <summary>
	/// The derivative at t; it points the way the curve runs.
	/// </summary>
	public Vector3 Tangent(float t)
	{
		float u = 1f - t;
		return 3f * u * u * (startControlPoint - startPoint) + 6f * u * t * (endControlPoint - startControlPoint) + 3f * t * t * (endPoint - endControlPoint);
	}

	public Vector3 CalculateStartTangent()
	{
		return Tangent(0f);
	}

	public float approximateLength
	{
		get
		{
			if (length < 0f)
			{
				length = 0f;
				Vector3 previous = startPoint;
				for (int i = 1; i <= LengthSamples; i++)
				{
					Vector3 current = Position((float)i / LengthSamples);
					length += (current - previous).magnitude;
					previous = current;
				}
			}
			return length;
		}
	}

	/// <summary>
	/// The parameter reached by travelling distance along the curve from startParameter; the end
	/// of the curve (1) if the distance runs past it.
	/// </summary>
	public float? ApproximateParameterValue(float distance, float startParameter)
	{
		float step = 1f / ParameterSteps;
		float t = startParameter;
		float travelled = 0f;
		Vector3 previous = Position(t);

		while (t < 1f)
		{
			float nextT = Mathf.Min(t + step, 1f);
			Vector3 next = Position(nextT);
			float segment = (next - previous).magnitude;
			if (travelled + segment >= distance)
				return segment > 0f ? t + (nextT - t) * (distance - travelled) / segment : nextT;

			travelled += segment;
			previous = next;
			t = nextT;
		}

		return 1f;
	}

	public Vector3 start
	{
		get { return startPoint; }
	}

	public BezierCurve Reversed()
	{
		return new BezierCurve(endPoint, endControlPoint, startControlPoint, startPoint);
	}
}
