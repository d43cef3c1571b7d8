/*
 * Adapts two delegates into a comparer for generic and non-generic collections. Each member
 * forwards to the given equality or hash function. The object overloads first check that their
 * arguments are of type T.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Valnevia.Utils
{
	public class EqualityComparer<T> : IEqualityComparer<T>, IEqualityComparer
	{
		readonly Func<T, T, bool> _equals;

		readonly Func<T, int> _getHashCode;

		public EqualityComparer(Func<T, T, bool> equals, Func<T, int> getHashCode)
		{
			_equals = equals ?? throw new ArgumentNullException();
			_getHashCode = getHashCode ?? throw new ArgumentNullException();
		}

		public static EqualityComparer<T> Create(Func<T, T, bool> equals, Func<T, int> getHashCode)
		{
			return new EqualityComparer<T>(equals, getHashCode);
		}

		public bool Equals(T x, T y)
		{
			return _equals(x, y);
		}

		public bool Equals(object x, object y)
		{
			// Arguments of another type compare unequal without the delegate being called. For
			// example, with T as int, comparing 1 with "1" returns false.
			if (!(x is T) || !(y is T))
			{
				return false;
			}
			return _equals((T)x, (T)y);
		}

		public int GetHashCode(T obj)
		{
			return _getHashCode(obj);
		}

		public int GetHashCode(object obj)
		{
			if (!(obj is T))
			{
				return obj.GetHashCode();
			}
			return _getHashCode((T)obj);
		}
	}
}
