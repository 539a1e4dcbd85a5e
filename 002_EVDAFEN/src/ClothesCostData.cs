/*
 * Holds the color entries for shirts, pants and skins, each with a coin cost, a level lock and a
 * shop flag. It counts how many of them a player profile could buy right now by walking the three
 * arrays in turn and skipping entries that are not in the shop.
 */
using System;
using UnityEngine;

/// <summary>
/// A database that defines what colors cost in clothing.
/// </summary>
public class ClothesCostData : ScriptableObject
{
	[Serializable]
	public class ClothingColorData
	{
		public ClothingSlot Slot;
		public string IconId;
		public string NameStringId;
		public string DescriptionStringId;
		public int ColorIndex = 0;
		public int CoinCostValue = 0;
		public int LevelLock = 0;
		public bool AvailableInShop = true;

		public int GetCoinCost() { return CoinCostValue; }
	}

	public ClothingColorData[] Shirts;
	public ClothingColorData[] Pants;
	public ClothingColorData[] Skins;

	public enum ClothingSlot
	{
		Shirt,
		Pants,
		Skin
	}

	public int GetAffordableItemsCount(EVDAFEN.PlayerProfile pProfile)
	{
		int result = 0;

		foreach (ClothingColorData data in Shirts) {
			if (!data.AvailableInShop) { continue; }

			// An entry counts only if the color is not owned, the balance covers the cost and the
			// level lock is at or below the player level. A balance equal to the cost is enough:
			// 100 coins can buy a 100-coin color.
			if (!pProfile.ClothingInventory.HasShirtColor(data.ColorIndex)
				&& pProfile.CoinBalance >= data.GetCoinCost()
				&& data.LevelLock <= pProfile.PlayerLevel)
			{
				result++;
			}
		}

		foreach (ClothingColorData data in Pants) {
			if (!data.AvailableInShop) { continue; }

			if (!pProfile.ClothingInventory.HasPantsColor(data.ColorIndex)
				&& pProfile.CoinBalance >= data.GetCoinCost()
				&& data.LevelLock <= pProfile.PlayerLevel)
			{
				result++;
			}
		}

		foreach (ClothingColorData data in Skins) {
			if (!data.AvailableInShop) { continue; }

			if (!pProfile.ClothingInventory.HasSkinColor(data.ColorIndex)
				&& pProfile.CoinBalance >= data.GetCoinCost()
				&& data.LevelLock <= pProfile.PlayerLevel)
			{
				result++;
			}
		}

		return result;
	}
}
