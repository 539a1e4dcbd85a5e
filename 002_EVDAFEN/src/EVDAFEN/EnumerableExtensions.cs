/*
 * Small LINQ-like helpers over IEnumerable<T>: take the first item, copy the items into a list, or
 * return a sorted copy.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace EVDAFEN
{
	public static class EnumerableExtensions
	{
		public static T First<T>(this IEnumerable<T> pEnumerable)
		{
			using (var enumerator = pEnumerable.GetEnumerator())
			{
				if (enumerator.MoveNext())
					return enumerator.Current;

				// An empty sequence throws rather than yielding a default value, so callers must
				// supply at least one item.
				throw new InvalidOperationException("Enumerable is empty");
			}
		}
		
		public static List<T> ToList<T>(this IEnumerable<T> pEnumerable)
		{
			List<T> result = new List<T>();
			
			foreach (T item in pEnumerable)
				result.Add(item);
			
			return result;
		}
		
		/// <summary>
		/// Sorts a new list and leaves the source untouched. Without a comparison, the default
		/// comparer of T is used, which throws if T has no ordering.
		/// </summary>
		public static IEnumerable<T> Sorted<T>(this IEnumerable<T> pEnumerable, Comparison<T> pComparer = null)
		{
			List<T> list = new List<T>(pEnumerable);
			if (pComparer != null)
				list.Sort(pComparer);
			else
				list.Sort();
			
			return list;
		}
	}
}
