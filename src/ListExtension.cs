/*
 * Extension methods for lists, stacks and other collections: locked push, pop, add and remove,
 * index lookups that wrap or fall back, uniqueness-checked adds, in-place shuffles, and float
 * statistics over a selector. Several methods take new lists from ListPool, while the in-place
 * ones modify and return the list passed in so calls can chain.
 */
using System.Collections.Generic;
using System;
using System.Text;
using System.Linq;
using UnityEngine;

public static class ListExtension
{
	#region Sync
	public static void SyncPush<T>(this Stack<T> stack, T itemToPush)
	{
		// Locks the stack object itself, so these calls only serialize against other code that
		// locks the same instance.
		lock (stack)
		{
			stack.Push(itemToPush);
		}
	}

	public static T SyncPop<T>(this Stack<T> stack)
	{
		lock (stack)
		{
			return stack.Pop();
		}
	}

	public static void SyncRemove<T>(this ICollection<T> collection, T removable)
	{
		lock (collection)
		{
			collection.Remove(removable);
		}
	}

	public static void SyncAdd<T>(this ICollection<T> collection, T removable)
	{
		lock (collection)
		{
			collection.Add(removable);
		}
	}

	public static void SyncRemove<T>(this LinkedList<T> list, LinkedListNode<T> removable)
	{
		lock (list)
		{
			list.Remove(removable);
		}
	}
	#endregion

	#region Intersection
	public static List<T> Intersect<T>(this List<T> list, List<T> intersectWtih)
	{
		// Keeps the order and duplicates of the first list; each Contains is a linear scan, so
		// cost grows with the product of both counts.
		List<T> res = ListPool<T>.Get();
		for (int i = 0; i < list.Count; i++)
			if (intersectWtih.Contains(list[i]))
				res.Add(list[i]);
		return res;
	}
	#endregion

	#region Generation
	/// <summary>
	/// Callers must use the return value, because a null list is replaced by a new pooled list
	/// rather than assigned back.
	/// </summary>
	public static List<T> ClearOrCreate<T>(this List<T> list)
	{
		if (list == null)
			return ListPool<T>.Get();
		list.Clear();
		return list;
	}
	public static List<T> ClearOrCreate<T>(this List<T> list, List<T> copyFrom)
	{
		if (list == null)
			return ListPool<T>.Get(copyFrom);
		list.Clear();
		list.AddRange(copyFrom);
		return list;
	}

	public static List<T> Replace<T>(this List<T> list, List<T> copyFrom)
	{
		list.Clear();
		list.AddRange(copyFrom);
		return list;
	}

	public static List<T> FindReplace<T>(this List<T> list, T find, T replace)
	{
		for (int i = 0; i < list.Count; i++)
			if (list[i].Equals(find))
				list[i] = replace;
		return list;
	}

	public static T GetLooped<T>(this IList<T> list, int index)
	{
		// Wraps any int into range: index -1 with 4 items gives -1 % 4 = -1, plus 4 is 3, mod 4 is
		// 3, the last item; an empty list throws DivideByZeroException.
		return list[((index % list.Count) + list.Count) % list.Count];
	}

	public static void RemoveAtLooped<T>(this IList<T> list, int index)
	{
		list.RemoveAt(((index % list.Count) + list.Count) % list.Count);
	}
	
	public static Queue<T> AsQueue<T>(this IEnumerable<T> list)
	{
		return new Queue<T>(list);
	}

	public static Stack<T> AsStack<T>(this IEnumerable<T> collection)
	{
		return new Stack<T>(collection);
	}

	public static List<T> getReversed<T>(this IList<T> list)
	{
		List<T> result = new List<T>(list);
		result.Reverse();
		return result;
	}

	public static T getReversed<T>(this IList<T> list, int reverseIndex)
	{
		// reverseIndex 0 is the last item; an index at or past Count returns default instead of
		// throwing.
		if (list.Count <= reverseIndex)
			return default(T);
		return list[list.Count - 1 - reverseIndex];
	}

	public static T last<T>(this IList<T> list)
	{
		if (list.Count <= 0)
			return default(T);
		return list[list.Count - 1];
	}

	public static T GetOrDefault<T>(this IList<T> list, int index, T otherwise)
	{
		// The null, too-large and negative checks each return the fallback, so none of these cases
		// indexes the list.
		if(list == null)
		{
			return otherwise;
		}
		if(list.Count <= index)
		{
			return otherwise;
		}
		if(index < 0)
		{
			return otherwise;
		}
		return list[index];
	}

	public static T GetRandom<T>(this IList<T> list)
	{
		return list[list.GetRandomIndex()];
	}

	public static T GetSafeRandom<T>(this IList<T> list)
	{
		if(list == null || list.Count == 0)
		{
			return default(T);
		}
		return list[list.GetRandomIndex()];
	}

	public static int GetRandomIndex<T>(this ICollection<T> list)
	{
		return Randomg.Range(0, list.Count);
	}

	public static T GetRandom<T>(this List<T> list, int maxIndex)
	{
		return list[GetRandomIndex(list).min(maxIndex)];
	}

	public static T GetRandom<T>(this List<T> list, int minIndex, int maxIndex)
	{
		return list[GetRandomIndex(list).clamp(minIndex, maxIndex)];
	}
	
	public static T GetIfExists<T>(this List<T> list, int index, T fallback)
	{
		if (index < 0 || index >= list.Count)
			return fallback;
		return list[index];
	}

	#endregion

	#region Addition
	public delegate string ToString<T>(T item);
	public static string Join<T>(this List<T> list, string separator, int start = 0, int length = int.MaxValue)
	{
		return list.Join(separator, item => item.ToString(), start, length);
	}

	public static string Join<T>(this List<T> list, string separator, ToString<T> toString, int start = 0, int length = int.MaxValue)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		// end is clamped to the list: with 5 items, start 1 and the default length, end is 1 +
		// min(MaxValue, 4) = 5, so items 1 to 4 are joined and no separator follows the last.
		int end = start + Mathf.Min(length, list.Count - start);
		for (int i = start; i < end; i++)
			sb.Append(toString(list[i]) + (i == end - 1 ? "" : separator));
		return sb.ToString();
	}

	public delegate void OnAction();
	public static bool AddUnique<T>(this List<T> list, T toAdd, OnAction onAdd = null)
	{
		// Uses the list's equality check; onAdd runs only when the item was actually added.
		if (list.Contains(toAdd))
			return false;

		list.Add(toAdd);
		if (onAdd != null)
			onAdd();
		return true;
	}

	public static bool AddUniqueNonNull<T>(this List<T> list, T toAdd, OnAction onAdd = null)
	{
		// For a non-nullable value type T this comparison is always false, so every value passes
		// it.
		if (toAdd == null)
			return false;
		if (list.Contains(toAdd))
			return false;

		list.Add(toAdd);
		if (onAdd != null)
			onAdd();
		return true;
	}


	public static bool AddNonNull<T>(this List<T> list, T toAdd, OnAction onAdd = null)
	{
		if (toAdd == null)
			return false;

		list.Add(toAdd);
		if (onAdd != null)
			onAdd();
		return true;
	}
	#endregion

	#region Poping
	public static T Shift<T>(this List<T> list)
	{
		T res = default(T);
		// An empty list returns default(T) rather than throwing; RemoveAt(0) shifts every
		// remaining item.
		if (list.Count > 0)
		{
			res = list[0];
			list.RemoveAt(0);
		}
		return res;
	}

	public static T Pop<T>(this List<T> list)
	{
		T res = default(T);
		if (list.Count > 0)
		{
			res = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
		}
		return res;
	}
	#endregion


	#region Filling
	public static ICollection<int> Fill(this ICollection<int> list, int to)
	{
		// Appends 0 through to-1 without clearing first; a to of 0 or less adds nothing.
		for(int i = 0; i < to; i++)
		{
			list.Add(i);
		}
		return list;
	}


	public static ICollection<T> Fill<T, T2>(this ICollection<T> list, ICollection<T2> with, Func<T2, T> propertyPicker)
	{
		foreach(var a in with)
		{
			list.Add(propertyPicker(a));
		}
		return list;
	}
	#endregion

	#region Scrabble
	public static void Shuffle<T>(this List<T> list)
	{
		// Walks from the end and swaps each slot with a randomly drawn index at or below it.
		for(int i = list.Count - 1; i >= 0; i--)
		{
			int other = Randomg.Range(0, i + 1);
			T c = list[other];
			list[other] = list[i];
			list[i] = c;
		}
	}

	public static void Jitter<T>(this List<T> list, int degree = 1)
	{
		for (int i = list.Count - 1; i >= 0; i--)
		{
			// Each slot swaps with one at most degree places earlier, clamped at 0: with degree 1,
			// slot i trades with i or i-1.
			int other = (i - Randomg.Range(0, degree + 1)).clamp(0, list.Count - 1);
			T c = list[other];
			list[other] = list[i];
			list[i] = c;
		}
	}

	public static void Shuffle<T>(this List<T> list, params int[] skip)
	{
		for (int i = list.Count - 1; i >= 0; i--)
		{
			// Skipped indexes are never the slot being filled, and redraws keep the partner off
			// them; once the 20 redraws run out the counter is 0 and that slot is left unswapped.
			if (skip.Contains(i))
				continue;
			int other = Randomg.Range(0, i + 1);
			int tries = 20;
			while (skip.Contains(other) && tries > 0)
			{
				other = Randomg.Range(0, i + 1);
				tries--;
			}
			if (tries == 0) continue;
			T c = list[other];
			list[other] = list[i];
			list[i] = c;
		}
	}
	#endregion

	#region list algebra
	public static Pair<List<T>> Split<T>(this List<T> list, int splitBeforeIndex)
	{
		// one holds the indexes below splitBeforeIndex and two holds the rest: 5 items split at 2
		// give [0,1] and [2,3,4].
		return new Pair<List<T>>()
		{
			one = list.GetRange(0, splitBeforeIndex),
			two = list.GetRange(splitBeforeIndex, list.Count - splitBeforeIndex)
		};
	}

	public delegate float FloatGetter<T>(T obj);

	public static float Sum<T>(this List<T> list, FloatGetter<T> floatGetter)
	{
		float res = 0;
		foreach(T obj in list)
		{
			res += floatGetter(obj);
		}
		return res;
	}

	public static float Average<T>(this List<T> list, FloatGetter<T> floatGetter)
	{
		// An empty list divides 0 by 0 and returns NaN.
		return list.Sum(floatGetter)/list.Count;
	}

	public static float StandardDeviation<T>(this List<T> list, FloatGetter<T> floatGetter)
	{
		float avg = list.Average(floatGetter);
		float variance = 0;
		float val = 0f;
		foreach(T obj in list)
		{
			val = floatGetter(obj) - avg;
			variance += val*val;
		}
		// Divides by Count, the population form: values 2 and 4 give average 3, squared deviations
		// 1 and 1, variance 1 and deviation 1.
		variance /= list.Count;
		return Mathf.Sqrt(variance);
	}

	public static float Min<T>(this List<T> list, FloatGetter<T> floatGetter)
	{
		float res = float.MaxValue;
		foreach(T obj in list)
		{
			res = Mathf.Min(floatGetter(obj), res);
		}
		return res;
	}

	public static float Max<T>(this List<T> list, FloatGetter<T> floatGetter)
	{
		float res = float.MinValue;
		foreach(T obj in list)
		{
			res = Mathf.Max(floatGetter(obj), res);
		}
		return res;
	}

	public static float Range<T>(this List<T> list, FloatGetter<T> floatGetter)
	{
		float low = float.MaxValue;
		float high = float.MinValue;
		foreach(T obj in list)
		{
			float res = floatGetter(obj);
			low = Mathf.Min(res, low);
			high = Mathf.Max(res, high);
		}
		return high - low;
	}

	public static int IndexOf<T>(this ICollection<T> list, Func<T, bool> checker)
	{
		int index = 0;
		// Counts positions in the collection's enumeration order and returns -1 when nothing
		// matches.
		foreach(T item in list)
		{
			if(checker(item))
			{
				return index;
			}
			index ++;
		}
		return -1;
	}
	#endregion
}
