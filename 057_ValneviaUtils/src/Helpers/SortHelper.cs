/*
 * Checks that an int key never decreases along a list; equal neighbours are allowed, and lists
 * with fewer than two items count as sorted.
 */
namespace Valnevia.Utils.Helpers;

using System;
using System.Collections.Generic;

public static class SortHelper
{
	public static bool IsSortedByAsc<T>(IReadOnlyList<T> collection, Func<T, int> keySelector)
	{
		if (collection == null) throw new ArgumentNullException(nameof(collection));
		if (keySelector == null) throw new ArgumentNullException(nameof(keySelector));
		if (collection.Count < 2) return true;

		int last = keySelector(collection[0]);
		for (int i = 1; i < collection.Count; i++)
		{
			var current = keySelector(collection[i]);
			if (current < last)
				return false;
			last = current;
		}

		return true;
	}
}
