/*
 * Holds the list of collectibles as asset data, with lookup by Id and a sorted view for display.
 */
using UnityEngine;
using System.Collections.Generic;
using EVDAFEN;

// Only has a list of the collectibles the player can earn, no instances.
// Those are defined in player profiles only.
public class CollectibleDatabase : ScriptableObject {
	public CollectibleData[] Collectibles;

	[System.Serializable]
	public class CollectibleData {
		public string Id;
		public string RewardTokenIconId;
		public string NameStringId;
		public string DescriptionStringId;
		public int SortOrder;
	}

	/// <summary>
	/// Builds a fresh sorted copy on each read: SortOrder first, then the localized name text. For
	/// example, orders 1, 1, 0 put the 0 first and the two 1s alphabetically.
	/// </summary>
	public IEnumerable<CollectibleData> SortedCollectibles {
		get {
			List<CollectibleData> list = new List<CollectibleData>(Collectibles);
			list.Sort(
				delegate(CollectibleData lhs, CollectibleData rhs)
				{
					return lhs.SortOrder == rhs.SortOrder ? LanguageManager.Instance.GetText(lhs.NameStringId).CompareTo(LanguageManager.Instance.GetText(rhs.NameStringId))
						: lhs.SortOrder.CompareTo(rhs.SortOrder);
				}
			);
			return list;
		}
	}

	/// <summary>
	/// Linear scan that returns the first entry with a matching Id, or null when none matches.
	/// </summary>
	public CollectibleData GetCollectible(string pId) {
		foreach (CollectibleData data in Collectibles) {
			if (data.Id == pId) {
				return data;
			}
		}
		return null;
	}
}
