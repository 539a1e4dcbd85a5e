using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Keeps records of the probability of coin patterns of being spawned on each level.
/// </summary>
public class CoinPatternRewardDatabase : ScriptableObject
{
	[Serializable]
	public class RewardEntry
	{
		public CoinPattern Pattern;
		public float ProbabilityWeight = 1.0f;
	}

	[Serializable]
	public class Level
	{
		/// <summary>
		/// Rewards this level have.
		/// </summary>
		public RewardEntry[] Rewards;
	}

	/// <summary>
	/// Levels from the bottom to the top.
	/// </summary>
	public Level[] Levels;

	/// <summary>
	/// Gets the amount of levels in the database.
	/// </summary>
	public int LevelCount {
		get { return Levels.Length; }
	}

	/// <summary>
	/// Picks an entry from a suitable level.
	/// <see cref="http://stackoverflow.com/a/8435191"/>
	/// </summary>
	public RewardEntry GetRandomEntryFromLevel(int pLevel)
	{
		// Negative levels give no reward; levels past the top are clamped to the last one.
		if (pLevel < 0) {
			return null;
		}

		// Throws if Levels is empty, since the index becomes -1.
		pLevel = Mathf.Min(pLevel, Levels.Length - 1);
		RewardEntry[] entries = Levels[pLevel].Rewards;

		// Calculate the sum
		float sum = 0.0f;
		// Weights are relative. Example: weights 1, 3 give sum 4; a roll of 2.5 minus 1 leaves
		// 1.5, minus 3 goes negative, so the second entry wins with 3/4 odds.
		for (int i = 0; i < entries.Length; i++) {
			sum += entries[i].ProbabilityWeight;
		}

		// no probabilities, return null
		if (sum <= 0.0f) return null;

		//  get a random value
		float randomValue = Random.value * sum;

		// find the item that means we should return it
		foreach (RewardEntry entry in entries)
		{
			randomValue -= entry.ProbabilityWeight;
			// Entries with weight 0 are never picked unless the roll is exactly 0.
			if (randomValue <= 0.0f) {
				return entry;
			}
		}

		// No matching... uh oh...
		return null;
	}
}
