using System;
using System.Collections.Generic;

namespace AOTUtilities
{
	/// <summary>
	/// Compares enum keys by their integer values, so dictionaries keyed by an enum need no default
	/// comparer made at run time (which ahead-of-time compiled platforms lack).
	/// </summary>
	public class EnumComparer<T> : IEqualityComparer<T> where T : struct, IConvertible
	{
		public bool Equals(T x, T y)
		{
			return x.ToInt64(null) == y.ToInt64(null);
		}

		public int GetHashCode(T obj)
		{
			return obj.ToInt64(null).GetHashCode();
		}
	}
}
