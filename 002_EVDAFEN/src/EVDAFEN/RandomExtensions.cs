using System;
using System.Collections.Generic;

namespace EVDAFEN
{
	/// <summary>
	/// Some handy library extensions for the random class.
	/// </summary>
	public static class RandomExtensions
	{
		#region Public methods
		/// <summary>
		/// Returns a random element from the given array.
		/// </summary>
		/// <typeparam name="T">Value class.</typeparam>
		/// <param name="pArray">Array.</param>
		/// <returns>A random value.</returns>
		public static T Choose<T>(this T[] pArray)
		{
			// An empty array returns default(T), so the result cannot tell an empty array apart
			// from a null element.
			if (pArray==null)
				throw new ArgumentNullException("pArray");
			if (pArray.Length==0)
				return default(T);
			// Unity's integer Range has an exclusive maximum, so the index stays inside the array.
			return pArray[UnityEngine.Random.Range(0,pArray.Length)];
		}

		/// <summary>
		/// Returns a random element from a list.
		/// </summary>
		/// <typeparam name="T">Value type.</typeparam>
		/// <param name="pList">List to pick from.</param>
		/// <returns>A random value.</returns>
		public static T Choose<T>(this IList<T> pList)
		{
			if (pList==null)
				throw new ArgumentNullException("pArray");
			if (pList.Count==0)
				return default(T);
			return pList[UnityEngine.Random.Range(0,pList.Count)];
		}
		#endregion
	}
}
