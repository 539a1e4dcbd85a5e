/*
 * Picks a weighted random reward from the configured list, first dropping booster rewards the
 * active profile already holds.
 */
using UnityEngine;
using EVDAFEN;

public class RewardTokenDatabase : ScriptableObject {
	public enum RewardType {
		None,
		Coins,
		Booster,
		Collectible,
		BonusRewardTokens,
		InstantKickback
	}

	[System.Serializable]
	public class Reward {
		public float ProbabilityWeight;
		public RewardType Type;
		public string ItemIdOrCount;
		public string ItemStringId;
		public tk2dSpriteCollectionData IconCollection;
		public string IconId;
		public AudioClip OpenSound;
	}
	public Reward[] Rewards;

	public Reward GetRandomReward() {
		BoosterInventory inventory = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.BoosterInventory;

		// Build possible list based on what we actually have
		System.Collections.Generic.List<Reward> possibleRewards = new System.Collections.Generic.List<Reward>();
		foreach (Reward reward in Rewards) {
			// A booster with a count above zero is excluded.
			if (reward.Type == RewardType.Booster && inventory.GetCount(reward.ItemIdOrCount) > 0) {
				continue;
			}
			possibleRewards.Add(reward);
		}

		float weight = 0;
		foreach (Reward reward in possibleRewards) {
			weight += reward.ProbabilityWeight;
		}
		// With weights 2, 1, 1 the total is 4. A draw of 2.5 gives 0.5 after the first reward and
		// -0.5 after the second, so the second is returned.
		float randVal = Random.Range(0, weight);
		foreach (Reward reward in possibleRewards) {
			randVal -= reward.ProbabilityWeight;
			if (randVal <= 0) {
				return reward;
			}
		}
		// Reached when the list is empty. It returns a blank reward whose Type is None.
		return new Reward();
	}
}
