using System;
using UnityEngine;

/// <summary>
/// Range tests, rescaling, easing, random and angle helpers. The ease functions take the elapsed
/// time, the start value, the end value and the duration, and are not clamped.
/// </summary>
public static class MathUtilities
{
	public delegate float EaseFunction(float time, float start, float end, float duration);

	public static bool BetweenInclusive<T>(T value, T minimum, T maximum) where T : IComparable<T>
	{
		return value.CompareTo(minimum) >= 0 && value.CompareTo(maximum) <= 0;
	}

	public static bool BetweenExclusive<T>(T value, T minimum, T maximum) where T : IComparable<T>
	{
		return value.CompareTo(minimum) > 0 && value.CompareTo(maximum) < 0;
	}

	public static bool BetweenInclusiveExclusive<T>(T value, T minimum, T maximum) where T : IComparable<T>
	{
		return value.CompareTo(minimum) >= 0 && value.CompareTo(maximum) < 0;
	}

	public static bool BetweenExclusiveInclusive<T>(T value, T minimum, T maximum) where T : IComparable<T>
	{
		return value.CompareTo(minimum) > 0 && value.CompareTo(maximum) <= 0;
	}

	/// <summary>
	/// Maps value linearly from fromMin..fromMax onto toMin..toMax; either range may run backwards.
	/// With clamp the result stays between toMin and toMax.
	/// </summary>
	public static float RescaleToRange(float fromMin, float fromMax, float toMin, float toMax, float value, bool clamp = false)
	{
		float t = (value - fromMin) / (fromMax - fromMin);
		if (clamp)
		{
			t = Mathf.Clamp01(t);
		}
		return toMin + (toMax - toMin) * t;
	}

	/// <summary>
	/// Wraps value into 0..maximum, so 370 with maximum 360 gives 10 and -10 gives 350.
	/// </summary>
	public static float CyclicClamp(float value, float maximum)
	{
		float result = value % maximum;
		return result < 0 ? result + maximum : result;
	}

	/// <summary>
	/// Cosine of the angle between the vectors: 1 same direction, 0 perpendicular, -1 opposite.
	/// </summary>
	public static float VectorSimilarity(Vector3 a, Vector3 b)
	{
		return Vector3.Dot(a.normalized, b.normalized);
	}

	public static bool Approximately(Vector3 a, Vector3 b)
	{
		return Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.y, b.y) && Mathf.Approximately(a.z, b.z);
	}

	/// <summary>
	/// The vector turned 90 degrees counterclockwise in the XY plane, with z zeroed.
	/// </summary>
	public static Vector3 PerpendicularVectorXY(Vector3 vector)
	{
		return new Vector3(-vector.y, vector.x, 0f);
	}

	public static Vector3 HadamardProduct(Vector3 a, Vector3 b)
	{
		return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	}

	public static Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 eulerAngles)
	{
		return Quaternion.Euler(eulerAngles) * (point - pivot) + pivot;
	}

	/// <summary>
	/// Turns from toward to by at most maxDegrees, keeping the length of from.
	/// </summary>
	public static Vector3 RotateTowards(Vector3 from, Vector3 to, float maxDegrees)
	{
		return Vector3.RotateTowards(from, to, maxDegrees * Mathf.Deg2Rad, 0f);
	}

	/// <summary>
	/// Degrees subtended at the centre of a circle of the given radius by an arc of arcLength.
	/// </summary>
	public static float ArcAngleDegrees(float radius, float arcLength)
	{
		return arcLength / radius * Mathf.Rad2Deg;
	}

	/// <summary>
	/// Whether the line through origin along direction passes within radius of center. With
	/// forwardOnly the sphere must lie ahead of the origin (or contain it).
	/// </summary>
	public static bool RaySphereCollision(Vector3 origin, Vector3 direction, Vector3 center, float radius, bool forwardOnly = false)
	{
		Vector3 toCenter = center - origin;
		if (toCenter.sqrMagnitude <= radius * radius)
		{
			return true;
		}
		Vector3 unitDirection = direction.normalized;
		float along = Vector3.Dot(toCenter, unitDirection);
		if (forwardOnly && along < 0f)
		{
			return false;
		}
		return (toCenter - unitDirection * along).sqrMagnitude <= radius * radius;
	}

	public static Rect InsetRect(Rect rect, float xInset, float yInset)
	{
		return new Rect(rect.x + xInset, rect.y + yInset, rect.width - 2f * xInset, rect.height - 2f * yInset);
	}

	public static Vector3 RandomPointInsideRect(Rect rect)
	{
		return new Vector3(UnityEngine.Random.Range(rect.xMin, rect.xMax), UnityEngine.Random.Range(rect.yMin, rect.yMax), 0f);
	}

	/// <summary>
	/// A random point on the unit circle.
	/// </summary>
	public static Vector2 RandomOnUnitCircle()
	{
		float angle = UnityEngine.Random.Range(0f, 2f * Mathf.PI);
		return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
	}

	/// <summary>
	/// A random point on the unit circle in the XY plane.
	/// </summary>
	public static Vector3 RandomOnUnitDisc()
	{
		return RandomOnUnitCircle();
	}

	public static bool RandomBool()
	{
		return UnityEngine.Random.Range(0, 2) == 0;
	}

	/// <summary>
	/// True with the given probability: 0 never, 1 always.
	/// </summary>
	public static bool DecideFromProbability(float probability)
	{
		return UnityEngine.Random.value < probability;
	}

	public static int RandomPositiveNegative()
	{
		return RandomBool() ? 1 : -1;
	}

	/// <summary>
	/// -1, 0 or 1 with equal chance.
	/// </summary>
	public static int RandomPositiveNegativeZero()
	{
		return UnityEngine.Random.Range(-1, 2);
	}

	public static Vector3 SmoothStep(Vector3 from, Vector3 to, float t)
	{
		return new Vector3(Mathf.SmoothStep(from.x, to.x, t), Mathf.SmoothStep(from.y, to.y, t), Mathf.SmoothStep(from.z, to.z, t));
	}

	/// <summary>
	/// Eases each component from start to end. With clamp the elapsed time is kept within
	/// 0..duration, so the result never passes end.
	/// </summary>
	public static Vector3 Ease(this Vector3 start, Vector3 end, float elapsedTime, float duration, bool clamp, EaseFunction easeFunction)
	{
		if (clamp)
		{
			elapsedTime = Mathf.Clamp(elapsedTime, 0f, duration);
		}
		return new Vector3(easeFunction(elapsedTime, start.x, end.x, duration), easeFunction(elapsedTime, start.y, end.y, duration), easeFunction(elapsedTime, start.z, end.z, duration));
	}

	public static float EaseInCubic(float time, float start, float end, float duration)
	{
		float t = time / duration;
		return start + (end - start) * t * t * t;
	}

	public static float EaseOutCubic(float time, float start, float end, float duration)
	{
		return EaseOutCubicChange(time, start, end - start, duration);
	}

	/// <summary>
	/// Ease out cubic given the total change instead of the end value.
	/// </summary>
	public static float EaseOutCubicChange(float time, float start, float change, float duration)
	{
		float t = time / duration - 1f;
		return start + change * (t * t * t + 1f);
	}

	public static float EaseInOutCubic(float time, float start, float end, float duration)
	{
		float t = time / (duration / 2f);
		float change = end - start;
		if (t < 1f)
		{
			return start + change / 2f * t * t * t;
		}
		t -= 2f;
		return start + change / 2f * (t * t * t + 2f);
	}

	public static float EaseInOutQuadratic(float time, float start, float end, float duration)
	{
		float t = time / (duration / 2f);
		float change = end - start;
		if (t < 1f)
		{
			return start + change / 2f * t * t;
		}
		t -= 1f;
		return start - change / 2f * (t * (t - 2f) - 1f);
	}
}
