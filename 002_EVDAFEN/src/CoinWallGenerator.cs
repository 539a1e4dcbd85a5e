using System.Collections;
using UnityEngine;

/// <summary>
/// A class that responds to the game's milestone system and generates
/// blocks of coins above the player.
/// </summary>
public class CoinWallGenerator : MonoBehaviour
{
	/// <summary>
	/// Milestone detector that tells us when the player reaches a milestone.
	/// </summary>
	public MilestoneDetector MilestoneDetector;

	/// <summary>
	/// Pickup generator.
	/// </summary>
	public PickupGenerator PickupGenerator;

	/// <summary>
	/// A database of various coin patterns.
	/// </summary>
	public CoinPatternRewardDatabase RewardDatabase;

	/// <summary>
	/// The vertical offset that is added to all coin walls.
	/// This is mainly for testing purposes.
	/// </summary>
	public float Offset = 0.0f;

	/// <summary>
	/// Shortcut offset is additional offset added when a shortcut powerup
	/// is enabled so we get the wall in view immediately.
	/// </summary>
	public float ShortcutPowerOffset = 0.0f;

	/* Subscribes to the milestone detector's event */
	protected void Awake()
	{
		// Both references must be set in the inspector before Awake, or this throws.
		MilestoneDetector.MilestoneReached += OnMilestoneReached;
	}

	/* For learning coin walls below the current player's level,
	   picks a random coin wall entry from the defined RewardDatabase
	   and generates it at an offset over the player's current height */
	protected void OnMilestoneReached(int pMilestone, float pHeight)
	{
		// Milestone 1 reads level 0 of the database; milestone 0 gives no reward.
		CoinPatternRewardDatabase.RewardEntry reward = RewardDatabase.GetRandomEntryFromLevel(pMilestone - 1);
		if (reward != null)
		{
			// Serious hax...
			bool shortcutActive = false;
			// Scans the player's active powers for any shortcut power.
			foreach (Power power in MilestoneDetector.GameContext.Player.ActivePowers) {
				if (power is ShortcutPower) {
					shortcutActive = true;
					break;
				}
			}

			// With shortcut, spawn immediately over player's head
			if (shortcutActive) {
				// Shortcut moves the player fast, so the wall is placed at once with its own
				// offset added instead of after a delay.
				PickupGenerator.GenerateCoinPattern(new Vector2(0f, pHeight + Offset + ShortcutPowerOffset), reward.Pattern);
			}
			else {
				// Delayed 0.2 s; the wall is disabled along with this object if it is deactivated
				// before then.
				StartCoroutine(SpawnCoins(0.2f, reward.Pattern, pHeight + Offset));
			}
		}
	}

	/* Spawns a given pattern after a given amount of seconds with a given offset */
	protected IEnumerator SpawnCoins(float pDelay, CoinPattern pPattern, float pHeight)
	{
		yield return new WaitForSeconds(pDelay);

		// Generate the wall
		PickupGenerator.GenerateCoinPattern(new Vector2(0f, pHeight), pPattern);
	}
}
