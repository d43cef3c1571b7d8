/*
 * Extension helpers for lists, arrays, dictionaries, sets, queues and blocking collections. The
 * As* methods convert without copying when possible, and there are also set-style comparisons,
 * slicing and merging. The BinarySearch overloads share one lower-bound search over a list sorted
 * by an extracted key, and BinarySearchInterval calls it once per end of a key interval. No state
 * is kept between calls, and Range, Dequeue and BinarySearchInterval do their work only as their
 * result is enumerated.
 */
namespace Valnevia.Utils.Extensions;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public static class CollectionsExtensions
{
	public delegate V KeyExtractor<T, V>(T item);

	/// <summary>
	/// True when both lists have the same length and every element of l1 is found in l2 by default
	/// equality; only membership is tested, so [1,1,2] and [1,2,2] count as the same.
	/// </summary>
	public static bool HasSameElements<T>(List<T> l1, List<T> l2, bool optim = true)
	{
		if (l1 is null)
		{
			throw new ArgumentNullException(nameof(l1));
		}
		if (l2 is null)
		{
			throw new ArgumentNullException(nameof(l2));
		}

		var l1Count = l1.Count;
		var l2Count = l2.Count;

		if (l1Count != l2Count)
		{
			return false;
		}

		// если оба списка короткие - будем пользоваться более дешевым
		// по памяти методом проверки, иначе - строить хеш-таблицу
		if (!optim || l1Count * l2Count < 1000)
		{
			for (var i = 0; i < l1.Count; i++)
			{
				if (!l2.Contains(l1[i])) return false;
			}
		}
		else
		{
			// The counts are equal here, so the set is always built from l2 and l1 is probed
			// against it.
			var hs = l1Count > l2Count ? new HashSet<T>(l1) : new HashSet<T>(l2);
			var list = l1Count > l2Count ? l2 : l1;
			for (var i = 0; i < list.Count; i++)
			{
				if (!hs.Contains(list[i])) return false;
			}
		}
		return true;
	}

	public static bool HasIndex<T>(this T[] a, int i)
	{
		return i >= 0 && i < a.Length;
	}

	/// <summary>
	/// AsArray, AsReadOnlyList and AsList return the same instance when the input already has the
	/// target type, so changes through the result reach the caller's collection; otherwise they
	/// copy.
	/// </summary>
	public static T[] AsArray<T>(this IEnumerable<T> items)
	{
		if (items is T[] itemsArray)
		{
			return itemsArray;
		}
		return items.ToArray();
	}

	public static IReadOnlyList<T> AsReadOnlyList<T>(this IEnumerable<T> items)
	{
		if (items is IReadOnlyList<T> roList)
		{
			return roList;
		}
		return items.ToList();
	}

	public static List<T> AsList<T>(this IEnumerable<T> items)
	{
		if (items is List<T> roList)
		{
			return roList;
		}
		return items.ToList();
	}

	public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
	{
		if (items == null) return true;
		return !items.Any();
	}

	public static bool IsNullOrEmpty<T>(this T[] items)
	{
		if (items == null) return true;
		return items.Length == 0;
	}

	public static bool IsEmpty<T>(this IEnumerable<T> items)
	{
		return !items.Any();
	}

	public static IEnumerable<T> UnWrap<T>(this IEnumerable<IEnumerable<T>> items)
	{
		return items.SelectMany(i => i);
	}

	/// <summary>
	/// Drops every item equal to default(T), such as null or zero.
	/// </summary>
	public static IEnumerable<T> NonDefault<T>(this IEnumerable<T> collection)
	{
		return collection.Where(item => !EqualityComparer<T>.Default.Equals(item, default(T)));
	}

	/// <summary>
	/// The source is enumerated once, immediately, into a lookup; a key with no items gives an
	/// empty sequence, so both outs are set even when one side is empty.
	/// </summary>
	public static void Partition<T>(this IEnumerable<T> source,
		Func<T, bool> pred,
		out IEnumerable<T> matches,
		out IEnumerable<T> nonMatches)
	{
		var lookup = source.ToLookup(pred);
		matches = lookup[true];
		nonMatches = lookup[false];
	}

	public static ILookup<bool, T> Partition<T>(this IEnumerable<T> source, Func<T, bool> pred)
	{
		return source.ToLookup(pred);
	}

	public static string SerializeDictionary(this Dictionary<string, string> dic)
	{
		return string.Join(";", dic.Select(p => p.Key + "=" + p.Value));
	}

	/// <summary>
	/// When either side is null or empty, the other argument itself (or an empty array) is returned
	/// uncopied; otherwise Array.Resize allocates a new array holding left's items, so left keeps
	/// its length, and right follows them.
	/// </summary>
	public static T[] Combine<T>(this T[] left, params T[] right)
	{
		if (right == null || right.Length == 0)
			return left ?? Array.Empty<T>();
		if (left == null || left.Length == 0)
			return right ?? Array.Empty<T>();

		var result = left;
		Array.Resize(ref result, left.Length + right.Length);
		Array.Copy(right, 0, result, left.Length, right.Length);
		return result;
	}

	/// <summary>
	/// Prefix goes before the first written item, the delimiter before each later one, and postfix
	/// only if something was written: [1, "", 2] gives "1, 2".
	/// </summary>
	public static string ToLine<T>(this IEnumerable<T> source,
		string delimeter = ", ",
		bool skipEmpty = true,
		string prefix = "",
		string postfix = "")
	{
		var sb = new StringBuilder();
		foreach (var s in source)
		{
			var strVal = s.ToString();
			if (!skipEmpty || !strVal.IsNullOrEmpty())
			{
				sb.Append(sb.Length == 0 ? prefix : delimeter);
				sb.Append(strVal);
			}
		}

		if (sb.Length > 0)
		{
			sb.Append(postfix);
		}

		return sb.ToString();
	}

	public static T[] AddItemToArray<T>(this IReadOnlyList<T> links, T link)
	{
		var newLinks = new T[links.Count + 1];
		for (int i = 0; i < links.Count; i++)
		{
			newLinks[i] = links[i];
		}

		newLinks[links.Count] = link;

		return newLinks;
	}

	/// <summary>
	/// Yields at most count items from index from, stopping early at the end of the list.
	/// </summary>
	public static IEnumerable<T> Range<T>(this IReadOnlyList<T> list, int from, int count)
	{
		for (int i = from; (i < list.Count) && (i < (from + count)); i++)
			yield return list[i];
	}

	/// <summary>
	/// Items must be sorted ascending by getKey. When the search for start returns an item with
	/// that key, the start index moves past it; when no item equals end, the end index steps back
	/// one. Keys 10, 20, 30 with start 20 and end 30 yield only 30; with start 5 and end 25 they
	/// yield 10 and 20.
	/// </summary>
	public static IEnumerable<T> BinarySearchInterval<T, K>(this IReadOnlyList<T> sortedMeterings, K start, K end, KeyExtractor<T, K> getKey)
	{
		var maxInd = sortedMeterings.Count - 1;
		Comparison<K> compare = Comparer<K>.Default.Compare;
		if (sortedMeterings.BinarySearch(start, getKey, compare, out int indBeg) != null)
			indBeg++;
		// A start above every key gives index Count, so nothing is yielded; an end above every key
		// likewise gives Count, which the later step brings back to the last item.
		if (indBeg > maxInd) yield break;
		indBeg = Math.Min(indBeg, maxInd);
		if (sortedMeterings.BinarySearch(end, indBeg, sortedMeterings.Count, getKey, compare, out int indEnd) == null)
			indEnd--;
		indEnd = Math.Min(indEnd, maxInd);
		for (int i = indBeg; i <= indEnd; i++)
			yield return sortedMeterings[i];
	}

	public static T BinarySearch<T, K>(
		this IReadOnlyList<T> list,
		K searchKey,
		KeyExtractor<T, K> getKey,
		Comparison<K> compare,
		out int index)
	{
		return list.BinarySearch(searchKey, 0, list.Count, getKey, compare, out index);
	}

	/// <summary>
	/// Replaces the current pick only on a strictly greater key, so the earliest of equal maxima
	/// wins; an empty sequence gives default(T). ElementOfMin works the same way with the
	/// comparison reversed.
	/// </summary>
	public static T ElementOfMax<T, K>(this IEnumerable<T> list, Func<T, K> keySelector)
	{
		var result = list.FirstOrDefault();
		foreach (var member in list)
		{
			if (Comparer<K>.Default.Compare(keySelector(member), keySelector(result)) > 0)
				result = member;
		}
		return result;
	}

	public static T ElementOfMin<T, K>(this IEnumerable<T> list, Func<T, K> keySelector)
	{
		var result = list.FirstOrDefault();
		foreach (var member in list)
		{
			if (Comparer<K>.Default.Compare(keySelector(member), keySelector(result)) < 0)
				result = member;
		}
		return result;
	}

	public static T BinarySearch<T, K>(
		this IReadOnlyList<T> list,
		K searchKey,
		KeyExtractor<T, K> getKey,
		out int index)
	{
		return list.BinarySearch(searchKey, 0, list.Count, getKey, Comparer<K>.Default.Compare, out index);
	}

	/// <summary>
	/// The list must be sorted by key. The loop narrows [start, end) to the first position whose
	/// key is not less than searchKey, sets index there and returns the item only on an exact
	/// match. For keys 10, 20, 30, searching 25 sets index 2 and returns default, and searching 20
	/// sets index 1 and returns that item. Index is -1 for an empty list, start when the key is
	/// below the range and end when it is above it.
	/// </summary>
	public static T BinarySearch<T, K>(
		this IReadOnlyList<T> list,
		K searchKey,
		int start,
		int end,
		KeyExtractor<T, K> getKey,
		Comparison<K> compare,
		out int index)
	{
		index = -1;
		if (list.Count == 0) return default;
		int min = start, max = end;

		if (compare(searchKey, getKey(list[min])) < 0)
		{
			index = min;
			return default;
		}

		if (compare(searchKey, getKey(list[max - 1])) > 0)
		{
			index = max;
			return default;
		}
		while (min < max)
		{
			var middle = min + ((max - min) / 2);
			if (compare(searchKey, getKey(list[middle])) <= 0)
			{
				max = middle;
			}
			else
			{
				min = middle + 1;
			}
		}

		index = max;
		if (compare(searchKey, getKey(list[max])) != 0)
			return default;
		else
			return list[max];
	}

	public static T BinarySearch<T, K>(this IReadOnlyList<T> list, K searchKey, KeyExtractor<T, K> getKey, Comparison<K> compare)
	{
		if (list.Count == 0) return default;
		int min = 0, max = list.Count;

		if (compare(searchKey, getKey(list[min])) < 0)
		{
			return default;
		}

		if (compare(searchKey, getKey(list[max - 1])) > 0)
		{
			return default;
		}

		while (min < max)
		{
			var middle = min + ((max - min) / 2);
			if (compare(searchKey, getKey(list[middle])) <= 0)
			{
				max = middle;
			}
			else
			{
				min = middle + 1;
			}
		}

		if (compare(searchKey, getKey(list[max])) != 0)
			return default;
		else
			return list[max];
	}

	/// <summary>
	/// Returns a new array with frontAdded first, then source; neither input changes.
	/// </summary>
	public static T[] Prepend<T>(this T[] source, params T[] frontAdded)
	{
		var result = new T[source.Length + frontAdded.Length];
		Array.Copy(frontAdded, 0, result, 0, frontAdded.Length);
		Array.Copy(source, 0, result, frontAdded.Length, source.Length);
		return result;
	}

	public static T[] Append<T>(this T[] source, params T[] backAdded)
	{
		var result = new T[source.Length + backAdded.Length];
		Array.Copy(source, result, source.Length);
		Array.Copy(backAdded, 0, result, source.Length, backAdded.Length);
		return result;
	}

	/// <summary>
	/// Returns the item typed as TItem, so a derived object can be added and used in one
	/// expression.
	/// </summary>
	public static TItem AddReturn<TListItem, TItem>(this IList<TListItem> list, TItem item) where TItem : TListItem
	{
		list.Add(item);
		return item;
	}

	public static T RemoveReturn<T>(this IList<T> list, T item) where T : class
	{
		if (list.Remove(item))
			return item;
		return null;
	}

	/// <summary>
	/// The factory runs only for a missing key, and its result is stored before being returned.
	/// </summary>
	public static TValue GetOrAdd<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, Func<TKey, TValue> valueFactory)
	{
		if (dictionary.TryGetValue(key, out var value))
			return value;
		value = valueFactory(key);
		dictionary.Add(key, value);
		return value;
	}

	public static TValue GetOrAdd<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, Func<TValue> valueFactory)
	{
		if (dictionary.TryGetValue(key, out var value))
			return value;
		value = valueFactory();
		dictionary.Add(key, value);
		return value;
	}

	public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default)
	{
		if (dictionary.TryGetValue(key, out var value))
			return value;
		else
			return defaultValue;
	}

	public static void AddRange<T>(this HashSet<T> set, IEnumerable<T> items)
	{
		foreach (var item in items)
			set.Add(item);
	}

	/// <summary>
	///	Активно использует блокировки, подходит только для компактных коллекций, если список очень большой желательно оставить по 1,3% от его поличества
	/// </summary>
	public static IReadOnlyList<T> TakeAll<T>(this BlockingCollection<T> items)
	{
		// Stops only when Count reads zero, so items added meanwhile by other threads are taken
		// too; when another consumer wins an item, TryTake times out after one millisecond and
		// Count is checked again.
		var result = new List<T>(items.Count);
		while (items.Count != 0)
		{
			if (items.TryTake(out T item, 1))
				result.Add(item);
		}
		return result;
	}



	/// <summary>
	/// Items leave the queue only as the result is enumerated, at most maxCount of them.
	/// </summary>
	public static IEnumerable<T> Dequeue<T>(this Queue<T> queue, int maxCount)
	{
		for (int i = 0; i < maxCount && queue.Count != 0; i++)
			yield return queue.Dequeue();
	}

	public static void ForEach<T>(this IEnumerable<T> iterator, Action<T> action)
	{
		if (iterator == null) throw new ArgumentNullException(nameof(iterator));
		foreach (var item in iterator) action(item);
	}

	public static Dictionary<K, V> MergeDictionaries<K, V>(this Dictionary<K, V> dic1,
		params Dictionary<K, V>[] others)
	{
		// ToDictionary throws ArgumentException if a key appears in more than one dictionary.
		return others.Concat(new[] { dic1 }).SelectMany(dict => dict).ToDictionary(pair => pair.Key, pair => pair.Value);
	}

	/// <summary>
	/// Every item is compared with every item of the other sequence, and both are enumerated
	/// repeatedly; exists holds the newObjList side of each match.
	/// </summary>
	public static (List<T> newObj, List<T> exists, List<T> removed) GetChanges<T>(
		this IEnumerable<T> oldObjList,
		IEnumerable<T> newObjList,
		Func<T, T, bool> areEquals)
	{
		List<T> newObj = new List<T>();
		List<T> exists = new List<T>();
		List<T> removed = new List<T>();

		foreach (var n in newObjList)
		{
			if (oldObjList.Any(x => areEquals(n, x)))
			{
				exists.Add(n);
				continue;
			}
			newObj.Add(n);

		}

		foreach (var n in oldObjList)
		{
			if (newObjList.All(x => !areEquals(n, x)))
			{
				removed.Add(n);
			}
		}

		return (newObj, exists, removed);
	}

	/// <summary>
	/// Sorts in place through Move, raising a change notification per swap: with ask true the keys
	/// end ascending, otherwise descending. An item equal to its predecessor is moved before it
	/// too, and nextIndex marks where to resume once the walked-back item settles or reaches the
	/// front.
	/// </summary>
	public static void GnomeSort<T>(
		this System.Collections.ObjectModel.ObservableCollection<T> collection,
		Func<T, IComparable> extractor,
		bool ask = true)
	{
		if (collection == null || extractor == null)
			throw new ArgumentNullException();

		if (collection.Count <= 1)
			return;

		int index = 1;
		int nextIndex = index + 1;
		while (index < collection.Count)
		{
			var currentKey = extractor(collection[index - 1]);

			int res = extractor(collection[index]).CompareTo(currentKey);
			if (ask ? res > 0 : res < 0)
			{
				index = nextIndex;
				nextIndex++;
				continue;
			}

			collection.Move(index, index - 1);

			index--;
			if (index != 0)
				continue;

			index = nextIndex;
			nextIndex++;
		}
	}
}
