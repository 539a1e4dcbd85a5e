/*
 * Notification badge showing how many items the active profile can currently afford across powerup
 * upgrades, clothes, hats and shop boosters. Refresh recounts and shows the badge only when the
 * count is above zero; Hide forces it away.
 */
using EVDAFEN;
using UnityEngine;

[RequireComponent(typeof(NotificationBall))]
public class MyStuffNotificationBall : MonoBehaviour {
	public PowerupUpgradeCostData PowerupsData;
	public ClothesCostData ClothesData;
	public HatDatabase HatDatabase;
    public CollectibleDatabase CollectibleDatabase;

	protected NotificationBall _ball;
	
	protected void Awake() {
		_ball = GetComponent<NotificationBall>();
        if (CollectibleDatabase == null)
            Debug.LogError("CollectibleDatabase cannot be null!");
	}
	
	public void Hide() {
		_ball.ForceHide();
	}
	
	public void Refresh() {
		int lNumber = 0;
		PlayerProfile lProfile = PlayerProfileRegistry.Instance.ActiveProfile;
		// Any data source left unset is skipped and adds nothing.
		if (PowerupsData != null) {
			lNumber += PowerupsData.GetAffordableItemsCount(lProfile);
		}
		if (ClothesData != null) {
			lNumber += ClothesData.GetAffordableItemsCount(lProfile);
		}
		if (HatDatabase != null) {
			lNumber += HatDatabase.GetAffordableItemsCount(lProfile);
		}
		
		// Boosters come from the shared BoosterDatabase and count when offered in the shop and the
		// balance covers the cost; a balance of 100 and a cost of 100 counts.
		foreach (BoosterMetadata lBooster in BoosterDatabase.Instance.BoosterMetadata) {
			if (lBooster.AvailableInShop && lProfile.CoinBalance >= lBooster.CoinCost) {
				lNumber += 1;
			}
		}
		
		_ball.Number = lNumber;
		_ball.IsVisible = lNumber > 0;
	}
}
