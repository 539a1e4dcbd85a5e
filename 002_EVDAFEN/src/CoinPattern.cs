using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Defines a pattern of coins. These are static readonly structures which coins follow.]
/// 
/// The purpose of this thingy is to generate reward coins from configurable patterns so
/// for example a 3x3 block of coins or a line of 5 coins in a row.
/// </summary>
[Serializable]
public class CoinPattern : ScriptableObject
{
	[Serializable]
	public class Entry
	{
		public int Level = 0;
		public Vector2 Position;
	}

	public Entry[] Entries;

	/// <summary>
	/// For patterns to work properly, we need to sort coins by Y-axis and then by distance from center.
	/// The sorted patterns are saved in the asset so we don't need to sort them again and again.
	/// </summary>
	public void SortCoins()
	{
		// Sorting rewrites Entries in place; the asset must be saved afterwards for the order to
		// persist.
		List<Entry> sorter = new List<Entry>(Entries);
		sorter.Sort(Comparator);
		Entries = sorter.ToArray();
	}

	/// <summary>
	/// Lhs vs Rhs?
	/// 
	/// On Y-axis coordinates smaller than Lhs are smaller than 0.
	/// On Y-axis 0 is same as 0 and greater than larger.
	/// On X-axis smaller than 0 is smaller than 0 and larger than zero is larger than 0.
	/// </summary>
	/// <param name="pLHS">Left operand.</param>
	/// <param name="pRHS">Right operand.</param>
	/// <returns>The outcome used by quicksort.</returns>
	private static int Comparator(Entry pLHS, Entry pRHS)
	{
		// Ascending by y, ties broken by distance from the centre line, so x of -1 and 1 compare
		// equal.
		int value = pLHS.Position.y.CompareTo(pRHS.Position.y);
		if (value == 0) {
			value = Mathf.Abs(pLHS.Position.x).CompareTo(Mathf.Abs(pRHS.Position.x));
		}

		return value;
	}
}
