using System;
using UnityEngine;

/// <summary>
/// A database that defines the hats, what they cost and when they unlock.
/// </summary>
public class HatDatabase : ScriptableObject
{
	[Serializable]
	public class HatData
	{
		public string Id;
		public string IconId;
		public string NameStringId;
		public string DescriptionStringId;
		/// <summary>
		/// Sprite name of the hat on the shop mannequin.
		/// </summary>
		public string MannequinPreviewId;
		public int CoinCostValue = 0;
		/// <summary>
		/// Player level the hat needs before it can be bought.
		/// </summary>
		public int LevelLock = 0;
		/// <summary>
		/// A locked hat cannot be bought at any level; it can only be given.
		/// </summary>
		public bool Locked = false;
		public bool AvailableInShop = true;

		public int GetCoinCost() { return CoinCostValue; }
	}

	public HatData[] Hats;

	/// <summary>
	/// Returns null when no hat has the id.
	/// </summary>
	public HatData FindHat(string pId)
	{
		foreach (HatData data in Hats)
		{
			if (data.Id == pId)
			{
				return data;
			}
		}

		return null;
	}

	/// <summary>
	/// Counts hats the player does not own, can pay for and may buy; hidden shop items and locked
	/// hats are skipped.
	/// </summary>
	public int GetAffordableItemsCount(EVDAFEN.PlayerProfile pProfile)
	{
		int result = 0;

		foreach (HatData data in Hats)
		{
			if (!data.AvailableInShop || data.Locked) { continue; }

			if (!pProfile.ClothingInventory.HasHat(data.Id)
				&& pProfile.CoinBalance >= data.GetCoinCost()
				&& data.LevelLock <= pProfile.PlayerLevel)
			{
				result++;
			}
		}

		return result;
	}
}
