/*
 * Merges dictionaries key by key; for a duplicate key, the later value overwrites the earlier one.
 */
using System.Collections;
using System.Collections.Generic;

namespace EVDAFEN
{
	public static class DictionaryExtensions
	{
		public static void InplaceMerge<TKey, TValue>(this IDictionary<TKey, TValue> pIntoDict, IDictionary<TKey, TValue> pFromDict)
		{
			foreach (KeyValuePair<TKey, TValue> pair in pFromDict)
				pIntoDict[pair.Key] = pair.Value;
		}
		
		/// <summary>
		/// Builds a new dictionary, so no input is changed. pFirst is copied first, then each of
		/// pDictionaries in order, so the last dictionary holding a key wins.
		/// </summary>
		public static Dictionary<TKey, TValue> Merge<TKey, TValue>(this IDictionary<TKey, TValue> pFirst, params IDictionary<TKey, TValue>[] pDictionaries)
		{
			Dictionary<TKey, TValue> mergedDictionary = new Dictionary<TKey, TValue>();
			mergedDictionary.InplaceMerge(pFirst);
			foreach (IDictionary<TKey, TValue> dict in pDictionaries)
				mergedDictionary.InplaceMerge(dict);
			
			return mergedDictionary;
		}
	}
}
