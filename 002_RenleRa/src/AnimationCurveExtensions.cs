using UnityEngine;

/// <summary>
/// Evaluates a curve by progress across its keys: 0 is the first key's time and 1 the last's.
/// </summary>
public static class AnimationCurveExtensions
{
	public static float EvaluateNormalized(this AnimationCurve curve, float normalizedTime)
	{
		float startTime = curve[0].time;
		float endTime = curve[curve.length - 1].time;
		return curve.Evaluate(Mathf.LerpUnclamped(startTime, endTime, normalizedTime));
	}
}
