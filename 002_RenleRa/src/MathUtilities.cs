/*
 * Serializable ranges with public Minimum and Maximum fields, so they are editable as Unity
 * fields. Containment checks delegate to MathUtilities; the float and int subclasses add random
 * picks and interpolation.
 */
using System;
using UnityEngine;

[Serializable()]
public class Range<T> where T : System.IComparable<T>
{
	public T Minimum;
	public T Maximum;

	public Range()
	{
	}

	public Range(T min, T max)
	{
		Minimum = min;
		Maximum = max;
	}

	public bool ContainsInclusive(T checkValue)
	{
		return MathUtilities.BetweenInclusive(checkValue, Minimum, Maximum);
	}

	public bool ContainsExclusive(T checkValue)
	{
		return MathUtilities.BetweenExclusive(checkValue, Minimum, Maximum);
	}

	public bool ContainsInclusiveExclusive(T checkValue)
	{
		return MathUtilities.BetweenInclusiveExclusive(checkValue, Minimum, Maximum);
	}

	public bool ContainsExclusiveInclusive(T checkValue)
	{
		return MathUtilities.BetweenExclusiveInclusive(checkValue, Minimum, Maximum);
	}

	public override string ToString()
	{
		return string.Format("({0}, {1})", Minimum, Maximum);
	}
}

[Serializable()]
public class Rangef : Range<float>
{
	public Rangef(float min, float max)
	{
		Minimum = min;
		Maximum = max;
	}

	public float RandomValue()
	{
		// Unity's float Range can return either end.
		return UnityEngine.Random.Range(Minimum, Maximum);
	}

	public float EvaluateNormalized(float value)
	{
		// Unclamped linear mapping: with range (10, 20), 0.25 gives 12.5 and 1.5 gives 25.
		return Minimum + (Maximum - Minimum) * value;
	}
}

[Serializable()]
public class Rangei : Range<int>
{
	public Rangei(int min, int max)
	{
		Minimum = min;
		Maximum = max;
	}

	/// <summary>
	/// Unity's integer Range excludes its maximum, hence the adjustments here. With range (2, 5):
	/// Inclusive picks 2..5, Exclusive 3..4, InclusiveExclusive 2..4, ExclusiveInclusive 3..5.
	/// </summary>
	public int RandomValueInclusive()
	{
		return UnityEngine.Random.Range(Minimum, Maximum + 1);
	}

	public int RandomValueExclusive()
	{
		return UnityEngine.Random.Range(Minimum + 1, Maximum);
	}

	public int RandomValueInclusiveExclusive()
	{
		return UnityEngine.Random.Range(Minimum, Maximum);
	}

	public int RandomValueExclusiveInclusive()
	{
		return UnityEngine.Random.Range(Minimum + 1, Maximum + 1);
	}
}
